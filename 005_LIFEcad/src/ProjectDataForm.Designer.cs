using System;
using System.Drawing;
using System.Windows.Forms;

namespace LIFEcad
{
    partial class ProjectDataForm
    {
        private void InitializeComponent()
        {
            this.tabControlProjectData = new TabControl();
            this.tabPageProjectInfo = new TabPage();
            this.labelName = new Label();
            this.textBoxName = new TextBox();
            this.labelLocation = new Label();
            this.textBoxLocation = new TextBox();
            this.labelInvestor = new Label();
            this.textBoxInvestor = new TextBox();
            this.labelDesigner = new Label();
            this.textBoxDesigner = new TextBox();
            this.labelDescription = new Label();
            this.textBoxDescription = new TextBox();
            this.labelBuildingType = new Label();
            this.textBoxBuildingType = new TextBox();
            this.labelTypeOfBuilding = new Label();
            this.comboBoxTypeOfBuilding = new ComboBox();
            this.labelDWGNumber = new Label();
            this.textBoxDWGNumber = new TextBox();
            this.labelStandard = new Label();
            this.comboBoxStandard = new ComboBox();
            this.labelComments = new Label();
            this.textBoxComments = new TextBox();
            this.tabPageBuildingStructure = new TabPage();
            this.groupBoxFloors = new GroupBox();
            this.listBoxFloors = new ListBox();
            this.buttonAddFloor = new Button();
            this.button2 = new Button();
            this.groupBoxFloorParameters = new GroupBox();
            this.labelFloorName = new Label();
            this.labelFloorNameValue = new Label();
            this.labelOrdinateFloor = new Label();
            this.numericUpDownOrdinateFloor = new NumericUpDown();
            this.labelHeightFloor = new Label();
            this.numericUpDownHeightFloor = new NumericUpDown();
            this.labelDefaultPipelineOrdinate = new Label();
            this.numericUpDownDefaultPipelineOrdinate = new NumericUpDown();
            this.labelThicknessOfTheCeiling = new Label();
            this.labelThicknessOfTheCeilingValue = new Label();
            this.labelDwgInfo = new Label();
            this.textBoxDwgFile = new TextBox();
            this.buttonSelectDwgFile = new Button();
            this.tabPageCalculateData = new TabPage();
            this.groupBoxCalculateData = new GroupBox();
            this.labelMaximumWaterSpeedInDistributionPipelines = new Label();
            this.numericUpDownMaximumWaterSpeedInDistributionPipelines = new NumericUpDown();
            this.labelMaximumWaterSpeedInCollectorsPipelines = new Label();
            this.numericUpDownMaximumWaterSpeedInCollectorsPipelines = new NumericUpDown();
            this.button1 = new Button();
            this.buttonPipeList = new Button();
            this.buttonSprinklerDN = new Button();
            this.groupBoxSelectionPipelines = new GroupBox();
            this.labelSection = new Label();
            this.comboBoxSection = new ComboBox();
            this.checkBoxTheSameForAllSections = new CheckBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.labelTypeOfPipeline = new Label();
            this.comboBoxTypeOfPipeline = new ComboBox();
            this.comboBoxTypeOfPipelineJoin = new ComboBox();
            this.labelMaximumDiameterForSelectedType = new Label();
            this.comboBoxMaximumDiameterForSelectedType = new ComboBox();
            this.labelNextTypeOfPipeline = new Label();
            this.comboBoxNextTypeOfPipeline = new ComboBox();
            this.comboBoxNextTypeOfPipelineJoin = new ComboBox();
            this.labelTypeOfPipelineColector = new Label();
            this.comboBoxTypeOfPipelineColectors = new ComboBox();
            this.comboBoxTypeOfPipelineColectorsJoin = new ComboBox();
            this.tabPageSections = new TabPage();
            this.groupBoxSections = new GroupBox();
            this.listBoxSections = new ListBox();
            this.buttonAddSections = new Button();
            this.groupBoxSectionsParameters = new GroupBox();
            this.labelSectionsName = new Label();
            this.labelSectionsNameValue = new Label();
            this.labelTypeOfInstallation = new Label();
            this.comboBoxTypeOfInstallation = new ComboBox();
            this.labelOperatingTime = new Label();
            this.comboBoxOperatingTime = new ComboBox();
            this.panelBoxDistributionPipes = new Panel();
            this.labelBoxDistributionPipes = new Label();
            this.labelDistributionPipesLayer = new Label();
            this.textBoxDistributionPipesLayer = new TextBox();
            this.buttonDistributionPipesLayerColor = new Button();
            this.panelBoxCollectors = new Panel();
            this.labelBoxCollectors = new Label();
            this.labelCollectorsLayer = new Label();
            this.textBoxCollectorsLayer = new TextBox();
            this.buttonCollectorsLayerColor = new Button();
            this.panelBoxSprinklers = new Panel();
            this.labelBoxSprinklers = new Label();
            this.labelSprinklersLayer = new Label();
            this.textBoxSprinklersLayer = new TextBox();
            this.buttonSprinklersLayerColor = new Button();
            this.panelBoxDescription = new Panel();
            this.labelBoxDescription = new Label();
            this.labelDescriptionLayer = new Label();
            this.textBoxDescriptionLayer = new TextBox();
            this.buttonDescriptionLayerColor = new Button();
            this.panelBoxArmature = new Panel();
            this.labelBoxArmature = new Label();
            this.labelArmatureLayer = new Label();
            this.textBoxArmatureLayer = new TextBox();
            this.buttonArmatureLayerColor = new Button();
            this.tabPageAppearanceOfElements = new TabPage();
            this.labelScale = new Label();
            this.comboBoxScale = new ComboBox();
            this.labelUnits = new Label();
            this.comboBoxUnits = new ComboBox();
            this.panelVisualizationSprinklerData = new Panel();
            this.labelVisualizationSprinklerData = new Label();
            this.checkBoxMaksimumDistanceBetweenSprinkler = new CheckBox();
            this.checkBoxMinimumDistanceBetweenSprinklers = new CheckBox();
            this.checkBoxAreaBetweenSprinklers = new CheckBox();
            this.checkBoxMinimumDistanceFromWall = new CheckBox();
            this.checkBoxOperatingRange = new CheckBox();
            this.pictureBoxAreaBetweenSprinklers_ = new PictureBox();
            this.tabPageStorage = new TabPage();
            this.label3 = new Label();
            this.comboBoxSection2 = new ComboBox();
            this.groupBoxStorageParameters = new GroupBox();
            this.labelTypeOfStoredMaterial = new Label();
            this.textBoxTypeOfStoredMaterial = new TextBox();
            this.labelClassificationOfStoredMaterial = new Label();
            this.textBoxClassificationOfStoredMaterial = new TextBox();
            this.labelStorageHeight = new Label();
            this.numericUpDownStorageHeight = new NumericUpDown();
            this.labelStorageArea = new Label();
            this.numericUpDownStorageArea = new NumericUpDown();
            this.labelWidthOfPassages = new Label();
            this.numericUpDownWidthOfPassages = new NumericUpDown();
            this.labelDistanceFromTheCeilingUpMaterial = new Label();
            this.numericUpDownDistanceFromTheCeilingUpMaterial = new NumericUpDown();
            this.label5 = new Label();
            this.checkBox1 = new CheckBox();
            this.groupBoxStorageMethod = new GroupBox();
            this.labelInStack = new Label();
            this.numericUpDownInStack = new NumericUpDown();
            this.labelOnPallets = new Label();
            this.numericUpDownOnPallets = new NumericUpDown();
            this.labelInOpenShelves = new Label();
            this.numericUpDownInOpenShelves = new NumericUpDown();
            this.labelInFullShelves = new Label();
            this.numericUpDownInFullShelves = new NumericUpDown();
            this.labelShelfWidth = new Label();
            this.numericUpDownShelfWidth = new NumericUpDown();
            this.labelWidthOfBreaks = new Label();
            this.numericUpDownWidthOfBreaks = new NumericUpDown();
            this.labelSpacingWidth = new Label();
            this.numericUpDownSpacingWidth = new NumericUpDown();
            this.labelNumberOfBarriers = new Label();
            this.numericUpDownNumberOfBarriers = new NumericUpDown();
            this.labelRowsOfBarriers = new Label();
            this.numericUpDownRowsOfBarriers = new NumericUpDown();
            this.groupBoxStorageType = new GroupBox();
            this.checkedListBox1 = new CheckedListBox();
            this.label20 = new Label();
            this.textBoxStorageComments = new TextBox();
            this.panelButtonsTab = new Panel();
            this.labelProjectInfo = new Label();
            this.labelBuildingStructure = new Label();
            this.labelCalculateData = new Label();
            this.labelSections = new Label();
            this.labelAppearanceOfElements = new Label();
            this.labelStorage = new Label();
            this.panelButtons = new Panel();
            this.buttonCreateLayers = new Button();
            this.buttonExport = new Button();
            this.buttonImport = new Button();
            this.buttonSave = new Button();
            this.buttonCancel = new Button();
            this.panelTop = new Panel();
            this.pictureBoxLogo = new PictureBox();
            this.pictureBoxClose = new PictureBox();
            this.openFileDialogSelectFile = new OpenFileDialog();
            this.saveFileDialogExport = new SaveFileDialog();
            this.colorDialogCL = new ColorDialog();
            this.tabControlProjectData.SuspendLayout();
            this.tabPageProjectInfo.SuspendLayout();
            this.tabPageBuildingStructure.SuspendLayout();
            this.groupBoxFloors.SuspendLayout();
            this.groupBoxFloorParameters.SuspendLayout();
            this.tabPageCalculateData.SuspendLayout();
            this.groupBoxCalculateData.SuspendLayout();
            this.groupBoxSelectionPipelines.SuspendLayout();
            this.tabPageSections.SuspendLayout();
            this.groupBoxSections.SuspendLayout();
            this.groupBoxSectionsParameters.SuspendLayout();
            this.panelBoxDistributionPipes.SuspendLayout();
            this.panelBoxCollectors.SuspendLayout();
            this.panelBoxSprinklers.SuspendLayout();
            this.panelBoxDescription.SuspendLayout();
            this.panelBoxArmature.SuspendLayout();
            this.tabPageAppearanceOfElements.SuspendLayout();
            this.panelVisualizationSprinklerData.SuspendLayout();
            this.tabPageStorage.SuspendLayout();
            this.groupBoxStorageParameters.SuspendLayout();
            this.groupBoxStorageMethod.SuspendLayout();
            this.groupBoxStorageType.SuspendLayout();
            this.panelButtonsTab.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            this.tabControlProjectData.Location = new Point(200, 40);
            this.tabControlProjectData.Size = new Size(760, 550);
            this.tabControlProjectData.Dock = DockStyle.Fill;
            this.tabControlProjectData.Controls.AddRange(new Control[] {
                this.tabPageProjectInfo,
                this.tabPageBuildingStructure,
                this.tabPageCalculateData,
                this.tabPageSections,
                this.tabPageAppearanceOfElements,
                this.tabPageStorage});
            this.tabPageProjectInfo.Location = new Point(4, 22);
            this.tabPageProjectInfo.Size = new Size(752, 524);
            this.tabPageProjectInfo.Text = "Informacje o projekcie";
            this.tabPageProjectInfo.Controls.AddRange(new Control[] {
                this.labelName,
                this.textBoxName,
                this.labelLocation,
                this.textBoxLocation,
                this.labelInvestor,
                this.textBoxInvestor,
                this.labelDesigner,
                this.textBoxDesigner,
                this.labelDescription,
                this.textBoxDescription,
                this.labelBuildingType,
                this.textBoxBuildingType,
                this.labelTypeOfBuilding,
                this.comboBoxTypeOfBuilding,
                this.labelDWGNumber,
                this.textBoxDWGNumber,
                this.labelStandard,
                this.comboBoxStandard,
                this.labelComments,
                this.textBoxComments});
            this.labelName.Location = new Point(10, 12);
            this.labelName.Size = new Size(180, 20);
            this.textBoxName.Location = new Point(200, 10);
            this.textBoxName.Size = new Size(520, 20);
            this.labelLocation.Location = new Point(10, 42);
            this.labelLocation.Size = new Size(180, 20);
            this.textBoxLocation.Location = new Point(200, 40);
            this.textBoxLocation.Size = new Size(520, 20);
            this.labelInvestor.Location = new Point(10, 72);
            this.labelInvestor.Size = new Size(180, 20);
            this.textBoxInvestor.Location = new Point(200, 70);
            this.textBoxInvestor.Size = new Size(520, 20);
            this.labelDesigner.Location = new Point(10, 102);
            this.labelDesigner.Size = new Size(180, 20);
            this.textBoxDesigner.Location = new Point(200, 100);
            this.textBoxDesigner.Size = new Size(520, 20);
            this.labelDescription.Location = new Point(10, 132);
            this.labelDescription.Size = new Size(180, 20);
            this.textBoxDescription.Location = new Point(200, 130);
            this.textBoxDescription.Size = new Size(520, 20);
            this.labelBuildingType.Location = new Point(10, 162);
            this.labelBuildingType.Size = new Size(180, 20);
            this.textBoxBuildingType.Location = new Point(200, 160);
            this.textBoxBuildingType.Size = new Size(520, 20);
            this.labelTypeOfBuilding.Location = new Point(10, 192);
            this.labelTypeOfBuilding.Size = new Size(180, 20);
            this.comboBoxTypeOfBuilding.Location = new Point(200, 190);
            this.comboBoxTypeOfBuilding.Size = new Size(520, 20);
            this.comboBoxTypeOfBuilding.DropDownStyle = ComboBoxStyle.DropDownList;
            this.labelDWGNumber.Location = new Point(10, 222);
            this.labelDWGNumber.Size = new Size(180, 20);
            this.textBoxDWGNumber.Location = new Point(200, 220);
            this.textBoxDWGNumber.Size = new Size(520, 20);
            this.labelStandard.Location = new Point(10, 252);
            this.labelStandard.Size = new Size(180, 20);
            this.comboBoxStandard.Location = new Point(200, 250);
            this.comboBoxStandard.Size = new Size(520, 20);
            this.comboBoxStandard.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxStandard.SelectedIndexChanged += new EventHandler(this.comboBoxStandard_SelectedIndexChanged);
            this.labelComments.Location = new Point(10, 282);
            this.labelComments.Size = new Size(180, 20);
            this.textBoxComments.Location = new Point(200, 280);
            this.textBoxComments.Size = new Size(520, 100);
            this.textBoxComments.Multiline = true;
            this.tabPageBuildingStructure.Location = new Point(4, 22);
            this.tabPageBuildingStructure.Size = new Size(752, 524);
            this.tabPageBuildingStructure.Text = "Struktura budynku";
            this.tabPageBuildingStructure.Controls.AddRange(new Control[] {
                this.groupBoxFloors,
                this.groupBoxFloorParameters});
            this.groupBoxFloors.Location = new Point(10, 10);
            this.groupBoxFloors.Size = new Size(250, 500);
            this.groupBoxFloors.Controls.AddRange(new Control[] {
                this.listBoxFloors,
                this.buttonAddFloor,
                this.button2});
            this.listBoxFloors.Location = new Point(10, 20);
            this.listBoxFloors.Size = new Size(230, 400);
            this.listBoxFloors.SelectedIndexChanged += new EventHandler(this.listBoxFloors_SelectedIndexChanged);
            this.buttonAddFloor.Location = new Point(10, 430);
            this.buttonAddFloor.Size = new Size(110, 30);
            this.buttonAddFloor.Click += new EventHandler(this.buttonAddFloor_Click);
            this.button2.Location = new Point(130, 430);
            this.button2.Size = new Size(110, 30);
            this.groupBoxFloorParameters.Location = new Point(270, 10);
            this.groupBoxFloorParameters.Size = new Size(470, 250);
            this.groupBoxFloorParameters.Controls.AddRange(new Control[] {
                this.labelFloorName,
                this.labelFloorNameValue,
                this.labelOrdinateFloor,
                this.numericUpDownOrdinateFloor,
                this.labelHeightFloor,
                this.numericUpDownHeightFloor,
                this.labelDefaultPipelineOrdinate,
                this.numericUpDownDefaultPipelineOrdinate,
                this.labelThicknessOfTheCeiling,
                this.labelThicknessOfTheCeilingValue,
                this.labelDwgInfo,
                this.textBoxDwgFile,
                this.buttonSelectDwgFile});
            this.labelFloorName.Location = new Point(10, 27);
            this.labelFloorName.Size = new Size(280, 20);
            this.labelFloorNameValue.Location = new Point(300, 25);
            this.labelFloorNameValue.Size = new Size(160, 20);
            this.labelOrdinateFloor.Location = new Point(10, 57);
            this.labelOrdinateFloor.Size = new Size(280, 20);
            this.numericUpDownOrdinateFloor.Location = new Point(300, 55);
            this.numericUpDownOrdinateFloor.Size = new Size(110, 20);
            this.numericUpDownOrdinateFloor.Minimum = -1000;
            this.numericUpDownOrdinateFloor.Maximum = 1000;
            this.numericUpDownOrdinateFloor.DecimalPlaces = 2;
            this.numericUpDownOrdinateFloor.ValueChanged += new EventHandler(this.numericUpDownOrdinateFloor_ValueChanged);
            this.labelHeightFloor.Location = new Point(10, 87);
            this.labelHeightFloor.Size = new Size(280, 20);
            this.numericUpDownHeightFloor.Location = new Point(300, 85);
            this.numericUpDownHeightFloor.Size = new Size(110, 20);
            this.numericUpDownHeightFloor.Maximum = 1000;
            this.numericUpDownHeightFloor.DecimalPlaces = 2;
            this.numericUpDownHeightFloor.ValueChanged += new EventHandler(this.numericUpDownHeightFloor_ValueChanged);
            this.labelDefaultPipelineOrdinate.Location = new Point(10, 117);
            this.labelDefaultPipelineOrdinate.Size = new Size(280, 20);
            this.numericUpDownDefaultPipelineOrdinate.Location = new Point(300, 115);
            this.numericUpDownDefaultPipelineOrdinate.Size = new Size(110, 20);
            this.numericUpDownDefaultPipelineOrdinate.Minimum = -1000;
            this.numericUpDownDefaultPipelineOrdinate.Maximum = 1000;
            this.numericUpDownDefaultPipelineOrdinate.DecimalPlaces = 2;
            this.numericUpDownDefaultPipelineOrdinate.ValueChanged += new EventHandler(this.numericUpDownDefaultPipelineOrdinate_ValueChanged);
            this.labelThicknessOfTheCeiling.Location = new Point(10, 147);
            this.labelThicknessOfTheCeiling.Size = new Size(280, 20);
            this.labelThicknessOfTheCeilingValue.Location = new Point(300, 145);
            this.labelThicknessOfTheCeilingValue.Size = new Size(110, 20);
            this.labelDwgInfo.Location = new Point(10, 180);
            this.labelDwgInfo.Size = new Size(450, 20);
            this.textBoxDwgFile.Location = new Point(10, 205);
            this.textBoxDwgFile.Size = new Size(340, 20);
            this.buttonSelectDwgFile.Location = new Point(360, 203);
            this.buttonSelectDwgFile.Size = new Size(100, 25);
            this.buttonSelectDwgFile.Click += new EventHandler(this.buttonSelectDwgFile_Click);
            this.tabPageCalculateData.Location = new Point(4, 22);
            this.tabPageCalculateData.Size = new Size(752, 524);
            this.tabPageCalculateData.Text = "Rurociągi";
            this.tabPageCalculateData.Controls.AddRange(new Control[] {
                this.groupBoxCalculateData,
                this.groupBoxSelectionPipelines});
            this.groupBoxCalculateData.Location = new Point(10, 10);
            this.groupBoxCalculateData.Size = new Size(730, 125);
            this.groupBoxCalculateData.Controls.AddRange(new Control[] {
                this.labelMaximumWaterSpeedInDistributionPipelines,
                this.numericUpDownMaximumWaterSpeedInDistributionPipelines,
                this.labelMaximumWaterSpeedInCollectorsPipelines,
                this.numericUpDownMaximumWaterSpeedInCollectorsPipelines,
                this.button1,
                this.buttonPipeList,
                this.buttonSprinklerDN});
            this.labelMaximumWaterSpeedInDistributionPipelines.Location = new Point(10, 27);
            this.labelMaximumWaterSpeedInDistributionPipelines.Size = new Size(400, 20);
            this.numericUpDownMaximumWaterSpeedInDistributionPipelines.Location = new Point(420, 25);
            this.numericUpDownMaximumWaterSpeedInDistributionPipelines.Size = new Size(80, 20);
            this.numericUpDownMaximumWaterSpeedInDistributionPipelines.DecimalPlaces = 2;
            this.numericUpDownMaximumWaterSpeedInDistributionPipelines.ValueChanged += new EventHandler(this.numericUpDownMaximumWaterSpeedInDistributionPipelines_ValueChanged);
            this.labelMaximumWaterSpeedInCollectorsPipelines.Location = new Point(10, 57);
            this.labelMaximumWaterSpeedInCollectorsPipelines.Size = new Size(400, 20);
            this.numericUpDownMaximumWaterSpeedInCollectorsPipelines.Location = new Point(420, 55);
            this.numericUpDownMaximumWaterSpeedInCollectorsPipelines.Size = new Size(80, 20);
            this.numericUpDownMaximumWaterSpeedInCollectorsPipelines.DecimalPlaces = 2;
            this.numericUpDownMaximumWaterSpeedInCollectorsPipelines.ValueChanged += new EventHandler(this.numericUpDownMaximumWaterSpeedInCollectorsPipelines_ValueChanged);
            this.button1.Location = new Point(10, 85);
            this.button1.Size = new Size(170, 28);
            this.buttonPipeList.Location = new Point(190, 85);
            this.buttonPipeList.Size = new Size(170, 28);
            this.buttonSprinklerDN.Location = new Point(370, 85);
            this.buttonSprinklerDN.Size = new Size(170, 28);
            this.buttonSprinklerDN.Text = "Średnice tryskaczy";
            this.buttonSprinklerDN.Click += new EventHandler(this.buttonSprinklerDN_Click);
            this.groupBoxSelectionPipelines.Location = new Point(10, 145);
            this.groupBoxSelectionPipelines.Size = new Size(730, 205);
            this.groupBoxSelectionPipelines.Controls.AddRange(new Control[] {
                this.labelSection,
                this.comboBoxSection,
                this.checkBoxTheSameForAllSections,
                this.label1,
                this.label2,
                this.labelTypeOfPipeline,
                this.comboBoxTypeOfPipeline,
                this.comboBoxTypeOfPipelineJoin,
                this.labelMaximumDiameterForSelectedType,
                this.comboBoxMaximumDiameterForSelectedType,
                this.labelNextTypeOfPipeline,
                this.comboBoxNextTypeOfPipeline,
                this.comboBoxNextTypeOfPipelineJoin,
                this.labelTypeOfPipelineColector,
                this.comboBoxTypeOfPipelineColectors,
                this.comboBoxTypeOfPipelineColectorsJoin});
            this.labelSection.Location = new Point(10, 27);
            this.labelSection.Size = new Size(150, 20);
            this.comboBoxSection.Location = new Point(170, 25);
            this.comboBoxSection.Size = new Size(200, 20);
            this.comboBoxSection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.checkBoxTheSameForAllSections.Location = new Point(390, 25);
            this.checkBoxTheSameForAllSections.Size = new Size(320, 20);
            this.label1.Location = new Point(300, 55);
            this.label1.Size = new Size(200, 20);
            this.label2.Location = new Point(510, 55);
            this.label2.Size = new Size(200, 20);
            this.labelTypeOfPipeline.Location = new Point(10, 82);
            this.labelTypeOfPipeline.Size = new Size(280, 20);
            this.comboBoxTypeOfPipeline.Location = new Point(300, 80);
            this.comboBoxTypeOfPipeline.Size = new Size(200, 20);
            this.comboBoxTypeOfPipeline.SelectedIndexChanged += new EventHandler(this.comboBoxDistributionPipesMaterial_SelectedIndexChanged);
            this.comboBoxTypeOfPipelineJoin.Location = new Point(510, 80);
            this.comboBoxTypeOfPipelineJoin.Size = new Size(200, 20);
            this.labelMaximumDiameterForSelectedType.Location = new Point(10, 112);
            this.labelMaximumDiameterForSelectedType.Size = new Size(280, 20);
            this.comboBoxMaximumDiameterForSelectedType.Location = new Point(300, 110);
            this.comboBoxMaximumDiameterForSelectedType.Size = new Size(200, 20);
            this.labelNextTypeOfPipeline.Location = new Point(10, 142);
            this.labelNextTypeOfPipeline.Size = new Size(280, 20);
            this.comboBoxNextTypeOfPipeline.Location = new Point(300, 140);
            this.comboBoxNextTypeOfPipeline.Size = new Size(200, 20);
            this.comboBoxNextTypeOfPipelineJoin.Location = new Point(510, 140);
            this.comboBoxNextTypeOfPipelineJoin.Size = new Size(200, 20);
            this.labelTypeOfPipelineColector.Location = new Point(10, 172);
            this.labelTypeOfPipelineColector.Size = new Size(280, 20);
            this.comboBoxTypeOfPipelineColectors.Location = new Point(300, 170);
            this.comboBoxTypeOfPipelineColectors.Size = new Size(200, 20);
            this.comboBoxTypeOfPipelineColectors.SelectedIndexChanged += new EventHandler(this.comboBoxCollectorsMaterial_SelectedIndexChanged);
            this.comboBoxTypeOfPipelineColectorsJoin.Location = new Point(510, 170);
            this.comboBoxTypeOfPipelineColectorsJoin.Size = new Size(200, 20);
            this.tabPageSections.Location = new Point(4, 22);
            this.tabPageSections.Size = new Size(752, 524);
            this.tabPageSections.Text = "Sekcje";
            this.tabPageSections.Controls.AddRange(new Control[] {
                this.groupBoxSections,
                this.groupBoxSectionsParameters});
            this.groupBoxSections.Location = new Point(10, 10);
            this.groupBoxSections.Size = new Size(220, 500);
            this.groupBoxSections.Controls.AddRange(new Control[] {
                this.listBoxSections,
                this.buttonAddSections});
            this.listBoxSections.Location = new Point(10, 20);
            this.listBoxSections.Size = new Size(200, 400);
            this.listBoxSections.SelectedIndexChanged += new EventHandler(this.listBoxSections_SelectedIndexChanged);
            this.buttonAddSections.Location = new Point(10, 430);
            this.buttonAddSections.Size = new Size(200, 30);
            this.buttonAddSections.Click += new EventHandler(this.buttonAddSections_Click);
            this.groupBoxSectionsParameters.Location = new Point(240, 10);
            this.groupBoxSectionsParameters.Size = new Size(500, 500);
            this.groupBoxSectionsParameters.Controls.AddRange(new Control[] {
                this.labelSectionsName,
                this.labelSectionsNameValue,
                this.labelTypeOfInstallation,
                this.comboBoxTypeOfInstallation,
                this.labelOperatingTime,
                this.comboBoxOperatingTime,
                this.panelBoxDistributionPipes,
                this.panelBoxCollectors,
                this.panelBoxSprinklers,
                this.panelBoxDescription,
                this.panelBoxArmature});
            this.labelSectionsName.Location = new Point(10, 27);
            this.labelSectionsName.Size = new Size(200, 20);
            this.labelSectionsNameValue.Location = new Point(220, 25);
            this.labelSectionsNameValue.Size = new Size(260, 20);
            this.labelTypeOfInstallation.Location = new Point(10, 57);
            this.labelTypeOfInstallation.Size = new Size(200, 20);
            this.comboBoxTypeOfInstallation.Location = new Point(220, 55);
            this.comboBoxTypeOfInstallation.Size = new Size(150, 20);
            this.comboBoxTypeOfInstallation.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxTypeOfInstallation.SelectedIndexChanged += new EventHandler(this.comboBoxTypeOfInstallation_SelectedIndexChanged);
            this.labelOperatingTime.Location = new Point(10, 87);
            this.labelOperatingTime.Size = new Size(200, 20);
            this.comboBoxOperatingTime.Location = new Point(220, 85);
            this.comboBoxOperatingTime.Size = new Size(150, 20);
            this.panelBoxDistributionPipes.Location = new Point(10, 120);
            this.panelBoxDistributionPipes.Size = new Size(480, 70);
            this.panelBoxDistributionPipes.Controls.AddRange(new Control[] {
                this.labelBoxDistributionPipes,
                this.labelDistributionPipesLayer,
                this.textBoxDistributionPipesLayer,
                this.buttonDistributionPipesLayerColor});
            this.labelBoxDistributionPipes.Location = new Point(0, 0);
            this.labelBoxDistributionPipes.Size = new Size(300, 20);
            this.labelDistributionPipesLayer.Location = new Point(0, 30);
            this.labelDistributionPipesLayer.Size = new Size(100, 20);
            this.textBoxDistributionPipesLayer.Location = new Point(110, 28);
            this.textBoxDistributionPipesLayer.Size = new Size(250, 20);
            this.buttonDistributionPipesLayerColor.Location = new Point(370, 26);
            this.buttonDistributionPipesLayerColor.Size = new Size(40, 24);
            this.buttonDistributionPipesLayerColor.Click += new EventHandler(this.buttonDistributionPipesLayerColor_Click);
            this.panelBoxCollectors.Location = new Point(10, 195);
            this.panelBoxCollectors.Size = new Size(480, 70);
            this.panelBoxCollectors.Controls.AddRange(new Control[] {
                this.labelBoxCollectors,
                this.labelCollectorsLayer,
                this.textBoxCollectorsLayer,
                this.buttonCollectorsLayerColor});
            this.labelBoxCollectors.Location = new Point(0, 0);
            this.labelBoxCollectors.Size = new Size(300, 20);
            this.labelCollectorsLayer.Location = new Point(0, 30);
            this.labelCollectorsLayer.Size = new Size(100, 20);
            this.textBoxCollectorsLayer.Location = new Point(110, 28);
            this.textBoxCollectorsLayer.Size = new Size(250, 20);
            this.buttonCollectorsLayerColor.Location = new Point(370, 26);
            this.buttonCollectorsLayerColor.Size = new Size(40, 24);
            this.buttonCollectorsLayerColor.Click += new EventHandler(this.buttonCollectorsLayer_Click);
            this.panelBoxSprinklers.Location = new Point(10, 270);
            this.panelBoxSprinklers.Size = new Size(480, 70);
            this.panelBoxSprinklers.Controls.AddRange(new Control[] {
                this.labelBoxSprinklers,
                this.labelSprinklersLayer,
                this.textBoxSprinklersLayer,
                this.buttonSprinklersLayerColor});
            this.labelBoxSprinklers.Location = new Point(0, 0);
            this.labelBoxSprinklers.Size = new Size(300, 20);
            this.labelSprinklersLayer.Location = new Point(0, 30);
            this.labelSprinklersLayer.Size = new Size(100, 20);
            this.textBoxSprinklersLayer.Location = new Point(110, 28);
            this.textBoxSprinklersLayer.Size = new Size(250, 20);
            this.buttonSprinklersLayerColor.Location = new Point(370, 26);
            this.buttonSprinklersLayerColor.Size = new Size(40, 24);
            this.buttonSprinklersLayerColor.Click += new EventHandler(this.buttonSprinklersLayerColor_Click);
            this.panelBoxDescription.Location = new Point(10, 345);
            this.panelBoxDescription.Size = new Size(480, 70);
            this.panelBoxDescription.Controls.AddRange(new Control[] {
                this.labelBoxDescription,
                this.labelDescriptionLayer,
                this.textBoxDescriptionLayer,
                this.buttonDescriptionLayerColor});
            this.labelBoxDescription.Location = new Point(0, 0);
            this.labelBoxDescription.Size = new Size(300, 20);
            this.labelDescriptionLayer.Location = new Point(0, 30);
            this.labelDescriptionLayer.Size = new Size(100, 20);
            this.textBoxDescriptionLayer.Location = new Point(110, 28);
            this.textBoxDescriptionLayer.Size = new Size(250, 20);
            this.buttonDescriptionLayerColor.Location = new Point(370, 26);
            this.buttonDescriptionLayerColor.Size = new Size(40, 24);
            this.buttonDescriptionLayerColor.Click += new EventHandler(this.buttonDescriptionLayerColor_Click);
            this.panelBoxArmature.Location = new Point(10, 420);
            this.panelBoxArmature.Size = new Size(480, 70);
            this.panelBoxArmature.Controls.AddRange(new Control[] {
                this.labelBoxArmature,
                this.labelArmatureLayer,
                this.textBoxArmatureLayer,
                this.buttonArmatureLayerColor});
            this.labelBoxArmature.Location = new Point(0, 0);
            this.labelBoxArmature.Size = new Size(300, 20);
            this.labelArmatureLayer.Location = new Point(0, 30);
            this.labelArmatureLayer.Size = new Size(100, 20);
            this.textBoxArmatureLayer.Location = new Point(110, 28);
            this.textBoxArmatureLayer.Size = new Size(250, 20);
            this.buttonArmatureLayerColor.Location = new Point(370, 26);
            this.buttonArmatureLayerColor.Size = new Size(40, 24);
            this.tabPageAppearanceOfElements.Location = new Point(4, 22);
            this.tabPageAppearanceOfElements.Size = new Size(752, 524);
            this.tabPageAppearanceOfElements.Text = "Wygląd elementów";
            this.tabPageAppearanceOfElements.Controls.AddRange(new Control[] {
                this.labelScale,
                this.comboBoxScale,
                this.labelUnits,
                this.comboBoxUnits,
                this.panelVisualizationSprinklerData});
            this.labelScale.Location = new Point(10, 12);
            this.labelScale.Size = new Size(150, 20);
            this.comboBoxScale.Location = new Point(170, 10);
            this.comboBoxScale.Size = new Size(150, 20);
            this.comboBoxScale.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxScale.SelectedIndexChanged += new EventHandler(this.comboBoxScale_SelectedIndexChanged);
            this.labelUnits.Location = new Point(10, 42);
            this.labelUnits.Size = new Size(150, 20);
            this.comboBoxUnits.Location = new Point(170, 40);
            this.comboBoxUnits.Size = new Size(150, 20);
            this.comboBoxUnits.DropDownStyle = ComboBoxStyle.DropDownList;
            this.panelVisualizationSprinklerData.Location = new Point(10, 75);
            this.panelVisualizationSprinklerData.Size = new Size(730, 440);
            this.panelVisualizationSprinklerData.Controls.AddRange(new Control[] {
                this.labelVisualizationSprinklerData,
                this.checkBoxMaksimumDistanceBetweenSprinkler,
                this.checkBoxMinimumDistanceBetweenSprinklers,
                this.checkBoxAreaBetweenSprinklers,
                this.checkBoxMinimumDistanceFromWall,
                this.checkBoxOperatingRange,
                this.pictureBoxAreaBetweenSprinklers_});
            this.labelVisualizationSprinklerData.Location = new Point(0, 0);
            this.labelVisualizationSprinklerData.Size = new Size(400, 20);
            this.checkBoxMaksimumDistanceBetweenSprinkler.Location = new Point(0, 30);
            this.checkBoxMaksimumDistanceBetweenSprinkler.Size = new Size(700, 20);
            this.checkBoxMinimumDistanceBetweenSprinklers.Location = new Point(0, 55);
            this.checkBoxMinimumDistanceBetweenSprinklers.Size = new Size(700, 20);
            this.checkBoxAreaBetweenSprinklers.Location = new Point(0, 80);
            this.checkBoxAreaBetweenSprinklers.Size = new Size(700, 20);
            this.checkBoxMinimumDistanceFromWall.Location = new Point(0, 105);
            this.checkBoxMinimumDistanceFromWall.Size = new Size(700, 20);
            this.checkBoxOperatingRange.Location = new Point(0, 130);
            this.checkBoxOperatingRange.Size = new Size(700, 20);
            this.pictureBoxAreaBetweenSprinklers_.Location = new Point(0, 160);
            this.pictureBoxAreaBetweenSprinklers_.Size = new Size(270, 270);
            this.pictureBoxAreaBetweenSprinklers_.Click += new EventHandler(this.pictureBoxAreaBetweenSprinklers__Click);
            this.tabPageStorage.Location = new Point(4, 22);
            this.tabPageStorage.Size = new Size(752, 524);
            this.tabPageStorage.Text = "Składowanie";
            this.tabPageStorage.Controls.AddRange(new Control[] {
                this.label3,
                this.comboBoxSection2,
                this.groupBoxStorageParameters,
                this.groupBoxStorageMethod,
                this.groupBoxStorageType,
                this.label20,
                this.textBoxStorageComments});
            this.label3.Location = new Point(10, 12);
            this.label3.Size = new Size(60, 20);
            this.comboBoxSection2.Location = new Point(80, 10);
            this.comboBoxSection2.Size = new Size(200, 20);
            this.comboBoxSection2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSection2.SelectedIndexChanged += new EventHandler(this.comboBoxSection2_SelectedIndexChanged);
            this.groupBoxStorageParameters.Location = new Point(10, 40);
            this.groupBoxStorageParameters.Size = new Size(360, 235);
            this.groupBoxStorageParameters.Controls.AddRange(new Control[] {
                this.labelTypeOfStoredMaterial,
                this.textBoxTypeOfStoredMaterial,
                this.labelClassificationOfStoredMaterial,
                this.textBoxClassificationOfStoredMaterial,
                this.labelStorageHeight,
                this.numericUpDownStorageHeight,
                this.labelStorageArea,
                this.numericUpDownStorageArea,
                this.labelWidthOfPassages,
                this.numericUpDownWidthOfPassages,
                this.labelDistanceFromTheCeilingUpMaterial,
                this.numericUpDownDistanceFromTheCeilingUpMaterial,
                this.label5,
                this.checkBox1});
            this.labelTypeOfStoredMaterial.Location = new Point(10, 27);
            this.labelTypeOfStoredMaterial.Size = new Size(220, 20);
            this.textBoxTypeOfStoredMaterial.Location = new Point(240, 25);
            this.textBoxTypeOfStoredMaterial.Size = new Size(110, 20);
            this.labelClassificationOfStoredMaterial.Location = new Point(10, 57);
            this.labelClassificationOfStoredMaterial.Size = new Size(220, 20);
            this.textBoxClassificationOfStoredMaterial.Location = new Point(240, 55);
            this.textBoxClassificationOfStoredMaterial.Size = new Size(110, 20);
            this.labelStorageHeight.Location = new Point(10, 87);
            this.labelStorageHeight.Size = new Size(220, 20);
            this.numericUpDownStorageHeight.Location = new Point(240, 85);
            this.numericUpDownStorageHeight.Size = new Size(110, 20);
            this.numericUpDownStorageHeight.Maximum = 1000;
            this.numericUpDownStorageHeight.DecimalPlaces = 2;
            this.labelStorageArea.Location = new Point(10, 117);
            this.labelStorageArea.Size = new Size(220, 20);
            this.numericUpDownStorageArea.Location = new Point(240, 115);
            this.numericUpDownStorageArea.Size = new Size(110, 20);
            this.numericUpDownStorageArea.Maximum = 1000000;
            this.numericUpDownStorageArea.DecimalPlaces = 2;
            this.labelWidthOfPassages.Location = new Point(10, 147);
            this.labelWidthOfPassages.Size = new Size(220, 20);
            this.numericUpDownWidthOfPassages.Location = new Point(240, 145);
            this.numericUpDownWidthOfPassages.Size = new Size(110, 20);
            this.numericUpDownWidthOfPassages.Maximum = 1000;
            this.numericUpDownWidthOfPassages.DecimalPlaces = 2;
            this.labelDistanceFromTheCeilingUpMaterial.Location = new Point(10, 177);
            this.labelDistanceFromTheCeilingUpMaterial.Size = new Size(220, 20);
            this.numericUpDownDistanceFromTheCeilingUpMaterial.Location = new Point(240, 175);
            this.numericUpDownDistanceFromTheCeilingUpMaterial.Size = new Size(110, 20);
            this.numericUpDownDistanceFromTheCeilingUpMaterial.Maximum = 1000;
            this.numericUpDownDistanceFromTheCeilingUpMaterial.DecimalPlaces = 2;
            this.label5.Location = new Point(10, 207);
            this.label5.Size = new Size(220, 20);
            this.checkBox1.Location = new Point(240, 205);
            this.checkBox1.Size = new Size(110, 20);
            this.groupBoxStorageMethod.Location = new Point(380, 40);
            this.groupBoxStorageMethod.Size = new Size(360, 300);
            this.groupBoxStorageMethod.Controls.AddRange(new Control[] {
                this.labelInStack,
                this.numericUpDownInStack,
                this.labelOnPallets,
                this.numericUpDownOnPallets,
                this.labelInOpenShelves,
                this.numericUpDownInOpenShelves,
                this.labelInFullShelves,
                this.numericUpDownInFullShelves,
                this.labelShelfWidth,
                this.numericUpDownShelfWidth,
                this.labelWidthOfBreaks,
                this.numericUpDownWidthOfBreaks,
                this.labelSpacingWidth,
                this.numericUpDownSpacingWidth,
                this.labelNumberOfBarriers,
                this.numericUpDownNumberOfBarriers,
                this.labelRowsOfBarriers,
                this.numericUpDownRowsOfBarriers});
            this.labelInStack.Location = new Point(10, 27);
            this.labelInStack.Size = new Size(220, 20);
            this.numericUpDownInStack.Location = new Point(240, 25);
            this.numericUpDownInStack.Size = new Size(110, 20);
            this.labelOnPallets.Location = new Point(10, 57);
            this.labelOnPallets.Size = new Size(220, 20);
            this.numericUpDownOnPallets.Location = new Point(240, 55);
            this.numericUpDownOnPallets.Size = new Size(110, 20);
            this.labelInOpenShelves.Location = new Point(10, 87);
            this.labelInOpenShelves.Size = new Size(220, 20);
            this.numericUpDownInOpenShelves.Location = new Point(240, 85);
            this.numericUpDownInOpenShelves.Size = new Size(110, 20);
            this.labelInFullShelves.Location = new Point(10, 117);
            this.labelInFullShelves.Size = new Size(220, 20);
            this.numericUpDownInFullShelves.Location = new Point(240, 115);
            this.numericUpDownInFullShelves.Size = new Size(110, 20);
            this.labelShelfWidth.Location = new Point(10, 147);
            this.labelShelfWidth.Size = new Size(220, 20);
            this.numericUpDownShelfWidth.Location = new Point(240, 145);
            this.numericUpDownShelfWidth.Size = new Size(110, 20);
            this.numericUpDownShelfWidth.Maximum = 1000;
            this.numericUpDownShelfWidth.DecimalPlaces = 2;
            this.labelWidthOfBreaks.Location = new Point(10, 177);
            this.labelWidthOfBreaks.Size = new Size(220, 20);
            this.numericUpDownWidthOfBreaks.Location = new Point(240, 175);
            this.numericUpDownWidthOfBreaks.Size = new Size(110, 20);
            this.numericUpDownWidthOfBreaks.Maximum = 10000;
            this.labelSpacingWidth.Location = new Point(10, 207);
            this.labelSpacingWidth.Size = new Size(220, 20);
            this.numericUpDownSpacingWidth.Location = new Point(240, 205);
            this.numericUpDownSpacingWidth.Size = new Size(110, 20);
            this.numericUpDownSpacingWidth.Maximum = 10000;
            this.labelNumberOfBarriers.Location = new Point(10, 237);
            this.labelNumberOfBarriers.Size = new Size(220, 20);
            this.numericUpDownNumberOfBarriers.Location = new Point(240, 235);
            this.numericUpDownNumberOfBarriers.Size = new Size(110, 20);
            this.numericUpDownNumberOfBarriers.Maximum = 1000;
            this.numericUpDownNumberOfBarriers.ValueChanged += new EventHandler(this.numericUpDownNumberOfBarriers_ValueChanged);
            this.labelRowsOfBarriers.Location = new Point(10, 267);
            this.labelRowsOfBarriers.Size = new Size(220, 20);
            this.numericUpDownRowsOfBarriers.Location = new Point(240, 265);
            this.numericUpDownRowsOfBarriers.Size = new Size(110, 20);
            this.numericUpDownRowsOfBarriers.Maximum = 1000;
            this.numericUpDownRowsOfBarriers.DecimalPlaces = 2;
            this.numericUpDownRowsOfBarriers.ValueChanged += new EventHandler(this.numericUpDownRowsOfBarriers_ValueChanged);
            this.groupBoxStorageType.Location = new Point(10, 285);
            this.groupBoxStorageType.Size = new Size(360, 230);
            this.groupBoxStorageType.Controls.AddRange(new Control[] {
                this.checkedListBox1});
            this.checkedListBox1.Location = new Point(10, 20);
            this.checkedListBox1.Size = new Size(340, 200);
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.Items.AddRange(new object[] {
                "Regały pojedyncze",
                "Regały podwójne",
                "Regały wielorzędowe",
                "Standardowe palety drewniane",
                "Standardowe palety plastikowe",
                "Palety pełne",
                "Składowanie automatyczne",
                "Półki pełne",
                "Półki otwarte",
                "Składowanie w opakowaniu hermetycznym",
                "Składowanie w opakowaniu niehermetycznym"});
            this.checkedListBox1.ItemCheck += new ItemCheckEventHandler(this.checkedListBox1_ItemCheck);
            this.checkedListBox1.SelectedIndexChanged += new EventHandler(this.checkedListBox1_SelectedIndexChanged);
            this.label20.Location = new Point(380, 352);
            this.label20.Size = new Size(100, 20);
            this.textBoxStorageComments.Location = new Point(380, 375);
            this.textBoxStorageComments.Size = new Size(360, 140);
            this.textBoxStorageComments.Multiline = true;
            this.panelButtonsTab.Location = new Point(0, 40);
            this.panelButtonsTab.Size = new Size(200, 550);
            this.panelButtonsTab.Dock = DockStyle.Left;
            this.panelButtonsTab.Controls.AddRange(new Control[] {
                this.labelProjectInfo,
                this.labelBuildingStructure,
                this.labelCalculateData,
                this.labelSections,
                this.labelAppearanceOfElements,
                this.labelStorage});
            this.labelProjectInfo.Location = new Point(10, 10);
            this.labelProjectInfo.Size = new Size(180, 30);
            this.labelProjectInfo.Click += new EventHandler(this.labelProjectInfo_Click);
            this.labelBuildingStructure.Location = new Point(10, 50);
            this.labelBuildingStructure.Size = new Size(180, 30);
            this.labelBuildingStructure.Click += new EventHandler(this.labelBuildingStructure_Click);
            this.labelCalculateData.Location = new Point(10, 90);
            this.labelCalculateData.Size = new Size(180, 30);
            this.labelCalculateData.Click += new EventHandler(this.labelCalculateData_Click);
            this.labelSections.Location = new Point(10, 130);
            this.labelSections.Size = new Size(180, 30);
            this.labelAppearanceOfElements.Location = new Point(10, 170);
            this.labelAppearanceOfElements.Size = new Size(180, 30);
            this.labelStorage.Location = new Point(10, 210);
            this.labelStorage.Size = new Size(180, 30);
            this.panelButtons.Location = new Point(0, 590);
            this.panelButtons.Size = new Size(960, 50);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Controls.AddRange(new Control[] {
                this.buttonCreateLayers,
                this.buttonExport,
                this.buttonImport,
                this.buttonSave,
                this.buttonCancel});
            this.buttonCreateLayers.Location = new Point(10, 10);
            this.buttonCreateLayers.Size = new Size(150, 30);
            this.buttonCreateLayers.Click += new EventHandler(this.buttonCreateLayers_Click);
            this.buttonExport.Location = new Point(170, 10);
            this.buttonExport.Size = new Size(100, 30);
            this.buttonExport.Click += new EventHandler(this.buttonExport_Click);
            this.buttonImport.Location = new Point(280, 10);
            this.buttonImport.Size = new Size(100, 30);
            this.buttonImport.Click += new EventHandler(this.buttonImport_Click);
            this.buttonSave.Location = new Point(680, 10);
            this.buttonSave.Size = new Size(130, 30);
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            this.buttonCancel.Location = new Point(820, 10);
            this.buttonCancel.Size = new Size(130, 30);
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            this.panelTop.Location = new Point(0, 0);
            this.panelTop.Size = new Size(960, 40);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Controls.AddRange(new Control[] {
                this.pictureBoxLogo,
                this.pictureBoxClose});
            this.pictureBoxLogo.Location = new Point(5, 5);
            this.pictureBoxLogo.Size = new Size(30, 30);
            this.pictureBoxClose.Location = new Point(925, 8);
            this.pictureBoxClose.Size = new Size(24, 24);
            this.ClientSize = new Size(960, 640);
            this.Controls.AddRange(new Control[] {
                this.tabControlProjectData,
                this.panelButtonsTab,
                this.panelButtons,
                this.panelTop});
            this.KeyPreview = true;
            this.Text = "LIFEcad";
            this.KeyDown += new KeyEventHandler(this.ProjectDataForm_KeyDown);
            this.tabControlProjectData.ResumeLayout(false);
            this.tabPageProjectInfo.ResumeLayout(false);
            this.tabPageBuildingStructure.ResumeLayout(false);
            this.groupBoxFloors.ResumeLayout(false);
            this.groupBoxFloorParameters.ResumeLayout(false);
            this.tabPageCalculateData.ResumeLayout(false);
            this.groupBoxCalculateData.ResumeLayout(false);
            this.groupBoxSelectionPipelines.ResumeLayout(false);
            this.tabPageSections.ResumeLayout(false);
            this.groupBoxSections.ResumeLayout(false);
            this.groupBoxSectionsParameters.ResumeLayout(false);
            this.panelBoxDistributionPipes.ResumeLayout(false);
            this.panelBoxCollectors.ResumeLayout(false);
            this.panelBoxSprinklers.ResumeLayout(false);
            this.panelBoxDescription.ResumeLayout(false);
            this.panelBoxArmature.ResumeLayout(false);
            this.tabPageAppearanceOfElements.ResumeLayout(false);
            this.panelVisualizationSprinklerData.ResumeLayout(false);
            this.tabPageStorage.ResumeLayout(false);
            this.groupBoxStorageParameters.ResumeLayout(false);
            this.groupBoxStorageMethod.ResumeLayout(false);
            this.groupBoxStorageType.ResumeLayout(false);
            this.panelButtonsTab.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
