/*
 * Drives the LIFEcad project form through its own controls and checks what ends up in the saved
 * project files, the data files and the shared Globals. Each test opens a new project in its own
 * temporary app folder. It sets form fields and then clicks buttons through Dialogs. Each dialog
 * the click raises is answered by a handler lambda, and the test counts the dialogs Answer
 * returns. Results are checked in three places: the XML written to disk, read back with
 * XmlSerializer; the form's projectData object; and static Globals.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DataStructure;
using Xunit;
using global::LIFEcad;

namespace Tests.LIFEcad
{
    /// <summary>
    /// xUnit runs tests in one collection one after another, which keeps these tests from racing
    /// other tests over the static Globals they set and read.
    /// </summary>
    [Collection("Globals")]
    public class ProjectDataFormTests
    {
        /// <summary>
        /// Looked up on the ProjectDataForm type rather than on a form instance, and read afresh on
        /// each access, so a test sees whatever object the form holds at that moment; the import
        /// test compares two such reads by reference.
        /// </summary>
        static ProjectData Project
        {
            get { return Dialogs.Get<ProjectData>(typeof(ProjectDataForm), "projectData"); }
        }

        /// <summary>
        /// Reads a written project file independently of the form, so the asserts check what
        /// reached disk rather than what the form still holds in memory.
        /// </summary>
        static ProjectData Read(string file)
        {
            using (var reader = new StreamReader(file))
                return (ProjectData)new XmlSerializer(typeof(ProjectData)).Deserialize(reader);
        }

        [Fact]
        public void Save_WritesTheProjectFileUnderProjects()
        {
            using (var appData = new TempAppData())
            using (var form = appData.OpenNewProject())
            {
                Dialogs.Get<TextBox>(form, "textBoxName").Text = "Hala";
                Dialogs.Get<TextBox>(form, "textBoxInvestor").Text = "Inwestor";
                Dialogs.Get<TextBox>(form, "textBoxDesigner").Text = "Projektant";
                // The assert below ties these indexes to values: standard index 1 must read back
                // as SprinklerStandard.NFPA_13, scale index 2 as DWGScale._200 and units index 2
                // as Units.m.
                Dialogs.Get<ComboBox>(form, "comboBoxStandard").SelectedIndex = 1;
                Dialogs.Get<ComboBox>(form, "comboBoxScale").SelectedIndex = 2;
                Dialogs.Get<ComboBox>(form, "comboBoxUnits").SelectedIndex = 2;

                var shown = Dialogs.Answer(() => Dialogs.Click(form, "buttonSave"), dialog => dialog.Close());

                // Exactly one dialog is expected from the save, and the handler simply closes it.
                Assert.Single(shown);
                // The file name is the project name plus .xml, so the name "Hala" lands in
                // Projects/Hala.xml.
                ProjectData saved = Read(Path.Combine(appData.AppFolder, "Projects", "Hala.xml"));
                Assert.Equal(new object[] { "Hala", "Inwestor", "Projektant", SprinklerStandard.NFPA_13, DWGScale._200, Units.m },
                    new object[] { saved.Name, saved.Investor, saved.Designer, saved.Norm, saved.Scale, saved.ProjectUnits });
            }
        }

        [Fact]
        public void Save_WhenTheProjectFileCannotBeWritten_DoesNotSayItWasSaved()
        {
            using (var appData = new TempAppData())
            using (var form = appData.OpenNewProject())
            {
                Dialogs.Get<TextBox>(form, "textBoxName").Text = "Hala";
                // Removing the Projects folder makes writing Hala.xml fail, so saving must take
                // its failure path.
                Directory.Delete(Path.Combine(appData.AppFolder, "Projects"));

                var shown = Dialogs.Answer(() => Dialogs.Click(form, "buttonSave"), dialog => dialog.Close());

                // Mono's message box keeps its text in msgbox_text.
                Assert.NotEqual("Dane zostały zapisane.", Dialogs.Get<string>(shown.Single(), "msgbox_text"));
            }
        }

        [Fact]
        public void AddFloorAndSection_TakeTheNameGiven_AndRefuseAnEmptyOne()
        {
            using (var appData = new TempAppData())
            using (var form = appData.OpenNewProject())
            {
                // Builds a handler for the given name: a FormAdd gets the name typed into its
                // single TextBox and is confirmed with its accept button, and any other dialog is
                // closed unanswered.
                Action<Form> enter(string name) => dialog =>
                {
                    if (dialog is FormAdd)
                    {
                        dialog.Controls.OfType<TextBox>().Single().Text = name;
                        ((Button)dialog.AcceptButton).PerformClick();
                    }
                    else dialog.Close();
                };

                Dialogs.Answer(() => Dialogs.Click(form, "buttonAddFloor"), enter("Parter"));
                Dialogs.Answer(() => Dialogs.Click(form, "buttonAddSections"), enter("B"));
                // Only this last, empty-name attempt keeps its dialog list; its FormAdd plus one
                // more dialog make the two counted below.
                var shown = Dialogs.Answer(() => Dialogs.Click(form, "buttonAddFloor"), enter(""));

                // "Parter" alone in the floor list shows that the empty name was not added as a
                // floor.
                Assert.Equal(new[] { "Parter" }, Project.FloorItems.FloorList.Select(f => f.Name));
                // A new project already starts with a "Source" section, so "B" becomes the second
                // entry at index 1.
                Assert.Equal(new[] { "Source", "B" }, Project.SectionItems.SectionList.Select(s => s.Name));
                // The section's distribution-pipes layer name is derived from the section name, so
                // "B" gives LIFEcad_spr_B_rozdzielcze.
                Assert.Equal("LIFEcad_spr_B_rozdzielcze", Project.SectionItems.SectionList[1].DistributionPipesLayer);
                Assert.Equal(2, shown.Count);
            }
        }

        [Fact]
        public void LayerColour_ChosenForASection_IsKeptOnSave()
        {
            using (var appData = new TempAppData())
            using (var form = appData.OpenNewProject())
            {
                Dialogs.Get<TextBox>(form, "textBoxName").Text = "Kolory";
                // Selecting the first section may raise a dialog, which is closed. The colour
                // button below then acts on that section.
                Dialogs.Answer(() => Dialogs.Get<ListBox>(form, "listBoxSections").SelectedIndex = 0, dialog => dialog.Close());
                // The colour is preset on the form's ColorDialog. Answering that dialog with OK
                // makes the form take this preset colour.
                Dialogs.Get<ColorDialog>(form, "colorDialogCL").Color = Color.FromArgb(10, 20, 30);

                Dialogs.Answer(() => Dialogs.Click(form, "buttonCollectorsLayerColor"), dialog => dialog.DialogResult = DialogResult.OK);
                Dialogs.Answer(() => Dialogs.Click(form, "buttonSave"), dialog => dialog.Close());

                Section saved = Read(Path.Combine(appData.AppFolder, "Projects", "Kolory.xml")).SectionItems.SectionList[0];
                // The colour is stored as three separate R, G and B numbers in the section's XML.
                Assert.Equal(new[] { 10, 20, 30 }, new[] { saved.CollectorsLayerColor_R, saved.CollectorsLayerColor_G, saved.CollectorsLayerColor_B });
                // The colours are compared through ToArgb because Color equality also compares how
                // a colour was made, not only its channel values.
                Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), Dialogs.Get<Button>(form, "buttonCollectorsLayerColor").BackColor.ToArgb());
            }
        }

        [Fact]
        public void ExportThenImport_BringsTheProjectBack()
        {
            using (var appData = new TempAppData())
            using (var form = appData.OpenNewProject())
            {
                string file = Path.Combine(appData.Root, "eksport.xml");
                Dialogs.Get<TextBox>(form, "textBoxName").Text = "Magazyn";
                Dialogs.Get<TextBox>(form, "textBoxLocation").Text = "Gdańsk";
                Dialogs.Get<SaveFileDialog>(form, "saveFileDialogExport").FileName = file;
                // Accepting the save dialog writes the export to eksport.xml in the temp root,
                // while the location is still "Gdańsk".
                Dialogs.Answer(() => Dialogs.Click(form, "buttonExport"), dialog => ((Button)dialog.AcceptButton).PerformClick());
                Dialogs.Get<TextBox>(form, "textBoxLocation").Text = "Kraków";
                // Both the text box and the project object are changed, so each assert below can
                // only pass if the import puts the exported value back.
                Project.Location = "Kraków";

                Dialogs.Get<OpenFileDialog>(form, "openFileDialogSelectFile").FileName = file;
                Dialogs.Answer(() => Dialogs.Click(form, "buttonImport"), dialog => ((Button)dialog.AcceptButton).PerformClick());

                Assert.Equal("Gdańsk", Dialogs.Get<TextBox>(form, "textBoxLocation").Text);
                Assert.Equal("Gdańsk", Project.Location);
                // The project file under Projects must also carry the imported location
                // afterwards.
                Assert.Equal("Gdańsk", Read(Path.Combine(appData.AppFolder, "Projects", "Magazyn.xml")).Location);
            }
        }

        [Fact]
        public void Import_OfAFileThatIsNoProject_WarnsAndKeepsTheProject()
        {
            using (var appData = new TempAppData())
            using (var form = appData.OpenNewProject())
            {
                string file = Path.Combine(appData.Root, "inny.xml");
                // The file holds plain text rather than XML, so deserializing it as a project
                // cannot succeed.
                File.WriteAllText(file, "Hala A");
                ProjectData before = Project;
                Dialogs.Get<OpenFileDialog>(form, "openFileDialogSelectFile").FileName = file;

                var shown = Dialogs.Answer(() => Dialogs.Click(form, "buttonImport"), dialog => ((Button)dialog.AcceptButton).PerformClick());

                // Two dialogs are expected: the file dialog and one more, both dismissed through
                // their accept buttons.
                Assert.Equal(2, shown.Count);
                // A reference check: the form must still hold the very same project object, so the
                // failed import left it untouched.
                Assert.Same(before, Project);
            }
        }

        [Fact]
        public void SprinklerDNTable_EditedAndSaved_GoesToSprinklerDNXml()
        {
            using (var appData = new TempAppData())
            using (var form = appData.OpenNewProject())
            {
                Action<Form> edit = dialog =>
                {
                    // Only the SprinklerDN window gets edited. Any other dialog is closed so the
                    // click can finish.
                    if (!(dialog is global::LIFEcad.SprinklerDN)) { dialog.Close(); return; }
                    var grid = Dialogs.Get<DataGridView>(dialog, "dataGridViewDN");
                    // Row 0's DN cell is set to 32 and saved before the window closes, so the file
                    // must show that value in its first entry.
                    grid.Rows[0].Cells["DN"].Value = 32;
                    Dialogs.Get<Button>(dialog, "buttonSave").PerformClick();
                    dialog.Close();
                };

                var shown = Dialogs.Answer(() => Dialogs.Click(form, "buttonSprinklerDN"), edit);

                Assert.IsType<global::LIFEcad.SprinklerDN>(shown[0]);
                SprinklerDNs saved;
                // The DN table lives apart from the project, in Data/SprinklerDN.xml under the app
                // folder.
                using (var reader = new StreamReader(Path.Combine(appData.AppFolder, "Data", "SprinklerDN.xml")))
                    saved = (SprinklerDNs)new XmlSerializer(typeof(SprinklerDNs)).Deserialize(reader);
                Assert.Equal(32, saved.SprinklerDNList[0].DN);
            }
        }

        [Fact]
        public void PipeSpeedsAndInstallationType_ReachTheirOwnGlobalsOnSave()
        {
            using (var appData = new TempAppData())
            using (var form = appData.OpenNewProject())
            {
                // Cleared first so that "Sucha" afterwards can only come from the save.
                Globals.TypeOfInstallation = "";
                Dialogs.Get<TextBox>(form, "textBoxName").Text = "Predkosci";
                Dialogs.Get<NumericUpDown>(form, "numericUpDownMaximumWaterSpeedInDistributionPipelines").Value = 3;
                Dialogs.Get<NumericUpDown>(form, "numericUpDownMaximumWaterSpeedInCollectorsPipelines").Value = 5;
                Dialogs.Answer(() => Dialogs.Get<ListBox>(form, "listBoxSections").SelectedIndex = 0, dialog => dialog.Close());
                // Choosing the first installation type must raise no dialog, which the empty list
                // checked below shows.
                var chosen = Dialogs.Answer(() => Dialogs.Get<ComboBox>(form, "comboBoxTypeOfInstallation").SelectedIndex = 0, dialog => dialog.Close());
                // Points the global current section at index 0, the section selected above, before
                // the save runs.
                Globals.CurrentSectionID = 0;
                Dialogs.Answer(() => Dialogs.Click(form, "buttonSave"), dialog => dialog.Close());

                Assert.Empty(chosen);
                // The two speed boxes must reach their own separate globals: 3 for distribution
                // pipes and 5 for collector pipes.
                Assert.Equal(new[] { 3.0, 5.0 }, new[] { Globals.MaximumWaterSpeedInDistributionPipelines, Globals.MaximumWaterSpeedInCollectorsPipelines });
                Assert.Equal("Sucha", Globals.TypeOfInstallation);
            }
        }
    }
}
