/*
 * Holds the type label's grid as caption/value pairs in which every value is a string, so dates
 * and numbers arrive already formatted.
 */
namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// The data grid of the type label plate.
    /// </summary>
    public class TypeLabelGrid
    {
        public string CatalogNumberHeader { get; set; }
        public string CatalogNumber { get; set; }
        /// <summary>
        /// AllDimensionsHeader, and AmbitientTemeratureHeader below, are captions without a value
        /// property in this class.
        /// </summary>
        public string AllDimensionsHeader { get; set; }
        public string ProductionDateHeader { get; set; }
        public string ProductionDate { get; set; }
        public string VoltageSystemHeader { get; set; }
        public string VoltageSystem { get; set; }
        public string AmbitientTemeratureHeader { get; set; }
        public string PhaseHeader { get; set; }
        public string Phase { get; set; }
        public string ProtectionClassHeader { get; set; }
        public string ProtectionClass { get; set; }
    }
}
