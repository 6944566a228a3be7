/*
 * Holds the settings of one installation section: CAD layer names and RGB colours for distribution
 * pipes, collectors, sprinklers, descriptions and armatures, pipe materials and join types, the
 * installation type, an operating time, a MaxDN text and a group of storage figures. Field
 * initializers give a new section its defaults: blue distribution pipes, green collectors, red
 * sprinklers and the "Stal" material text. Layer names stay null until they are assigned. Every
 * member is a plain stored value that is neither derived nor validated, and ProjectData keeps
 * these objects in its Sections list.
 */
namespace DataStructure
{
    public class Section
    {
        private string name;

        /// <summary>
        /// Distribution pipes default to RGB (0, 0, 255); the R and G fields rely on the int
        /// default of 0.
        /// </summary>
        private string distributionPipesLayer;
        private string distributionPipesMaterial = "Stal";
        private int distributionPipesLayerColor_R;
        private int distributionPipesLayerColor_G;
        private int distributionPipesLayerColor_B = 255;

        /// <summary>
        /// Collectors default to RGB (0, 255, 0). These fields run in R, B, G order, and the public
        /// CollectorsLayerColor_G property sits apart from its siblings, further down.
        /// </summary>
        private string collectorsPipesLayer;
        private string collectorsPipesMaterial = "Stal";
        private int collectorsLayerColor_R;
        private int collectorsLayerColor_B;
        private int collectorsLayerColor_G = 255;

        /// <summary>
        /// Sprinklers default to RGB (255, 0, 0).
        /// </summary>
        private string sprinklersPipesLayer;
        private int sprinklersLayerColor_R = 255;
        private int sprinklersLayerColor_G;
        private int sprinklersLayerColor_B;

        /// <summary>
        /// Descriptions default to RGB (100, 100, 0).
        /// </summary>
        private string descriptionsPipesLayer;
        private int descriptionsLayerColor_R = 100;
        private int descriptionsLayerColor_G = 100;
        private int descriptionsLayerColor_B;

        /// <summary>
        /// Armatures default to RGB (0, 100, 100).
        /// </summary>
        private string armaturesLayer;
        private int armaturesLayerColor_R;
        private int armaturesLayerColor_G = 100;
        private int armaturesLayerColor_B = 100;

        private TypeOfInstallation typeInstallation;
        private string installationType;

        /// <summary>
        /// The join types and the second pipeline material are free text with preset defaults. The
        /// collectors and the next pipeline type share the same default join text, while the first
        /// pipeline type has its own.
        /// </summary>
        private string typeOfPipelineJoin = "gwintowane lub rowki wycinane";
        private string nextTypeOfPipelineMaterial = "Stal";
        private string nextTypeOfPipelineJoin = "rowki tłoczone lub spawanie";
        private string typeOfPipelineColectorsJoin = "rowki tłoczone lub spawanie";
        private int operatingTime;

        /// <summary>
        /// Kept as text with the default "DN 50", unlike the int ProjectData.MaxDN, so the two
        /// cannot be compared without a conversion.
        /// </summary>
        private string maxDN = "DN 50";

    /// <summary>
    /// Sets only the name; every other field keeps its initializer or its type default.
    /// </summary>
    public Section(string sectionName)
        {
            name = sectionName;
        }

        /// <summary>
        /// Leaves Name null, which the string-taking constructor avoids; all other defaults are the
        /// same.
        /// </summary>
        public Section()
        {
        }

      

        /// <summary>
        /// The storage figures are decimals that start at 0 and strings that start null. Nothing
        /// here checks ranges, so negative or zero values are stored as given.
        /// </summary>
        public string StorageComments { get; set; }
        public string TypeOfStoredMaterial { get; set; }
        public string ClassificationOfStoredMaterial { get; set; }
        public decimal StorageHeight { get; set; }
        public decimal StorageArea { get; set; }
        public decimal WidthOfPassages { get; set; }
        public decimal DistanceFromTheCeilingUpMaterial { get; set; }

        #region property

        /// <summary>
        /// Each of these is independent of the others and starts at 0.
        /// </summary>
        public decimal InStack { get; set; }
        public decimal OnPallets { get; set; }
        public decimal InOpenShelves { get; set; }
        public decimal InFullShelves { get; set; }

        public decimal ShelfWidth { get; set; }
        public decimal WidthOfBreaks { get; set; }
        public decimal SpacingWidth { get; set; }
        public decimal NumberOfBarriers { get; set; }

        public decimal RowsOfBarriers { get; set; }

        public bool p0 { get; set; }
        public bool p1 { get; set; }
        public bool p2 { get; set; }
        public bool p3 { get; set; }
        public bool p4 { get; set; }
        public bool p5 { get; set; }
        public bool p6 { get; set; }
        public bool p7 { get; set; }
        public bool p8 { get; set; }
        public bool p9 { get; set; }
        public bool p10 { get; set; }

        #endregion



        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The enum TypeInstallation and the string InstallationType are separate fields; setting
        /// one does not update the other.
        /// </summary>
        public TypeOfInstallation TypeInstallation
        {
            get { return typeInstallation; }
            set { typeInstallation = value; }
        }

