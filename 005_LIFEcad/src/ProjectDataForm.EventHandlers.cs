/*
 * Event handlers and helpers of the project settings form move values between the controls and a
 * shared ProjectData object, write it to and read it from XML files, and push chosen settings into
 * Globals and into CAD layers through CadInterface. LoadData fills the controls from projectData,
 * and SaveData copies them back. Save runs SetPipes, the all-sections copy and SaveData before
 * Serialize, so the file holds what is on screen. Per-floor and per-section handlers edit the list
 * entry at the index selected in listBoxFloors or listBoxSections, and value-change handlers write
 * straight into projectData. The isChanged flag is raised by colour and picture changes and makes
 * the next Save recreate layers and set their visibility.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Reflection.Emit;
using System.Xml.Serialization;
using DataStructure;
using System.Drawing;
using LIFEcad.Properties;
using System.Data.SqlClient;
using NLog;

namespace LIFEcad
{
    public partial class ProjectDataForm : Form
    {
        #region Method SetComboPipeJoin 

        /// <summary>
        /// Fills the three joint lists from the pipe view. A row counts only if its Standard equals
        /// Globals.CurrentSprinklerStandardString. Its ConnectionType then goes to each joint list
        /// whose material list currently shows that row's TypeOfPipeMaterial.
        /// </summary>
        private void LoadComboBoxJoin(DataView dv)
        {

            foreach (DataRowView dr in dv)
            {
                if (dr["Standard"].ToString() == Globals.CurrentSprinklerStandardString)
                {
                    // Line breaks are stripped from both sides before comparing and from the added
                    // text, so a database value with an embedded newline still matches the combo
                    // text. One row can feed several joint lists when the same material is chosen
                    // for distribution, collector and next pipes.
                    if (dr["TypeOfPipeMaterial"].ToString().Replace("\n", "") == comboBoxTypeOfPipeline.Text.Replace("\n", ""))
                    {
                        Tools.AddComboBoxItem(ref comboBoxTypeOfPipelineJoin, dr["ConnectionType"].ToString().Replace("\n", ""));
                    }

                    if (dr["TypeOfPipeMaterial"].ToString().Replace("\n", "") == comboBoxTypeOfPipelineColectors.Text.Replace("\n", ""))
                    {
                        Tools.AddComboBoxItem(ref comboBoxTypeOfPipelineColectorsJoin, dr["ConnectionType"].ToString().Replace("\n", ""));
                    }
                    if (dr["TypeOfPipeMaterial"].ToString().Replace("\n", "") == comboBoxNextTypeOfPipeline.Text.Replace("\n", ""))
                    {
                        Tools.AddComboBoxItem(ref comboBoxNextTypeOfPipelineJoin, dr["ConnectionType"].ToString().Replace("\n", ""));
                    }
                }
            }
        }

        #endregion

        #region Method buttonAddUserSprinkler_Click

        /// <summary>
        /// Opens the AddSprinkler dialog with freshly created, empty views and empty strings. The
        /// views are not read after the dialog closes, so nothing from it flows back into this
        /// form.
        /// </summary>
        private void buttonAddUserSprinkler_Click(object sender, EventArgs e)
        {
            DataView dvSprinklerList = new DataView();
            DataView dvModelList = new DataView();
            AddSprinkler as_ = new AddSprinkler(ref dvSprinklerList, ref dvModelList, "", "");
            as_.ShowDialog();
        }

        #endregion

        #region Method buttonSave_Click

        /// <summary>
        /// Validates the name, commits the form into projectData and writes the project file. If
        /// layer settings changed, it also rebuilds the CAD layers. A message box reports whether
        /// the file was written.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            // An empty name stops the save before anything in projectData or Globals is changed.
            if(textBoxName.Text==String.Empty)
            {
                MessageBox.Show("Wprowadź nazwę projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The overwrite question appears only when the project already had a name, that name
            // was changed, and a file for the new name exists. A brand-new project whose stored
            // name is empty is saved without asking.
            if (projectData.Name != textBoxName.Text && projectData.Name != String.Empty && File.Exists(configData.GetProjectDataFile(textBoxName.Text)))
            {
                DialogResult result = MessageBox.Show("Projekt o podanej nazwie już istnieje, czy chcesz go zastąpić?", "LIFEcad", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.No) return;
            }

            // SetPipes stores the pipe choices into the chosen section before
            // SetTheSameMaterialForAllSections copies that section to the others, so the copy uses
            // the values now on screen.
            SetPipes();
            Globals.CurrentSprinklerStandardString = comboBoxStandard.Text;
            ItemSprinklerStandard item = (ItemSprinklerStandard)comboBoxStandard.SelectedItem;
            Globals.CurrentSprinklerStandard = item.GetValue();
            projectData.Norm = item.GetValue();

            SetTheSameMaterialForAllSections();

            // SaveData sets projectData.Name from the text box. It must therefore run before
            // Serialize, which derives the file path from that name.
            SaveData();
            // The result is only reported after the layer work, so a failed write still lets the
            // layer and Globals updates below run.
            bool saved = Serialize(projectData.Name);
            Cursor = Cursors.WaitCursor;
            // Layers are rebuilt only when isChanged was raised by a colour button or
            // SetPictureArea. The flag is cleared only after every CAD call succeeds, so an
            // exception leaves it set and the next Save tries again.
            if (isChanged)
            {


                try
                {

                    CreateLayers();






                    // Each overlay layer is switched on or off to match its checkbox on the form.
                    CadInterface.GetInstance().bridge.SetLayerOn("LIFEcad_spr_max dist between sprinklers", checkBoxMaksimumDistanceBetweenSprinkler.Checked);
                    CadInterface.GetInstance().bridge.SetLayerOn("LIFEcad_spr_min dist between sprinklers", checkBoxMinimumDistanceBetweenSprinklers.Checked);
                    CadInterface.GetInstance().bridge.SetLayerOn("LIFEcad_spr_area between sprinklers", checkBoxAreaBetweenSprinklers.Checked);
                    CadInterface.GetInstance().bridge.SetLayerOn("LIFEcad_spr_min dist from wall", checkBoxMinimumDistanceFromWall.Checked);
                    CadInterface.GetInstance().bridge.SetLayerOn("LIFEcad_spr_operating range (radius)", checkBoxOperatingRange.Checked);


                    isChanged = false;

                }

                catch (Exception exc)
                {
                    logger.Error(exc.Message);
                }

            }
            try
            {
                // Globals.CurrentSectionID indexes the section list. An index outside the list
                // only logs the error and leaves Globals.TypeOfInstallation unchanged.
                Globals.TypeOfInstallation = projectData.SectionItems.SectionList[Globals.CurrentSectionID].InstallationType.ToString();
            }
            catch (Exception exc)
            {
                logger.Error(exc.Message);
            }
            Cursor = Cursors.Default;
            if (saved)
                MessageBox.Show("Dane zostały zapisane.", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("Nie udało się zapisać danych.", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Globals.FloorItems is refreshed after every save that passed the name checks,
            // whether or not the file write succeeded.
            Globals.FloorItems = projectData.FloorItems;

            // Globals.H takes the default pipeline ordinate of the first floor. With no floors it
            // keeps its previous value.
            if (projectData.FloorItems.FloorList.Count > 0)
            {
                Globals.H = projectData.FloorItems.FloorList[0].DefaultPipelineOrdinate;
            }

        }


        #endregion

        #region Method SaveData

        /// <summary>
        /// Copies every field of the form into projectData and mirrors norm, scale and units into
        /// Globals. The enum values come from the selected combo items, so each of those four
        /// combos needs a selection, or the cast result is null and the GetValue call throws.
        /// </summary>
        public void SaveData()
        {
            projectData.Name = textBoxName.Text;
            projectData.Designer = textBoxDesigner.Text;
            projectData.Description = textBoxDescription.Text;
            projectData.Comments = textBoxComments.Text;
            projectData.Investor = textBoxInvestor.Text;
            projectData.Location = textBoxLocation.Text;

            ItemSprinklerStandard standard = (ItemSprinklerStandard)comboBoxStandard.SelectedItem;
            projectData.Norm = standard.GetValue();

            ItemBuildingType buildingType = (ItemBuildingType)comboBoxTypeOfBuilding.SelectedItem;
            projectData.BuildingTypeVal = buildingType.GetValue();

            ItemScale scale = (ItemScale)comboBoxScale.SelectedItem;
            projectData.Scale = scale.GetValue();

            ItemUnits units = (ItemUnits)comboBoxUnits.SelectedItem;
            projectData.ProjectUnits = units.GetValue();

            projectData.MaximumWaterSpeedInDistributionPipelines = (double)numericUpDownMaximumWaterSpeedInDistributionPipelines.Value;
            projectData.MaximumWaterSpeedInCollectorsPipelines = (double)numericUpDownMaximumWaterSpeedInCollectorsPipelines.Value;

            projectData.MaksimumDistanceBetweenSprinkler = checkBoxMaksimumDistanceBetweenSprinkler.Checked;
            projectData.MinimumDistanceBetweenSprinklers = checkBoxMinimumDistanceBetweenSprinklers.Checked;
            projectData.AreaBetweenSprinklers = checkBoxAreaBetweenSprinklers.Checked;
            projectData.MinimumDistanceFromWall = checkBoxMinimumDistanceFromWall.Checked;
            projectData.OperatingRange = checkBoxOperatingRange.Checked;

            projectData.BuildingType = textBoxBuildingType.Text;
            projectData.DwgNumber = textBoxDWGNumber.Text;

            projectData.TheSameMaterialForAllSections = checkBoxTheSameForAllSections.Checked;

            // Only the distribution material is written here, and only when a section is chosen on
            // the calculation tab. SetPipes handles the remaining pipe fields of that section.
            if(comboBoxSection.SelectedIndex>=0)
            {
                projectData.SectionItems.SectionList[comboBoxSection.SelectedIndex].DistributionPipesMaterial = comboBoxTypeOfPipeline.Text;
            }
            #region Environment

            // MaxDN flows the other way from the rest: the project takes the value held in
            // Globals.
            projectData.MaxDN = Globals.MaxDN;


            Globals.CurrentSprinklerStandard = projectData.Norm;
            Globals.DwgScale = projectData.Scale;
            Globals.DwgUnits = projectData.ProjectUnits;

            #endregion
        }


        #endregion

        #region Method LoadData

        /// <summary>
        /// Fills the controls from projectData. Combo selections are set by casting the stored enum
        /// values to indexes, so each combo must already hold its items in enum order.
        /// buttonImport_Click runs the Initialize methods before calling this for that reason.
        /// </summary>
        public void LoadData()
        {
            textBoxName.Text = projectData.Name;
            textBoxDesigner.Text = projectData.Designer;
            textBoxDescription.Text = projectData.Description;
            textBoxComments.Text = projectData.Comments;
            textBoxInvestor.Text = projectData.Investor;
            textBoxLocation.Text = projectData.Location;

            comboBoxStandard.SelectedIndex = (int)(projectData.Norm);
            comboBoxTypeOfBuilding.SelectedIndex = (int)(projectData.BuildingTypeVal);
            comboBoxScale.SelectedIndex = (int)(projectData.Scale);
            comboBoxUnits.SelectedIndex = (int)(projectData.ProjectUnits);



            // Setting these values raises their ValueChanged handlers, which also copy the speeds
            // into Globals. A stored value outside a control's Minimum and Maximum throws
            // ArgumentOutOfRangeException.
            numericUpDownMaximumWaterSpeedInDistributionPipelines.Value = (decimal)projectData.MaximumWaterSpeedInDistributionPipelines;
            numericUpDownMaximumWaterSpeedInCollectorsPipelines.Value = (decimal)projectData.MaximumWaterSpeedInCollectorsPipelines;

            checkBoxMaksimumDistanceBetweenSprinkler.Checked = projectData.MaksimumDistanceBetweenSprinkler;
            checkBoxMinimumDistanceBetweenSprinklers.Checked = projectData.MinimumDistanceBetweenSprinklers;
            checkBoxAreaBetweenSprinklers.Checked = projectData.AreaBetweenSprinklers;
            checkBoxMinimumDistanceFromWall.Checked = projectData.MinimumDistanceFromWall;
            checkBoxOperatingRange.Checked = projectData.OperatingRange;

            textBoxDWGNumber.Text = projectData.DwgNumber;
            textBoxBuildingType.Text = projectData.BuildingType;

            // floors
            listBoxFloors.Items.Clear();

            // The list boxes show names in list order, so a list box index is the same index into
            // FloorList or SectionList that the handlers below use.
            foreach (Floor f in projectData.FloorItems.FloorList)
            {
                listBoxFloors.Items.Add(f.Name);
            }

            // sections
            listBoxSections.Items.Clear();
            foreach (Section s in projectData.SectionItems.SectionList)
            {
                listBoxSections.Items.Add(s.Name);
            }


            // The pipe view is rebuilt from the pipe database on every load and kept in
            // dvPipeList, which LoadComboBoxJoin reads later through SetPipes and LoadComboPipe.
            DataTable dt = Tools.ConvertToDataTable<Pipe>(LIFEcadDatabase.PipesDB.PipeList);

            dvPipeList = new DataView(dt);


            LoadComboBox(dvPipeList);


            checkBoxTheSameForAllSections.Checked = projectData.TheSameMaterialForAllSections;

        }

        #endregion

        #region Method Serialize

        /// <summary>
        /// Writes projectData to the project file. If anything fails, the error is logged, the file
        /// is deleted rather than left partly written, and false is returned.
        /// </summary>
        public bool Serialize(string projectName)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ProjectData));

                // StreamWriter creates the file for this project name, or overwrites it if it
                // exists.
                using (TextWriter writer = new StreamWriter(configData.GetProjectDataFile(projectName)))
                {
                    serializer.Serialize(writer, projectData);
                }
            }
            catch (Exception exc)
            {
                logger.Error(exc.Message);
                try
                {
                    // Deleting can fail as well. That second error is only logged, so the method
                    // still returns false.
                    File.Delete(configData.GetProjectDataFile(projectName));
                }
                catch (Exception exc2)
                {
                    logger.Error(exc2.Message);
                }
                return false;
            }
            return true;
        }

        #endregion

        #region Method SetPictureArea

        private void SetPictureArea()
        {
            // Each checkbox becomes a single digit, 1 when ticked and 0 when not.
            string areaBetweenSprinklers = Convert.ToInt32(checkBoxAreaBetweenSprinklers.Checked).ToString();
            string maksimumDistanceBetweenSprinkler = Convert.ToInt32(checkBoxMaksimumDistanceBetweenSprinkler.Checked).ToString();
            string minimumDistanceBetweenSprinklers = Convert.ToInt32(checkBoxMinimumDistanceBetweenSprinklers.Checked).ToString();
            string minimumDistanceFromWall = Convert.ToInt32(checkBoxMinimumDistanceFromWall.Checked).ToString();
            string operatingRange = Convert.ToInt32(checkBoxOperatingRange.Checked).ToString();

            // The digits are joined in this order: area, maximum distance, minimum distance,
            // distance from wall, operating range. For example, ticking only area and operating
            // range gives 10001.png.
            string imageName = areaBetweenSprinklers + maksimumDistanceBetweenSprinkler + minimumDistanceBetweenSprinklers + minimumDistanceFromWall + operatingRange + ".png";

            // LoadAsync loads the picture in the background, so the handler returns before the
            // image appears.
            pictureBoxAreaBetweenSprinklers_.LoadAsync(configData.GetImagePath(imageName));
            // Raising isChanged makes the next Save refresh the layer visibility to match these
            // checkboxes.
            isChanged = true;
        }
        #endregion

        #region Method DeSerialize

        /// <summary>
        /// Replaces the shared projectData with the contents of the project file, when one exists;
        /// with no file nothing happens. Because the method is static, projectData is a static
        /// field shared across form instances. A file that cannot be read is logged and deleted,
        /// and projectData keeps its previous value because the assignment is never reached.
        /// </summary>
        static void DeSerialize(string projectName)
        {
            if (File.Exists(configData.GetProjectDataFile(projectName)))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ProjectData));
                    using (TextReader reader = new StreamReader((configData.GetProjectDataFile(projectName))))
                    {
                        projectData = (ProjectData)serializer.Deserialize(reader);
                    }
                }
                catch (Exception exc)
                {
                    logger.Error(exc.Message);

                    try
                    {
                        File.Delete(configData.GetProjectDataFile(projectName));
                    }
                    catch (Exception exc2)
                    {
                        logger.Error(exc2.Message);
                    }
                }
            }
        }
        #endregion

        #region Method CreateLayers

        /// <summary>
        /// Asks the CAD bridge for five layers per section, each with that section's stored RGB
        /// colour, then one shared temporary layer in pure red. Like DeSerialize it is static and
        /// reads only projectData.
        /// </summary>
        static void CreateLayers()
        {
            foreach (Section s in projectData.SectionItems.SectionList)
            {
                CadInterface.GetInstance().bridge.CreateLayer(s.DistributionPipesLayer, s.DistributionLayerColor_R, s.DistributionLayerColor_G, s.DistributionLayerColor_B, false);
                CadInterface.GetInstance().bridge.CreateLayer(s.CollectorsPipesLayer, s.CollectorsLayerColor_R, s.CollectorsLayerColor_G, s.CollectorsLayerColor_B, false);
                CadInterface.GetInstance().bridge.CreateLayer(s.SprinklersLayer, s.SprinklersLayerColor_R, s.SprinklersLayerColor_G, s.SprinklersLayerColor_B, false);
                CadInterface.GetInstance().bridge.CreateLayer(s.DescriptionsLayer, s.DescriptionsLayerColor_R, s.DescriptionsLayerColor_G, s.DescriptionsLayerColor_B, false);
                CadInterface.GetInstance().bridge.CreateLayer(s.ArmaturesLayer, s.ArmaturesLayerColor_R, s.ArmaturesLayerColor_G, s.ArmaturesLayerColor_B, false);

            }
            CadInterface.GetInstance().bridge.CreateLayer("LIFEcad_spr_tmp", 255, 0, 0, false);
        }
        #endregion

        #region Method buttonImport_Click

        /// <summary>
        /// Replaces projectData with the chosen XML file, then reinitialises the combos and reloads
        /// the form. If the dialog is cancelled, the form is still reloaded and saved from the
        /// current data. A file that is no project is reported and changes nothing.
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e)
        {
            // The filter limits the dialog to .xml files.
            openFileDialogSelectFile.Filter = "XML File | *.xml";

            // Only a confirmed dialog with an existing file replaces projectData. Otherwise the
            // code below reloads the form and saves from the current data.
            if (openFileDialogSelectFile.ShowDialog() == DialogResult.OK && File.Exists(openFileDialogSelectFile.FileName))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ProjectData));
                    using (TextReader reader = new StreamReader((openFileDialogSelectFile.FileName)))
                    {
                        projectData = (ProjectData)serializer.Deserialize(reader);
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    logger.Error(exc.Message);
                    // Returning here skips the reload and the save, so the form and the stored
                    // project file stay as they were.
                    return;
                }
            }

            // The combos are refilled before LoadData because LoadData selects their items by
            // index.
            InitializeComboBoxStandard();
            InitializeComboBoxTypeOfBuilding();
            InitializecomboBoxTypeOfInstallation();
            InitializecomboBoxScale();
            InitializeComboBoxUnits();

            LoadData();


            newProject = false;
            // SetPipes runs before LoadComboPipe. Any text still in the pipe lists is therefore
            // written into the chosen section before that section's stored values are shown.
            SetPipes();
            LoadComboPipe();

            // The imported data is saved under its own Name, replacing any project file of that
            // name without asking. The returned success flag is not checked.
            Serialize(projectData.Name);

        }
        #endregion

        #region Method buttonExport_Click

        /// <summary>
        /// Commits the form with SaveData first, so the exported file reflects what is on screen,
        /// then writes projectData to the path the user picks.
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e)
        {
            SaveData();

            saveFileDialogExport.Filter = "XML File | *.xml";

            if (saveFileDialogExport.ShowDialog() == DialogResult.OK)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ProjectData));

                using (TextWriter writer = new StreamWriter(saveFileDialogExport.FileName))
                {
                    serializer.Serialize(writer, projectData);
                }
            }
        }

        #endregion

        #region Method buttonDistributionPipesLayerColor_Click

        /// <summary>
        /// The colour buttons share one pattern. isChanged is raised first, even when no section is
        /// selected. The chosen colour is then shown on the button, and its R, G and B bytes are
        /// stored in the selected section. Cancelling the dialog changes nothing else, and any
        /// exception shows a warning and is logged.
        /// </summary>
        private void buttonDistributionPipesLayerColor_Click(object sender, EventArgs e)
        {
            try
            {
                isChanged = true;
                // Without a selected section SelectedIndex would be -1, so the handler stops
                // before indexing the list.
                if (listBoxSections.SelectedItems.Count == 0) return;

                if (colorDialogCL.ShowDialog() != DialogResult.Cancel)
                {
                    buttonDistributionPipesLayerColor.BackColor = colorDialogCL.Color;

                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DistributionLayerColor_R = colorDialogCL.Color.R;
                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DistributionLayerColor_G = colorDialogCL.Color.G;
                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DistributionLayerColor_B = colorDialogCL.Color.B;

                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }
        }
        #endregion

        #region Method buttonCollectorsLayer_Click

        /// <summary>
        /// Same pattern as the distribution colour button, applied to the collectors layer colour
        /// of the selected section.
        /// </summary>
        private void buttonCollectorsLayer_Click(object sender, EventArgs e)
        {
            try
            {

                isChanged = true;
                if (listBoxSections.SelectedItems.Count == 0) return;

                if (colorDialogCL.ShowDialog() != DialogResult.Cancel)
                {
                    buttonCollectorsLayerColor.BackColor = colorDialogCL.Color;

                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].CollectorsLayerColor_R = colorDialogCL.Color.R;
                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].CollectorsLayerColor_G = colorDialogCL.Color.G;
                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].CollectorsLayerColor_B = colorDialogCL.Color.B;

                }

            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }


        }
        #endregion

        #region Method buttonSprinklersLayerColor_Click

        /// <summary>
        /// Same pattern, applied to the sprinklers layer colour of the selected section.
        /// </summary>
        private void buttonSprinklersLayerColor_Click(object sender, EventArgs e)
        {
            try
            {
                isChanged = true;
                if (listBoxSections.SelectedItems.Count == 0) return;
                if (colorDialogCL.ShowDialog() != DialogResult.Cancel)
                {
                    buttonSprinklersLayerColor.BackColor = colorDialogCL.Color;

                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].SprinklersLayerColor_R = colorDialogCL.Color.R;
                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].SprinklersLayerColor_G = colorDialogCL.Color.G;
                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].SprinklersLayerColor_B = colorDialogCL.Color.B;

                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }

        }
        #endregion

        #region Method buttonDescriptionLayerColor_Click

        /// <summary>
        /// Same pattern, applied to the descriptions layer colour of the selected section.
        /// </summary>
        private void buttonDescriptionLayerColor_Click(object sender, EventArgs e)
        {
            try
            {
                isChanged = true;
                if (listBoxSections.SelectedItems.Count == 0) return;
                if (colorDialogCL.ShowDialog() != DialogResult.Cancel)
                {
                    buttonDescriptionLayerColor.BackColor = colorDialogCL.Color;

                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DescriptionsLayerColor_R = colorDialogCL.Color.R;
                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DescriptionsLayerColor_G = colorDialogCL.Color.G;
                    projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DescriptionsLayerColor_B = colorDialogCL.Color.B;

                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }

        }
        #endregion

        #region Method listBoxFloors_SelectedIndexChanged

        /// <summary>
        /// Shows the selected floor's values. Assigning the NumericUpDown values raises their
        /// ValueChanged handlers, which write the same values back into that floor and recompute
        /// the ceiling thickness. A stored value outside a control's range throws and ends in the
        /// warning below.
        /// </summary>
        private void listBoxFloors_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxFloors.SelectedItems.Count == 0) return;

            try
            {

                ConfigFloorsAdnSections();

                labelFloorNameValue.Text = projectData.FloorItems.FloorList[listBoxFloors.SelectedIndex].Name;

                numericUpDownOrdinateFloor.Value = (decimal)projectData.FloorItems.FloorList[listBoxFloors.SelectedIndex].OrdinateFloor;
                numericUpDownHeightFloor.Value = (decimal)projectData.FloorItems.FloorList[listBoxFloors.SelectedIndex].HeightFloor;
                numericUpDownDefaultPipelineOrdinate.Value = (decimal)projectData.FloorItems.FloorList[listBoxFloors.SelectedIndex].DefaultPipelineOrdinate;
                textBoxDwgFile.Text = projectData.FloorItems.FloorList[listBoxFloors.SelectedIndex].DwgFile;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }
        }

        /// <summary>
        /// Enables the floor and section parameter groups only while an item is selected in the
        /// matching list. It is also called when the building tab is opened.
        /// </summary>
        private void ConfigFloorsAdnSections()
        {
            if (listBoxFloors.SelectedItems.Count == 0)
            {
                groupBoxFloorParameters.Enabled = false;
            }
            else
            {
                groupBoxFloorParameters.Enabled = true;
            }


            if (listBoxSections.SelectedItems.Count == 0)
            {
                groupBoxSectionsParameters.Enabled = false;

                return;
            }
            else
            {
                groupBoxSectionsParameters.Enabled = true;
            }
        }


        #endregion

        #region Method listBoxSections_SelectedIndexChanged

        /// <summary>
        /// Fills the section tab from the selected section: layer names, layer colours,
        /// installation type and operating time.
        /// </summary>
        private void listBoxSections_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {

                // Runs before the selection check, so the parameter group is disabled when the
                // selection is cleared.
                ConfigFloorsAdnSections();




                if (listBoxSections.SelectedItems.Count == 0) return;
                labelSectionsNameValue.Text = projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].Name;

                textBoxDistributionPipesLayer.Text = projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DistributionPipesLayer;
                textBoxCollectorsLayer.Text = projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].CollectorsPipesLayer;
                textBoxSprinklersLayer.Text = projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].SprinklersLayer;
                textBoxDescriptionLayer.Text = projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DescriptionsLayer;
                textBoxArmatureLayer.Text = projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].ArmaturesLayer;

                // Stored colour parts are cast to int. Color.FromArgb throws for any value outside
                // 0 to 255, which ends in the warning below.
                buttonDistributionPipesLayerColor.BackColor = Color.FromArgb((int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DistributionLayerColor_R,
                                                                                  (int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DistributionLayerColor_G,
                                                                                  (int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DistributionLayerColor_B);

                buttonCollectorsLayerColor.BackColor = Color.FromArgb((int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].CollectorsLayerColor_R,
                                                                              (int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].CollectorsLayerColor_G,
                                                                              (int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].CollectorsLayerColor_B);


                buttonSprinklersLayerColor.BackColor = Color.FromArgb((int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].SprinklersLayerColor_R,
                                                                               (int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].SprinklersLayerColor_G,
                                                                               (int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].SprinklersLayerColor_B);

                buttonArmatureLayerColor.BackColor = Color.FromArgb((int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].ArmaturesLayerColor_R,
                                                                              (int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].ArmaturesLayerColor_G,
                                                                              (int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].ArmaturesLayerColor_B);

                buttonDescriptionLayerColor.BackColor = Color.FromArgb((int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DescriptionsLayerColor_R,
                                                                                                                                  (int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DescriptionsLayerColor_G,
                                                                                                                                  (int)projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].DescriptionsLayerColor_B);
                // Setting the text may select a matching item and raise
                // comboBoxTypeOfInstallation_SelectedIndexChanged, which writes that item's text
                // back into this same section.
                comboBoxTypeOfInstallation.Text = projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].InstallationType;


                comboBoxOperatingTime.Text = projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].OperatingTime.ToString();
            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }
        }

        #endregion

        #region Method numericUpDownOrdinateFloor_ValueChanged

        /// <summary>
        /// Stores the new ordinate in the selected floor and refreshes the thickness label. With no
        /// floor selected, only the label is recomputed.
        /// </summary>
        private void numericUpDownOrdinateFloor_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (listBoxFloors.SelectedItems.Count != 0)
                {
                    projectData.FloorItems.FloorList[listBoxFloors.SelectedIndex].OrdinateFloor = (double)numericUpDownOrdinateFloor.Value;
                }
                CalculateCeilingThickness();
            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }
        }

        /// <summary>
        /// Finds the nearest floor above the value in the ordinate box, as the smallest positive
        /// difference between any floor's ordinate and that value. The thickness is that gap minus
        /// the selected floor's height. For example, with floors at 0 and 3.5 and the selected
        /// floor at 0 with a height of 3, the gap is 3.5 and the label shows 0.5.
        /// </summary>
        private void CalculateCeilingThickness()
        {
            try
            {
                double max = double.MaxValue;


                foreach (var f in projectData.FloorItems.FloorList)
                {
                    double temp = f.OrdinateFloor - (double)numericUpDownOrdinateFloor.Value;


                    // Floors at or below the value are skipped, including the selected floor
                    // itself, whose difference is zero.
                    if ((temp > 0) && (temp < max))
                    {
                        max = temp;
                    }
                }

                // If max is still double.MaxValue, no floor lies above, and a dash is shown
                // instead of a number.
                if (max != double.MaxValue)
                {


                    // The selected floor's own height is subtracted from the gap to the floor
                    // above.
                    labelThicknessOfTheCeilingValue.Text = (max - projectData.FloorItems.FloorList[listBoxFloors.SelectedIndex].HeightFloor).ToString();
                }
                else
                {
                    labelThicknessOfTheCeilingValue.Text = "-";
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }
        }

        #endregion

        #region Method numericUpDownHeightFloor_ValueChanged

        /// <summary>
        /// Same flow as the ordinate handler, but for the floor height; the thickness changes
        /// because this height is subtracted from the gap.
        /// </summary>
        private void numericUpDownHeightFloor_ValueChanged(object sender, EventArgs e)
        {

            try
            {
                if (listBoxFloors.SelectedItems.Count != 0)
                {
                    projectData.FloorItems.FloorList[listBoxFloors.SelectedIndex].HeightFloor = (double)numericUpDownHeightFloor.Value;
                }
                CalculateCeilingThickness();
            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }
        }

        #endregion

        #region Method numericUpDownDefaultPipelineOrdinate_ValueChanged

        /// <summary>
        /// Stores the default pipeline ordinate in the selected floor. Save later copies the first
        /// floor's value into Globals.H.
        /// </summary>
        private void numericUpDownDefaultPipelineOrdinate_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (listBoxFloors.SelectedItems.Count == 0) return;

                projectData.FloorItems.FloorList[listBoxFloors.SelectedIndex].DefaultPipelineOrdinate = (double)numericUpDownDefaultPipelineOrdinate.Value;
            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }
        }

        #endregion

        #region Method numericUpDownMaximumWaterSpeedInDistributionPipelines_ValueChanged

        /// <summary>
        /// Writes the speed to projectData and Globals together, so code reading Globals sees the
        /// new limit before the project is saved. This also runs when LoadData sets the control.
        /// </summary>
        private void numericUpDownMaximumWaterSpeedInDistributionPipelines_ValueChanged(object sender, EventArgs e)
        {
            projectData.MaximumWaterSpeedInDistributionPipelines = (double)numericUpDownMaximumWaterSpeedInDistributionPipelines.Value;
            Globals.MaximumWaterSpeedInDistributionPipelines = projectData.MaximumWaterSpeedInDistributionPipelines;
        }
        #endregion

        #region Method numericUpDownMaximumWaterSpeedInCollectorsPipelines_ValueChanged

        /// <summary>
        /// Same as the distribution speed handler, for the collectors limit.
        /// </summary>
        private void numericUpDownMaximumWaterSpeedInCollectorsPipelines_ValueChanged(object sender, EventArgs e)
        {
            projectData.MaximumWaterSpeedInCollectorsPipelines = (double)numericUpDownMaximumWaterSpeedInCollectorsPipelines.Value;
            Globals.MaximumWaterSpeedInCollectorsPipelines = projectData.MaximumWaterSpeedInCollectorsPipelines;
        }

        #endregion

        private void comboBoxScale_SelectedIndexChanged(object sender, EventArgs e)
        {



        }

        #region Method comboBoxTypeOfInstallation_SelectedIndexChanged

        /// <summary>
        /// Stores the installation type of the selected section as the selected item's ToString
        /// text. listBoxSections_SelectedIndexChanged puts that same text back into the combo.
        /// </summary>
        private void comboBoxTypeOfInstallation_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxSections.SelectedItems.Count == 0) return;

            try
            {
                ItemTypeOfInstallation item = (ItemTypeOfInstallation)comboBoxTypeOfInstallation.SelectedItem;
                projectData.SectionItems.SectionList[listBoxSections.SelectedIndex].InstallationType = item.ToString();
            }
            catch (Exception exc)
            {
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(exc.Message);
            }
        }

        #endregion

        #region Method comboBoxDistributionPipesMaterial_SelectedIndexChanged

        private void comboBoxDistributionPipesMaterial_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        #endregion

        #region Method comboBoxCollectorsMaterial_SelectedIndexChanged

        private void comboBoxCollectorsMaterial_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        #endregion

        #region Method buttonCreateLayers_Click

        /// <summary>
        /// Creates the layers from the current projectData at once, without the visibility settings
        /// or the isChanged handling that Save applies.
        /// </summary>
        private void buttonCreateLayers_Click(object sender, EventArgs e)
        {
            CreateLayers();
        }

        #endregion

        #region MethodcomboBoxStandard_SelectedIndexChanged

        private void comboBoxStandard_SelectedIndexChanged(object sender, EventArgs e)
        {
        }


        #endregion

        #region Method ProjectDataForm_KeyDown

        /// <summary>
        /// Escape sets DialogResult to Cancel, which closes the form when it is shown modally.
        /// </summary>
        private void ProjectDataForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }
        #endregion

        #region Method pictureBoxAreaBetweenSprinklers__Click

        private void pictureBoxAreaBetweenSprinklers__Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region Method labelProjectInfo_Click

        /// <summary>
        /// Each side label acts as a tab button: all labels are reset, the matching tab page is
        /// shown by its index, and the clicked label is highlighted.
        /// </summary>
        private void labelProjectInfo_Click(object sender, EventArgs e)
        {
            setButtonPanelColor();
            tabControlProjectData.SelectTab(0);
            labelProjectInfo.ForeColor = Color.White;
            labelProjectInfo.BackColor = Color.FromArgb(31, 31, 31);
        }
        #endregion

        #region Method labelBuildingStructure_Click

        /// <summary>
        /// Also re-evaluates which floor and section parameter groups are enabled for the current
        /// list selections.
        /// </summary>
        private void labelBuildingStructure_Click(object sender, EventArgs e)
        {
            setButtonPanelColor();
            tabControlProjectData.SelectTab(1);
            labelBuildingStructure.ForeColor = Color.White;
            labelBuildingStructure.BackColor = Color.FromArgb(31, 31, 31);
            ConfigFloorsAdnSections();
        }

        #endregion

        #region Method labelCalculateData_Click

        /// <summary>
        /// Opening the calculation tab runs SetPipes, storing the pipe lists into the chosen
        /// section and refilling the joint lists.
        /// </summary>
        private void labelCalculateData_Click(object sender, EventArgs e)
        {
            setButtonPanelColor();
            tabControlProjectData.SelectTab(2);
            labelCalculateData.ForeColor = Color.White;
            labelCalculateData.BackColor = Color.FromArgb(31, 31, 31);
            SetPipes();
        }
        #endregion

        #region Method setButtonPanelColor

        /// <summary>
        /// Shows every side label as an unselected tab; the click handler then highlights its own.
        /// </summary>
        private void setButtonPanelColor()
        {
            foreach (System.Windows.Forms.Label label in new[] { labelProjectInfo, labelBuildingStructure, labelCalculateData, labelSections, labelAppearanceOfElements, labelStorage })
            {
                label.ForeColor = Color.FromArgb(96, 96, 96);
                label.BackColor = panelButtonsTab.BackColor;
            }
        }
        #endregion

        #region Method SetPipes

        /// <summary>
        /// Writes the pipe choices of the calculation tab into the section chosen there, then
        /// refills the joint lists for the chosen materials. A list with nothing chosen leaves the
        /// stored value as it is.
        /// </summary>
        private void SetPipes()
        {
            if (comboBoxSection.SelectedIndex >= 0)
            {
                Section section = projectData.SectionItems.SectionList[comboBoxSection.SelectedIndex];
                section.DistributionPipesMaterial = Chosen(comboBoxTypeOfPipeline, section.DistributionPipesMaterial);
                section.TypeOfPipelineJoin = Chosen(comboBoxTypeOfPipelineJoin, section.TypeOfPipelineJoin);
                section.MaxDN = Chosen(comboBoxMaximumDiameterForSelectedType, section.MaxDN);
                section.NextTypeOfPipelineMaterial = Chosen(comboBoxNextTypeOfPipeline, section.NextTypeOfPipelineMaterial);
                section.NextTypeOfPipelineJoin = Chosen(comboBoxNextTypeOfPipelineJoin, section.NextTypeOfPipelineJoin);
                section.CollectorsPipesMaterial = Chosen(comboBoxTypeOfPipelineColectors, section.CollectorsPipesMaterial);
                section.TypeOfPipelineColectorsJoin = Chosen(comboBoxTypeOfPipelineColectorsJoin, section.TypeOfPipelineColectorsJoin);
            }
            LoadComboBoxJoin(dvPipeList);
        }

        /// <summary>
        /// Returns the combo text, or the stored value when the combo is empty. For example, an
        /// empty joint list keeps a stored "Threaded" in the section, while any non-empty text
        /// replaces it.
        /// </summary>
        private static string Chosen(ComboBox comboBox, string stored)
        {
            return comboBox.Text.Length > 0 ? comboBox.Text : stored;
        }
        #endregion

        #region Method LoadComboPipe

        /// <summary>
        /// Shows the stored pipe choices of the section chosen on the calculation tab, the joint
        /// lists being filled for its materials first.
        /// </summary>
        private void LoadComboPipe()
        {
            // With no section chosen on the calculation tab, the lists are left unchanged.
            if (comboBoxSection.SelectedIndex < 0) return;
            Section section = projectData.SectionItems.SectionList[comboBoxSection.SelectedIndex];
            comboBoxTypeOfPipeline.Text = section.DistributionPipesMaterial;
            comboBoxNextTypeOfPipeline.Text = section.NextTypeOfPipelineMaterial;
            comboBoxTypeOfPipelineColectors.Text = section.CollectorsPipesMaterial;
            // Materials are set first because LoadComboBoxJoin picks joints by the material text
            // now in the lists. The joint and diameter texts are set only after that.
            LoadComboBoxJoin(dvPipeList);
            comboBoxTypeOfPipelineJoin.Text = section.TypeOfPipelineJoin;
            comboBoxNextTypeOfPipelineJoin.Text = section.NextTypeOfPipelineJoin;
            comboBoxTypeOfPipelineColectorsJoin.Text = section.TypeOfPipelineColectorsJoin;
            comboBoxMaximumDiameterForSelectedType.Text = section.MaxDN;
        }
        #endregion

        #region Method SetTheSameMaterialForAllSections

        /// <summary>
        /// With "the same for all sections" ticked, every section takes the pipe choices of the
        /// section chosen on the calculation tab.
        /// </summary>
        private void SetTheSameMaterialForAllSections()
        {
            // Does nothing unless the box is ticked and a section is chosen on the calculation
            // tab.
            if (!checkBoxTheSameForAllSections.Checked || comboBoxSection.SelectedIndex < 0) return;
            Section source = projectData.SectionItems.SectionList[comboBoxSection.SelectedIndex];
            // The source section is also in the list, so it is simply assigned its own values.
            foreach (Section section in projectData.SectionItems.SectionList)
            {
                section.DistributionPipesMaterial = source.DistributionPipesMaterial;
                section.TypeOfPipelineJoin = source.TypeOfPipelineJoin;
                section.MaxDN = source.MaxDN;
                section.NextTypeOfPipelineMaterial = source.NextTypeOfPipelineMaterial;
                section.NextTypeOfPipelineJoin = source.NextTypeOfPipelineJoin;
                section.CollectorsPipesMaterial = source.CollectorsPipesMaterial;
                section.TypeOfPipelineColectorsJoin = source.TypeOfPipelineColectorsJoin;
            }
        }
        #endregion
    }
}
