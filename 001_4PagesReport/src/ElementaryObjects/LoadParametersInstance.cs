/*
 * Holds the load data of the calculation protocol as caption/value pairs: each property ending in
 * Header holds the label, and the property after it holds the value, a double for all but
 * Placement.
 */
namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// Load parameters of the calculation protocol.
    /// </summary>
    public class LoadParametersInstance
    {
        public string PlacementHeader { get; set; }
        public string Placement { get; set; }
        public string AssumedLoadingFactorHeader { get; set; }
        public double AssumedLoadingFactor { get; set; }
        /// <summary>
        /// MainFusePropertyDescription holds a double, not text, like the power loss values that
        /// follow it.
        /// </summary>
        public string MainFusePropertyDescriptionHeader { get; set; }
        public double MainFusePropertyDescription { get; set; }
        public string ComponentPowerLossSumHeader { get; set; }
        public double ComponentPowerLossSum { get; set; }
        public string BusbarPowerLossSumHeader { get; set; }
        public double BusbarPowerLossSum { get; set; }
        public string RemainingPowerLossCapacityHeader { get; set; }
        public double RemainingPowerLossCapacity { get; set; }
        public string AdditionalPowerLossHeader { get; set; }
        public double AdditionalPowerLoss { get; set; }
    }
}