        public string DistributionPipesLayer
        {
            get { return distributionPipesLayer; }
            set { distributionPipesLayer = value; }
        }

        /// <summary>
        /// The public names drop the "Pipes" part of their backing fields
        /// (distributionPipesLayerColor_R sits behind DistributionLayerColor_R), so search by
        /// property name when tracing a value.
        /// </summary>
        public int DistributionLayerColor_R
        {
            get { return distributionPipesLayerColor_R; }
            set { distributionPipesLayerColor_R = value; }
        }

        public int DistributionLayerColor_G
        {
            get { return distributionPipesLayerColor_G; }
            set { distributionPipesLayerColor_G = value; }
        }

        public int DistributionLayerColor_B
        {
            get { return distributionPipesLayerColor_B; }
            set { distributionPipesLayerColor_B = value; }
        }

        public string DistributionPipesMaterial
        {
            get { return distributionPipesMaterial; }
            set { distributionPipesMaterial = value; }
        }

        public string CollectorsPipesLayer
        {
            get { return collectorsPipesLayer; }
            set { collectorsPipesLayer = value; }
        }

        public int CollectorsLayerColor_R
        {
            get { return collectorsLayerColor_R; }
            set { collectorsLayerColor_R = value; }
        }

        /// <summary>
        /// Exposes the B component; the matching G property is declared later, after the
        /// description colours.
        /// </summary>
        public int CollectorsLayerColor_B
        {
            get { return collectorsLayerColor_B; }
            set { collectorsLayerColor_B = value; }
        }

        public string CollectorsPipesMaterial
        {
            get { return collectorsPipesMaterial; }
            set { collectorsPipesMaterial = value; }
        }

        /// <summary>
        /// Backed by sprinklersPipesLayer, although the public name leaves out "Pipes".
        /// </summary>
        public string SprinklersLayer
        {
            get { return sprinklersPipesLayer; }
            set { sprinklersPipesLayer = value; }
        }

        public int SprinklersLayerColor_R
        {
            get { return sprinklersLayerColor_R; }
            set { sprinklersLayerColor_R = value; }
        }

        public int SprinklersLayerColor_G
        {
            get { return sprinklersLayerColor_G; }
            set { sprinklersLayerColor_G = value; }
        }

        public int SprinklersLayerColor_B
        {
            get { return sprinklersLayerColor_B; }
            set { sprinklersLayerColor_B = value; }
        }

        /// <summary>
        /// Backed by descriptionsPipesLayer.
        /// </summary>
        public string DescriptionsLayer
        {
            get { return descriptionsPipesLayer; }
            set { descriptionsPipesLayer = value; }
        }

        public int DescriptionsLayerColor_R
        {
            get { return descriptionsLayerColor_R; }
            set { descriptionsLayerColor_R = value; }
        }

        public int DescriptionsLayerColor_G
        {
            get { return descriptionsLayerColor_G; }
            set { descriptionsLayerColor_G = value; }
        }

        public int DescriptionsLayerColor_B
        {
            get { return descriptionsLayerColor_B; }
            set { descriptionsLayerColor_B = value; }
        }

        /// <summary>
        /// The collectors' G component, default 255, kept here, away from CollectorsLayerColor_R
        /// and CollectorsLayerColor_B.
        /// </summary>
        public int CollectorsLayerColor_G
        {
            get { return collectorsLayerColor_G; }
            set { collectorsLayerColor_G = value; }
        }

        public string ArmaturesLayer
        {
            get { return armaturesLayer; }
            set { armaturesLayer = value; }
        }

        public int ArmaturesLayerColor_R
        {
            get { return armaturesLayerColor_R; }
            set { armaturesLayerColor_R = value; }
        }

        public int ArmaturesLayerColor_G
        {
            get { return armaturesLayerColor_G; }
            set { armaturesLayerColor_G = value; }
        }

        public int ArmaturesLayerColor_B
        {
            get { return armaturesLayerColor_B; }
            set { armaturesLayerColor_B = value; }
        }

        /// <summary>
        /// Defaults to "DN 50"; the setter accepts any text, including null.
        /// </summary>
        public string MaxDN { get => maxDN; set => maxDN = value; }
        /// <summary>
        /// Starts at 0 and is stored as given.
        /// </summary>
        public int OperatingTime { get => operatingTime; set => operatingTime = value; }
        public string InstallationType { get => installationType; set => installationType = value; }
        public string NextTypeOfPipelineMaterial { get => nextTypeOfPipelineMaterial; set => nextTypeOfPipelineMaterial = value; }
        public string TypeOfPipelineJoin { get => typeOfPipelineJoin; set => typeOfPipelineJoin = value; }
        public string NextTypeOfPipelineJoin { get => nextTypeOfPipelineJoin; set => nextTypeOfPipelineJoin = value; }
        public string TypeOfPipelineColectorsJoin { get => typeOfPipelineColectorsJoin; set => typeOfPipelineColectorsJoin = value; }
    }
}
