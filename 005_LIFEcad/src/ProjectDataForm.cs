/*
 * Builds the project-settings dialog: project info, floors with their drawing files, sections with
 * their layer names, pipe choices per section and storage parameters, all read from and written
 * into one shared ProjectData object. The constructor creates the controls, translates their
 * captions, stores the project, fills the fixed lookup combo boxes and then calls LoadData; for a
 * new project with no sections it also adds a default section. The add buttons append to a list
 * box and to the matching project list together, so a list-box index also indexes FloorList or
 * SectionList, and the DWG picker depends on that. LoadComboBox fills the pipe-material combo
 * boxes from a DataView, keeping only rows whose standard matches the chosen standard. The
 * projectData field is static, so every instance of the form works on whichever project was passed
 * to the newest constructor.
 */
using DataStructure;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Translator;
using System.Runtime.InteropServices;

namespace LIFEcad
{
    public partial class ProjectDataForm : System.Windows.Forms.Form
    {
        private Pipes p = new Pipes();
        /// <summary>
        /// Only set to true in the code here, by buttonAddSections_Click, as soon as the
        /// add-section button is pressed.
        /// </summary>
        private bool isChanged;
        public DataView dvPipeList;
        /// <summary>
        /// Static, so one value is shared by all instances of the form; each constructor call
        /// replaces it with its own argument.
        /// </summary>
        private static ProjectData projectData;

