/*
 * Holds one building floor's values as a mutable record: a name, four numeric levels and a DWG
 * file string, each read or written directly through its property with no checks.
 */
namespace DataStructure
{
    public class Floor
    {
        #region Private fields

        private string name;
        /// <summary>
        /// Ordinate of the building floor object (at floor level) 
        /// </summary>
        private double ordinateFloor;
        private double heightFloor;
        private double ceilingHeight;
        private double defaultPipelineOrdinate;
        
        /// <summary>
        /// DWG file of floor. 
        /// </summary>
        private string dwgFile;

        #endregion Private fields

        #region Constructor

        /// <summary>
        /// Leaves every field at its default, so Name and DwgFile start null and the four numbers
        /// start at zero.
        /// </summary>
        public Floor()
        {
        }

        #endregion Constructor

        #region Overrides and default properties

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Any double is stored as given, including negative or NaN, and nothing ties it to the
        /// other levels.
        /// </summary>
        public double OrdinateFloor
        {
            get { return ordinateFloor; }
            set { ordinateFloor = value; }
        }

        public double HeightFloor
        {
            get { return heightFloor; }
            set { heightFloor = value; }
        }

        public double CeilingHeight
        {
            get { return ceilingHeight; }
            set { ceilingHeight = value; }
        }

        public double DefaultPipelineOrdinate
        {
            get { return defaultPipelineOrdinate; }
            set { defaultPipelineOrdinate = value; }
        }

        public string DwgFile
        {
            get { return dwgFile; }
            set { dwgFile = value; }
        }

        #endregion Overrides and default properties
        /// <summary>
        /// Sets only the name, and all other fields stay at their defaults.
        /// </summary>
        public Floor(string floorName)
        {
            this.name = floorName;
        }
    }
}
