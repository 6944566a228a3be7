/*
 * Holds the settings of one sprinkler design project: descriptive text, the chosen standard,
 * installation and building type, drawing scale and units, design limits such as the maximum water
 * speeds and MaxDN, a set of check flags, and the floors, sections and risers that belong to it.
 * The three collection holders are created with the object, so FloorItems, SectionItems and
 * RiserItems can be used at once unless a caller replaces them. Two lookups read those
 * collections: CheckIfRiserExist finds a riser by name and drawing, and GetFloorIDByDwg maps a
 * drawing to a floor position. Apart from the two speed defaults, values are only stored, never
 * validated or kept in step.
 */
using System;
using System.Linq;

namespace DataStructure
{
    public class ProjectData
    {
        private string name;
        private string designer;
        private string location;
        private string investor;
        private string description;
        private string comments;
        private SprinklerStandard norm;

        /// <summary>
        /// Each typed setting has a string twin further down (TypeInstallation with
        /// InstallationType, BuildingTypeVal with BuildingType). The class never syncs them, so
        /// writing one leaves the other unchanged.
        /// </summary>
        private TypeOfInstallation typeInstallation;
        private BuildingType buildingTypeVal;

        private DWGScale scale;
        private Units projectUnits;
        private Floors floorItems = new Floors();
        private Sections sectionItems = new Sections();

        private double maximumWaterSpeedInDistributionPipelines;
        private double maximumWaterSpeedInCollectorsPipelines;

        private string installationType;
        private string buildingType;
        private string dwgNumber;
        /// <summary>
        /// This is an int, while Section.MaxDN is a string defaulting to "DN 50". The two are
        /// separate values and nothing here converts between them.
        /// </summary>
        private int maxDN;

        /// <summary>
        /// These flags default to false, and nothing in this class reads them.
        /// </summary>
        private bool maksimumDistanceBetweenSprinkler;
        private bool minimumDistanceBetweenSprinklers;
        private bool areaBetweenSprinklers;
        private bool minimumDistanceFromWall;
        private bool operatingRange;
        private bool theSameMaterialForAllSections;

        private Risers riserItems = new Risers();

        

        /// <summary>
        /// Both speed limits start at 6.0. Every other field keeps its type default: null strings,
        /// false flags, 0 for MaxDN and the zero value of each enum.
        /// </summary>
        public ProjectData()
        {
            maximumWaterSpeedInDistributionPipelines = 6.0;
            maximumWaterSpeedInCollectorsPipelines = 6.0;
        }

        /// <summary>
        /// Scans RiserList in order and needs an exact, case-sensitive match on both Name and Dwg,
        /// so the same name in another drawing counts as a different riser. An empty list gives
        /// false.
        /// </summary>
        public bool CheckIfRiserExist(string name, string dwg)
        {
            foreach (Riser e in riserItems.RiserList)
            {
                if (e.Name == name && e.Dwg == dwg) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the position of the first floor whose DwgFile contains dwg. A null dwg, no match
        /// and a match on the first floor all give 0, so the result cannot tell "not found" from
        /// floor 0. For example, floors [A, B] with a dwg found only in B give 1, and a dwg found
        /// in neither gives 0.
        /// </summary>
        public int GetFloorIDByDwg(string dwg)
        {
            if (dwg == null) return 0;
            for (int i = 0; i < FloorItems.FloorList.Count; i++)
            {
                if (FloorItems.FloorList[i].DwgFile.Contains(dwg))
                {
                    return i;
                }
            }
            return 0;
        }

        #region set/get

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        public string Investor
        {
            get { return investor; }
            set { investor = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Comments
        {
            get { return comments; }
            set { comments = value; }
        }

        public string Designer
        {
            get { return designer; }
            set { designer = value; }
        }

        public SprinklerStandard Norm
        {
            get { return norm; }
            set { norm = value; }
        }

        public TypeOfInstallation TypeInstallation
        {
            get { return typeInstallation; }
            set { typeInstallation = value; }
        }

        public BuildingType BuildingTypeVal
        {
            get { return buildingTypeVal; }
            set { buildingTypeVal = value; }
        }

        public DWGScale Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Units ProjectUnits
        {
            get { return projectUnits; }
            set { projectUnits = value; }
        }

        public Floors FloorItems
        {
            get { return floorItems; }
            set { floorItems = value; }
        }

        public Sections SectionItems
        {
            get { return sectionItems; }
            set { sectionItems = value; }
        }

        public double MaximumWaterSpeedInDistributionPipelines
        {
            get { return maximumWaterSpeedInDistributionPipelines; }
            set { maximumWaterSpeedInDistributionPipelines = value; }
        }

        public double MaximumWaterSpeedInCollectorsPipelines
        {
            get { return maximumWaterSpeedInCollectorsPipelines; }
            set { maximumWaterSpeedInCollectorsPipelines = value; }
        }

        public bool MaksimumDistanceBetweenSprinkler
        {
            get { return maksimumDistanceBetweenSprinkler; }
            set { maksimumDistanceBetweenSprinkler = value; }
        }

        public bool MinimumDistanceBetweenSprinklers
        {
            get { return minimumDistanceBetweenSprinklers; }
            set { minimumDistanceBetweenSprinklers = value; }
        }

        public bool AreaBetweenSprinklers
        {
            get { return areaBetweenSprinklers; }
            set { areaBetweenSprinklers = value; }
        }

        public bool MinimumDistanceFromWall
        {
            get { return minimumDistanceFromWall; }
            set { minimumDistanceFromWall = value; }
        }

        public bool OperatingRange
        {
            get { return operatingRange; }
            set { operatingRange = value; }
        }

        public Risers RiserItems
        {
            get { return riserItems; }
            set { riserItems = value; }
        }

        public string InstallationType
        {
            get { return installationType; }
            set { installationType = value; }
        }

        public string BuildingType
        {
            get { return buildingType; }
            set { buildingType = value; }
        }

        public string DwgNumber
        {
            get { return dwgNumber; }
            set { dwgNumber = value; }
        }

        public bool TheSameMaterialForAllSections
        {
            get { return theSameMaterialForAllSections; }
            set { theSameMaterialForAllSections = value; }
        }

        public int MaxDN
        {
            get { return maxDN; }
            set { maxDN = value; }
        }

        #endregion

    }
}