        //is it new project caller
        private bool newProject;
        /// <summary>
        /// Win32 values: the message sent when the left button goes down outside the client area,
        /// and the hit-test code for the caption. Sending them after ReleaseCapture makes Windows
        /// handle a mouse press as if it were on the title bar.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = (int)0xA1;
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// Platform call into user32 that passes the message straight to the window procedure of
        /// hWnd and returns that procedure's result.
        /// </summary>
        [DllImportAttribute("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd,
                         int Msg, int wParam, int lParam);
        /// <summary>
        /// Platform call into user32 that releases the mouse capture held by a window of this
        /// thread; it returns false if the call fails.
        /// </summary>
        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();


        /// <summary>
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControlProjectData;
        private System.Windows.Forms.TabPage tabPageProjectInfo;
        private System.Windows.Forms.TabPage tabPageBuildingStructure;
        private System.Windows.Forms.TabPage tabPageCalculateData;
        private System.Windows.Forms.TabPage tabPageSections;
        private System.Windows.Forms.TabPage tabPageAppearanceOfElements;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ComboBox comboBoxTypeOfBuilding;
        private System.Windows.Forms.Label labelTypeOfBuilding;
        private System.Windows.Forms.TextBox textBoxLocation;
        private System.Windows.Forms.Label labelLocation;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxComments;
        private System.Windows.Forms.Label labelComments;
        private System.Windows.Forms.ComboBox comboBoxStandard;
        private System.Windows.Forms.Label labelStandard;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox textBoxInvestor;
        private System.Windows.Forms.Label labelInvestor;
        private System.Windows.Forms.GroupBox groupBoxFloorParameters;
        private System.Windows.Forms.GroupBox groupBoxFloors;
        private System.Windows.Forms.Button buttonAddFloor;
        private System.Windows.Forms.ListBox listBoxFloors;
        private System.Windows.Forms.NumericUpDown numericUpDownDefaultPipelineOrdinate;
        private System.Windows.Forms.Label labelDefaultPipelineOrdinate;
        private System.Windows.Forms.NumericUpDown numericUpDownHeightFloor;
        private System.Windows.Forms.NumericUpDown numericUpDownOrdinateFloor;
        private System.Windows.Forms.Button buttonSelectDwgFile;
        private System.Windows.Forms.TextBox textBoxDwgFile;
        private System.Windows.Forms.Label labelDwgInfo;
        private System.Windows.Forms.Label labelHeightFloor;
        private System.Windows.Forms.Label labelOrdinateFloor;
        private System.Windows.Forms.Label labelFloorNameValue;
        private System.Windows.Forms.Label labelFloorName;
        private System.Windows.Forms.Label labelThicknessOfTheCeiling;
        private System.Windows.Forms.NumericUpDown numericUpDownMaximumWaterSpeedInCollectorsPipelines;
        private System.Windows.Forms.NumericUpDown numericUpDownMaximumWaterSpeedInDistributionPipelines;
        private System.Windows.Forms.Label labelMaximumWaterSpeedInCollectorsPipelines;
        private System.Windows.Forms.Label labelMaximumWaterSpeedInDistributionPipelines;
        private System.Windows.Forms.GroupBox groupBoxSectionsParameters;
        private System.Windows.Forms.GroupBox groupBoxSections;
        private System.Windows.Forms.Button buttonAddSections;
        private System.Windows.Forms.ListBox listBoxSections;
        private System.Windows.Forms.Label labelSectionsNameValue;
        private System.Windows.Forms.Label labelSectionsName;
        private System.Windows.Forms.Label labelDistributionPipesLayer;
        private System.Windows.Forms.TextBox textBoxDescriptionLayer;
        private System.Windows.Forms.Label labelDescriptionLayer;
        private System.Windows.Forms.TextBox textBoxSprinklersLayer;
        private System.Windows.Forms.Label labelSprinklersLayer;
        private System.Windows.Forms.TextBox textBoxCollectorsLayer;
        private System.Windows.Forms.Label labelCollectorsLayer;
        private System.Windows.Forms.TextBox textBoxDistributionPipesLayer;
        private System.Windows.Forms.ComboBox comboBoxScale;
        private System.Windows.Forms.Label labelScale;
        private System.Windows.Forms.OpenFileDialog openFileDialogSelectFile;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.SaveFileDialog saveFileDialogExport;
        private System.Windows.Forms.ComboBox comboBoxUnits;
        private System.Windows.Forms.Label labelUnits;
        private System.Windows.Forms.ColorDialog colorDialogCL;
        private System.Windows.Forms.Button buttonDistributionPipesLayerColor;
        private System.Windows.Forms.Button buttonDescriptionLayerColor;
        private System.Windows.Forms.Button buttonSprinklersLayerColor;
        private System.Windows.Forms.Button buttonCollectorsLayerColor;
        private System.Windows.Forms.TextBox textBoxDesigner;
        private System.Windows.Forms.Label labelDesigner;
        private System.Windows.Forms.Label labelThicknessOfTheCeilingValue;
        private System.Windows.Forms.Button buttonCreateLayers;
        private System.Windows.Forms.PictureBox pictureBoxClose;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.PictureBox pictureBoxAreaBetweenSprinklers_;
        private System.Windows.Forms.CheckBox checkBoxOperatingRange;
        private System.Windows.Forms.CheckBox checkBoxMinimumDistanceFromWall;
        private System.Windows.Forms.CheckBox checkBoxAreaBetweenSprinklers;
        private System.Windows.Forms.CheckBox checkBoxMaksimumDistanceBetweenSprinkler;
        private System.Windows.Forms.CheckBox checkBoxMinimumDistanceBetweenSprinklers;
        private System.Windows.Forms.Panel panelVisualizationSprinklerData;
        private System.Windows.Forms.Label labelVisualizationSprinklerData;
        private System.Windows.Forms.Panel panelButtonsTab;
        private System.Windows.Forms.Label labelCalculateData;
        private System.Windows.Forms.Label labelBuildingStructure;
        private System.Windows.Forms.Label labelProjectInfo;
        private System.Windows.Forms.Label labelSections;
        private System.Windows.Forms.Label labelAppearanceOfElements;
        private System.Windows.Forms.Label labelBoxDistributionPipes;
        private System.Windows.Forms.Label labelBoxCollectors;
        private System.Windows.Forms.Panel panelBoxDistributionPipes;
        private System.Windows.Forms.Label labelBoxSprinklers;
        private System.Windows.Forms.Panel panelBoxCollectors;
        private System.Windows.Forms.Panel panelBoxSprinklers;
        private System.Windows.Forms.Label labelBoxDescription;
        private System.Windows.Forms.Panel panelBoxDescription;
        private System.Windows.Forms.Label labelBoxArmature;
        private System.Windows.Forms.Panel panelBoxArmature;
        private System.Windows.Forms.Button buttonArmatureLayerColor;
        private System.Windows.Forms.TextBox textBoxArmatureLayer;
        private System.Windows.Forms.Label labelArmatureLayer;
        private System.Windows.Forms.GroupBox groupBoxSelectionPipelines;
        private System.Windows.Forms.GroupBox groupBoxCalculateData;
        private System.Windows.Forms.CheckBox checkBoxTheSameForAllSections;
        private System.Windows.Forms.Label labelSection;
        private System.Windows.Forms.Label labelTypeOfPipeline;
        private System.Windows.Forms.Label labelNextTypeOfPipeline;
        private System.Windows.Forms.Label labelMaximumDiameterForSelectedType;
        private System.Windows.Forms.ComboBox comboBoxMaximumDiameterForSelectedType;
        private System.Windows.Forms.ComboBox comboBoxNextTypeOfPipeline;
        private System.Windows.Forms.ComboBox comboBoxTypeOfPipeline;
        private System.Windows.Forms.ComboBox comboBoxSection;
        private System.Windows.Forms.Label labelTypeOfPipelineColector;
        private System.Windows.Forms.ComboBox comboBoxTypeOfPipelineColectors;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxTypeOfPipelineColectorsJoin;
        private System.Windows.Forms.ComboBox comboBoxNextTypeOfPipelineJoin;
        private System.Windows.Forms.ComboBox comboBoxTypeOfPipelineJoin;
        private System.Windows.Forms.Label labelOperatingTime;
        private System.Windows.Forms.ComboBox comboBoxOperatingTime;
        private System.Windows.Forms.TextBox textBoxDWGNumber;
        private System.Windows.Forms.Label labelDWGNumber;
        private System.Windows.Forms.TextBox textBoxBuildingType;
        private System.Windows.Forms.Label labelBuildingType;
        private System.Windows.Forms.ComboBox comboBoxTypeOfInstallation;
        private System.Windows.Forms.Label labelTypeOfInstallation;
        private System.Windows.Forms.Button buttonPipeList;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TabPage tabPageStorage;
        private System.Windows.Forms.GroupBox groupBoxStorageParameters;
        private System.Windows.Forms.NumericUpDown numericUpDownStorageHeight;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox comboBoxSection2;
        private System.Windows.Forms.Label labelStorage;
        private System.Windows.Forms.Label labelStorageArea;
        private System.Windows.Forms.NumericUpDown numericUpDownStorageArea;
        private System.Windows.Forms.Label labelStorageHeight;

        private System.Windows.Forms.TextBox textBoxClassificationOfStoredMaterial;
        private System.Windows.Forms.Label labelClassificationOfStoredMaterial;
        private System.Windows.Forms.TextBox textBoxTypeOfStoredMaterial;
        private System.Windows.Forms.Label labelTypeOfStoredMaterial;
        private System.Windows.Forms.Label labelDistanceFromTheCeilingUpMaterial;
        private System.Windows.Forms.NumericUpDown numericUpDownDistanceFromTheCeilingUpMaterial;
        private System.Windows.Forms.Label labelWidthOfPassages;
        private System.Windows.Forms.NumericUpDown numericUpDownWidthOfPassages;
        private System.Windows.Forms.GroupBox groupBoxStorageMethod;
        private System.Windows.Forms.Label labelInFullShelves;
        private System.Windows.Forms.NumericUpDown numericUpDownInFullShelves;
        private System.Windows.Forms.Label labelInOpenShelves;
        private System.Windows.Forms.NumericUpDown numericUpDownInOpenShelves;
        private System.Windows.Forms.Label labelOnPallets;
        private System.Windows.Forms.NumericUpDown numericUpDownOnPallets;
        private System.Windows.Forms.Label labelInStack;
        private System.Windows.Forms.NumericUpDown numericUpDownInStack;
        private System.Windows.Forms.Label labelShelfWidth;
        private System.Windows.Forms.NumericUpDown numericUpDownShelfWidth;
        private System.Windows.Forms.GroupBox groupBoxStorageType;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.Label labelSpacingWidth;
        private System.Windows.Forms.NumericUpDown numericUpDownSpacingWidth;
        private System.Windows.Forms.Label labelWidthOfBreaks;
        private System.Windows.Forms.NumericUpDown numericUpDownWidthOfBreaks;
        private System.Windows.Forms.TextBox textBoxStorageComments;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label labelRowsOfBarriers;
        private System.Windows.Forms.NumericUpDown numericUpDownRowsOfBarriers;
        private System.Windows.Forms.Label labelNumberOfBarriers;
        private System.Windows.Forms.NumericUpDown numericUpDownNumberOfBarriers;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button buttonSprinklerDN;

        /// <summary>
        /// The order of calls matters. Controls must exist before TranslateMe sets their captions.
        /// projectData must be assigned before the Initialize* methods, since they read Norm,
        /// BuildingTypeVal and Scale from it. All lookup combo boxes are filled before LoadData
        /// runs, and the default section is added only after LoadData.
        /// </summary>
        public ProjectDataForm(ref ProjectData pd, bool newProject = false)
        {
            InitializeComponent();
            TranslateMe();
            this.newProject = newProject;
            // The parameter is passed by ref, but only the value it holds at this moment is
            // stored; if the caller later assigns a new object to its variable, the form does not
            // see it.
            projectData = pd;
            InitializeComboBoxStandard();
            InitializeComboBoxTypeOfBuilding();
            InitializecomboBoxTypeOfInstallation();
            InitializecomboBoxScale();
            InitializeComboBoxUnits();
            LoadData();

            // The default section is added only when both conditions hold. Opening an existing
            // project, or a new one that already has sections, leaves SectionList as it is.
            if (newProject && projectData.SectionItems.SectionList.Count == 0)
            {
                // The list box entry is added before the Section object, at the same position it
                // gets in SectionList, so both stay aligned by index.
                listBoxSections.BeginUpdate();
                listBoxSections.Items.Add(configData.GetSourceSectionName());
                listBoxSections.EndUpdate();
                listBoxSections.Refresh();
                // The default section's name and all five of its layer names come from configData,
                // looked up by that source-section name. The text boxes are then set so the layer
                // fields show this section's values.
                Section section = new Section(configData.GetSourceSectionName());
                section.DistributionPipesLayer = configData.GetDistributionPipesLayer(configData.GetSourceSectionName());
                section.CollectorsPipesLayer = configData.GetCollectorsPipesLayer(configData.GetSourceSectionName());
                section.SprinklersLayer = configData.GetSprinklersLayer(configData.GetSourceSectionName());
                section.DescriptionsLayer = configData.GetDescriptionLayer(configData.GetSourceSectionName());
                section.ArmaturesLayer = configData.GetArmatureLayer(configData.GetSourceSectionName());
                textBoxDistributionPipesLayer.Text = section.DistributionPipesLayer;
                textBoxCollectorsLayer.Text = section.CollectorsPipesLayer;
                textBoxSprinklersLayer.Text = section.SprinklersLayer;
                textBoxDescriptionLayer.Text = section.DescriptionsLayer;
                textBoxArmatureLayer.Text = section.ArmaturesLayer;
                projectData.SectionItems.SectionList.Add(section);
            }
        }

        /// <summary>
        /// Uses the Polish text as the lookup key for Trans.T and puts the result in each label,
        /// button or group box. It must run after InitializeComponent, because every control
        /// referenced here is created there. Combo-box item texts, such as building types or units,
        /// are not passed through Trans.T.
        /// </summary>
        private void TranslateMe()
        {
            labelName.Text = Trans.T("Nazwa projektu");
            labelLocation.Text = Trans.T("Adres inwestycji");
            labelComments.Text = Trans.T("Uwagi");
            labelBuildingType.Text = Trans.T("Rodzaj budynku");
            labelTypeOfBuilding.Text = Trans.T("Typ budynku");
            labelDesigner.Text = Trans.T("Projektant");
            labelInvestor.Text = Trans.T("Inwestor");
            labelDescription.Text = Trans.T("Opis");
            labelDWGNumber.Text = Trans.T("Numer rysunku");
            labelStandard.Text = Trans.T("Norma");
            buttonCreateLayers.Text = Trans.T("UTWÓRZ WARSTWY");
            buttonExport.Text = Trans.T("EKSPORT");
            buttonImport.Text = Trans.T("IMPORT");
            buttonSave.Text = Trans.T("ZAPISZ");
            buttonCancel.Text = Trans.T("ANULUJ");
            labelProjectInfo.Text = Trans.T("INFORMACJE O PROJEKCIE");
            labelBuildingStructure.Text = Trans.T("STRUKTURA BUDYNKU");
            labelSections.Text = Trans.T("SEKCJE");
            labelCalculateData.Text = Trans.T("RUROCIĄGI");
            labelAppearanceOfElements.Text = Trans.T("WYGLĄD ELEMENTÓW");
            labelStorage.Text = Trans.T("SKŁADOWANIE");
            groupBoxFloors.Text = Trans.T("Kondygnacje");
            buttonAddFloor.Text = Trans.T("DODAJ");
            // button2 is the remove button in the floors group; its caption is set here next to
            // the add button's caption.
            button2.Text = Trans.T("USUŃ");
            groupBoxFloorParameters.Text = Trans.T("Parametry kondygnacji");
            labelFloorName.Text = Trans.T("Nazwa:");
            labelOrdinateFloor.Text = Trans.T("Rzędna kondygnacji [m]:");
            labelHeightFloor.Text = Trans.T("Wyskokość kondygnacji [m]:");
            labelDefaultPipelineOrdinate.Text = Trans.T("Domyślna rzędna prowadzania rurociągów [m]:");
            labelDwgInfo.Text = Trans.T("Wskaż plik .DWG dla wybranego poziomu:");
            buttonSelectDwgFile.Text = Trans.T("WSKAŻ PLIK");
            labelThicknessOfTheCeiling.Text = Trans.T("Grubość stropu [m]:");
            groupBoxSections.Text = Trans.T("Sekcje");
            buttonAddSections.Text = Trans.T("DODAJ SEKCJĘ");
            groupBoxSectionsParameters.Text = Trans.T("Parametry sekcji");
            labelSectionsName.Text = Trans.T("Nazwa:");
            labelOperatingTime.Text = Trans.T("Czas działania instalacji [min]");
            labelTypeOfInstallation.Text = Trans.T("Rodzaj sekcji");
            labelBoxDistributionPipes.Text = Trans.T("PRZEWODY ROZDZIELCZE");
            labelDistributionPipesLayer.Text = Trans.T("Nazwa warstwy:");
            labelBoxCollectors.Text = Trans.T("KOLEKTORY");
            labelCollectorsLayer.Text = Trans.T("Nazwa warstwy:");
            labelBoxSprinklers.Text = Trans.T("TRYSKACZE");
            labelSprinklersLayer.Text = Trans.T("Nazwa warstwy:");
            labelBoxDescription.Text = Trans.T("OPISY");
            labelDescriptionLayer.Text = Trans.T("Nazwa warstwy:");
            labelBoxArmature.Text = Trans.T("ARMATURA");
            labelArmatureLayer.Text = Trans.T("Nazwa warstwy:");
            labelScale.Text = Trans.T("Skala:");
            labelUnits.Text = Trans.T("Jednostki:");
            labelVisualizationSprinklerData.Text = Trans.T("WIZUALIZACJA DANYCH TRYSKACZY");
            checkBoxMaksimumDistanceBetweenSprinkler.Text = Trans.T("Maksymalna odległość pomiędzy tryskaczami");
            checkBoxMinimumDistanceBetweenSprinklers.Text = Trans.T("Minimalna odległość pomiędzy tryskaczami");
            checkBoxAreaBetweenSprinklers.Text = Trans.T("Obszar pomiędzy Minimalną i Maksymalną odległoscią pomiędzy tryskaczami");
            checkBoxMinimumDistanceFromWall.Text = Trans.T("Minimalna odległość od ściany");
            checkBoxOperatingRange.Text = Trans.T("Zasięg działania (promień)");
            groupBoxCalculateData.Text = Trans.T("Dane do obliczeń");
            labelMaximumWaterSpeedInDistributionPipelines.Text = Trans.T("Maksymalna prędkość wody w rurociągach rozdzielczych [m/s]:");
            button1.Text = Trans.T("Długości zastępcze");
            labelMaximumWaterSpeedInCollectorsPipelines.Text = Trans.T("Maksymalna prędkość wody w kolektorach [m/s]:");
            buttonPipeList.Text = Trans.T("Dostępne rodzaje rur");
            groupBoxSelectionPipelines.Text = Trans.T("Wybór rurociągów");
            labelSection.Text = Trans.T("Sekcja:");
            checkBoxTheSameForAllSections.Text = Trans.T("Jednakowe dla wszystkich sekcji");
            label1.Text = Trans.T("Materiał:");
            label2.Text = Trans.T("Typ łączenia/rury:");
            labelTypeOfPipeline.Text = Trans.T("Rodzaj rurociągu rozdzielczego:");
            labelMaximumDiameterForSelectedType.Text = Trans.T("Maksymalna średnica dla wybranego rodzaju:");
            labelNextTypeOfPipeline.Text = Trans.T("Następny rodzaj rurociągu rozdzielczego:");
            labelTypeOfPipelineColector.Text = Trans.T("Rodzaj rurociągu kolektora:");
            label3.Text = Trans.T("Sekcja:");
            groupBoxStorageParameters.Text = Trans.T("Parametry składowania");
            labelTypeOfStoredMaterial.Text = Trans.T("Rodzaj składowanego materiału: ");
            labelClassificationOfStoredMaterial.Text = Trans.T("Klasyfikacja składowanego materiału: ");
            labelStorageHeight.Text = Trans.T("Wysokość składowania [m]: ");
            labelStorageArea.Text = Trans.T("Powierzchnia składowania [m2]: ");
            labelWidthOfPassages.Text = Trans.T("Szerokość przejść [m]: ");
            labelDistanceFromTheCeilingUpMaterial.Text = Trans.T("Odleg. od stropu do góry skł. mat [m]:");
            groupBoxStorageMethod.Text = Trans.T("Sposób składowania");
            labelInStack.Text = Trans.T("w stosach [%]");
            labelInOpenShelves.Text = Trans.T("w regałach otwartych:  [%]");
            labelOnPallets.Text = Trans.T("na paletach [%]");
            labelInFullShelves.Text = Trans.T("w regałach na pólkach pełnych [%]");
            labelShelfWidth.Text = Trans.T("szerokość półek [m]");
            groupBoxStorageType.Text = Trans.T("Sposób składowania");
            labelWidthOfBreaks.Text = Trans.T("Szer. wzdłużna przerw [mm]");
            labelSpacingWidth.Text = Trans.T("Szer. poprzeczna przerw  [mm]");
            labelNumberOfBarriers.Text = Trans.T("Ilość barier [szt.]");
            labelRowsOfBarriers.Text = Trans.T("Rzędne barier (od podłogi) [m]");
            label20.Text = Trans.T("Uwagi:");

        }


        /// <summary>
        /// Closes the dialog and does no saving. Any floors or sections added earlier have already
        /// gone into projectData, because the add handlers write to it at once.
        /// </summary>
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The item order must match the numeric values of the enum, because the selection is made
        /// by casting projectData.Norm to an index. It clears the list first, so the list always
        /// holds exactly these three entries after the call.
        /// </summary>
        private void InitializeComboBoxStandard()
        {
            comboBoxStandard.Items.Clear();
            comboBoxStandard.Items.Add(new ItemSprinklerStandard("PN-EN 12845", SprinklerStandard.PN_EN_12845));
            comboBoxStandard.Items.Add(new ItemSprinklerStandard("NFPA-13", SprinklerStandard.NFPA_13));
            comboBoxStandard.Items.Add(new ItemSprinklerStandard("VdS CEA 4001pl", SprinklerStandard.VdS));

            try
            {
                // For a Norm whose integer value is 1, the second item is selected. A value of 3
                // or more is past the last item, so the setter throws ArgumentOutOfRangeException
                // and the catch below selects index 0. A value of -1 does not throw: it just
                // leaves nothing selected.
                comboBoxStandard.SelectedIndex = (int)projectData.Norm;
            }
            catch (Exception e)
            {
                // The error is logged and the first standard is selected, so the form still opens
                // with a valid choice.
                logger.Error(e.Message);
                comboBoxStandard.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Same pattern as the standard combo box: the items are in enum order, the project's value
        /// is cast to an index, and an out-of-range value falls back to the first item. This method
        /// does not clear Items, so calling it again would append a second copy of both entries.
        /// </summary>
        private void InitializeComboBoxTypeOfBuilding()
        {
            comboBoxTypeOfBuilding.Items.Add(new ItemBuildingType("Nowoprojektowany", BuildingType.New));
            comboBoxTypeOfBuilding.Items.Add(new ItemBuildingType("Istniejący", BuildingType.Existing));

            try
            {
                // Relies on BuildingType's underlying integers matching the item positions, New
                // first and Existing second; no lookup by value is done.
                comboBoxTypeOfBuilding.SelectedIndex =
                    (int)projectData.BuildingTypeVal;
            }
            catch (Exception e)
            {
                logger.Error(e.Message);
                comboBoxTypeOfBuilding.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The order 1:100, 1:50, 1:200 is not sorted; it must match the underlying values of
        /// DWGScale, because projectData.Scale is cast straight to an index.
        /// </summary>
        private void InitializecomboBoxScale()
        {
            comboBoxScale.Items.Add(new ItemScale("1:100", DWGScale._100));
            comboBoxScale.Items.Add(new ItemScale("1:50", DWGScale._50));
            comboBoxScale.Items.Add(new ItemScale("1:200", DWGScale._200));

            try
            {
                // If Scale's integer value is outside 0 to 2, the setter throws and the catch
                // selects 1:100, the first item.
                comboBoxScale.SelectedIndex = (int)projectData.Scale;
            }
            catch (Exception e)
            {
                logger.Error(e.Message);
                comboBoxScale.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Unlike the other combo boxes, this one reads nothing from projectData here; the first
        /// item is always selected when it is filled.
        /// </summary>
        private void InitializecomboBoxTypeOfInstallation()
        {
            comboBoxTypeOfInstallation.Items.Add(new ItemTypeOfInstallation("Sucha", TypeOfInstallation.Dry));
            comboBoxTypeOfInstallation.Items.Add(new ItemTypeOfInstallation("Mokra", TypeOfInstallation.Wet));
            comboBoxTypeOfInstallation.SelectedIndex = 0;
        }

        /// <summary>
        /// Always starts on the first unit, centimetres, whatever the project holds. Any later
        /// change of selection depends on code that runs after this.
        /// </summary>
        private void InitializeComboBoxUnits()
        {
            comboBoxUnits.Items.Add(new ItemUnits("Centymetry", Units.cm));
            comboBoxUnits.Items.Add(new ItemUnits("Milimetry", Units.mm));
            comboBoxUnits.Items.Add(new ItemUnits("Metry", Units.m));
            comboBoxUnits.SelectedIndex = 0;
        }


        /// <summary>
        /// Asks for a floor name and adds it to both the list box and FloorList. An empty name is
        /// rejected with a message, but a name that already exists is accepted, which gives two
        /// entries with the same text.
        /// </summary>
        private void buttonAddFloor_Click(object sender, System.EventArgs e)
        {
            FormAdd formAdd = new FormAdd("Nazwa kondygnacji", 0);
            if (formAdd.ShowDialog() == DialogResult.OK)
            {
                // Only a zero-length name is refused; a name of spaces alone passes this check.
                if (formAdd.InputValue_1.Length == 0)
                {
                    MessageBox.Show("Nazwa nie może być pusta.", "LIFEcad",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The list box item and the Floor are always added together, at the end of their
                // lists, which keeps listBoxFloors index i pointing to FloorList[i]. The DWG
                // picker depends on this when it indexes FloorList with SelectedIndex.
                listBoxFloors.BeginUpdate();
                listBoxFloors.Items.Add(formAdd.InputValue_1);
                listBoxFloors.EndUpdate();

                Floor floor = new Floor(formAdd.InputValue_1);
                projectData.FloorItems.FloorList.Add(floor);
                // The selection moves only after the Floor is in FloorList, so code that reacts to
                // the new selection can already index the new floor at that position.
                listBoxFloors.SelectedIndex = listBoxFloors.Items.Count - 1;
            }
        }

        /// <summary>
        /// Works like adding a floor, but also fills the new section's layer names from configData
        /// by section name and shows them in the text boxes. isChanged is set before the dialog
        /// opens, so it stays true even if the user cancels or enters an empty name.
        /// </summary>
        private void buttonAddSections_Click(object sender, System.EventArgs e)
        {
            isChanged = true;
            FormAdd formAdd = new FormAdd("Nazwa sekcji", 0);
            if (formAdd.ShowDialog() == DialogResult.OK)
            {
                if (formAdd.InputValue_1.Length == 0)
                {
                    MessageBox.Show("Nazwa nie może być pusta.", "LIFEcad",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Refresh repaints the list box at once, so the new name appears before the layer
                // fields below are updated.
                listBoxSections.BeginUpdate();
                listBoxSections.Items.Add(formAdd.InputValue_1);
                listBoxSections.EndUpdate();
                listBoxSections.Refresh();
                // Each layer name is looked up in configData by the name just typed, so a
                // different section name can give a different set of layers.
                Section section = new Section(formAdd.InputValue_1);
                section.DistributionPipesLayer = configData.GetDistributionPipesLayer(formAdd.InputValue_1);
                section.CollectorsPipesLayer = configData.GetCollectorsPipesLayer(formAdd.InputValue_1);
                section.SprinklersLayer = configData.GetSprinklersLayer(formAdd.InputValue_1);
                section.DescriptionsLayer = configData.GetDescriptionLayer(formAdd.InputValue_1);
                section.ArmaturesLayer = configData.GetArmatureLayer(formAdd.InputValue_1);
                // The text boxes are updated directly here, before the selection changes, so they
                // show the new section's layers even if nothing else refreshes them.
                textBoxDistributionPipesLayer.Text = section.DistributionPipesLayer;
                textBoxCollectorsLayer.Text = section.CollectorsPipesLayer;
                textBoxSprinklersLayer.Text = section.SprinklersLayer;
                textBoxDescriptionLayer.Text = section.DescriptionsLayer;
                textBoxArmatureLayer.Text = section.ArmaturesLayer;
                // Added at the end, at the same index as its list box entry; the selection then
                // moves to that last entry.
                projectData.SectionItems.SectionList.Add(section);
                listBoxSections.SelectedIndex = listBoxSections.Items.Count - 1;
            }
        }

        /// <summary>
        /// Stores the chosen drawing file path on the selected floor. With no floor selected, the
        /// method returns before any dialog is shown.
        /// </summary>
        private void buttonSelectDwgFile_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (listBoxFloors.SelectedItems.Count == 0)
                {
                    return;
                }
                // The filter is set on every call. The description is shown in the dialog's type
                // list, and only files ending in .dwg are listed.
                openFileDialogSelectFile.Filter = "DWG File | *.dwg";
                if (openFileDialogSelectFile.ShowDialog() == DialogResult.OK)
                {
                    // The path is used only if the file exists when the dialog closes; otherwise
                    // the text box and the floor keep their old values.
                    if (File.Exists(openFileDialogSelectFile.FileName))
                    {
                        textBoxDwgFile.Text = openFileDialogSelectFile.FileName;
                        if (listBoxFloors.SelectedItems.Count != 0)
                        {
                            // listBoxFloors.SelectedIndex is used as an index into FloorList,
                            // which is correct only while both lists have been kept in step. If
                            // they differ, the indexer throws and the catch below shows the
                            // warning.
                            projectData.FloorItems.FloorList[listBoxFloors.SelectedIndex].DwgFile = textBoxDwgFile.Text;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the method, such as an index outside FloorList, shows the same
                // message box and writes the exception message to the log; the floor keeps its
                // previous file.
                MessageBox.Show("Wprowadzono nieprawidłowe dane, sprawdź konfigurację projektu"
                    , "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Fills the three material combo boxes from dv, keeping only rows whose Standard matches
        /// the standard currently shown. It also fills the next-type connection combo box from rows
        /// whose material equals the text shown in the next-type material combo box, and adds every
        /// section name to both section combo boxes.
        /// </summary>
        private void LoadComboBox(DataView dv)
        {
            // Four of the pipe combo boxes are emptied before they are filled.
            // comboBoxTypeOfPipelineColectorsJoin, comboBoxTypeOfPipelineJoin and both section
            // combo boxes are not emptied, so running this again adds the section names a second
            // time.
            comboBoxNextTypeOfPipeline.Items.Clear();
            comboBoxTypeOfPipeline.Items.Clear();
            comboBoxTypeOfPipelineColectors.Items.Clear();
            comboBoxNextTypeOfPipelineJoin.Items.Clear();

            foreach (DataRowView row in dv)
            {
                // Newlines are removed from both sides before comparing. For example, a Standard
                // cell "X\n" matches a combo box text of "X", but any other difference, such as
                // case or spaces, makes the row be skipped.
                if (row["Standard"].ToString().Replace("\n", "") == comboBoxStandard.Text.Replace("\n", ""))
                {
                    // The same material value goes into all three material combo boxes. Whether a
                    // value that is already present gets added again depends on
                    // Tools.AddComboBoxItem.
                    Tools.AddComboBoxItem(ref comboBoxNextTypeOfPipeline, row["TypeOfPipeMaterial"].ToString().Replace("\n", ""));
                    Tools.AddComboBoxItem(ref comboBoxTypeOfPipeline, row["TypeOfPipeMaterial"].ToString().Replace("\n", ""));
                    Tools.AddComboBoxItem(ref comboBoxTypeOfPipelineColectors, row["TypeOfPipeMaterial"].ToString().Replace("\n", ""));
                    // This is compared with the next-type combo box's Text as it is at this point
                    // in the loop, so which connection types are added depends on what that combo
                    // box shows while the rows are read.
                    if (row["TypeOfPipeMaterial"].ToString().Replace("\n", "") == comboBoxNextTypeOfPipeline.Text.Replace("\n", ""))
                    {
                        Tools.AddComboBoxItem(ref comboBoxNextTypeOfPipelineJoin, row["ConnectionType"].ToString().Replace("\n", ""));
                    }
                    // Setting Sorted to true sorts the items already present and keeps later
                    // additions in alphabetical order. Setting it on every matching row has the
                    // same effect as setting it once.
                    comboBoxNextTypeOfPipeline.Sorted = true;
                    comboBoxTypeOfPipeline.Sorted = true;
                    comboBoxTypeOfPipelineColectors.Sorted = true;
                }
            }

            // Section names are added in SectionList order, so index i in either section combo box
            // refers to SectionList[i], as long as both combo boxes started out empty.
            foreach (Section section in projectData.SectionItems.SectionList)
            {
                comboBoxSection.Items.Add(section.Name);
                comboBoxSection2.Items.Add(section.Name);
            }
            // The first section is selected only if there is at least one; with an empty
            // SectionList, both combo boxes are left with nothing selected.
            if (comboBoxSection.Items.Count > 0)
                comboBoxSection.SelectedIndex = 0;
            if (comboBoxSection2.Items.Count > 0)
                comboBoxSection2.SelectedIndex = 0;

        }
    }
}
