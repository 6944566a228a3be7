/*
 * Holds the electrical ratings of the type label as caption/value pairs in which every value is
 * text, so units and formatting travel inside the strings.
 */
namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// Electrical ratings of the type label plate.
    /// </summary>
    public class TypeLabelPowerInformation
    {
        public string MainVoltageHeader { get; set; }
        public string MainVoltage { get; set; }
        public string RatedCurrentHeader { get; set; }
        public string RatedCurrent { get; set; }
        /// <summary>
        /// One caption, ControlVoltageHeader, stands above three values: ControlVoltageAC,
        /// ControlVoltageDC and ControlVoltage.
        /// </summary>
        public string ControlVoltageHeader { get; set; }
        public string ControlVoltageAC { get; set; }
        public string ControlVoltageDC { get; set; }
        public string ControlVoltage { get; set; }
        public string RatedFrequencyHeader { get; set; }
        public string RatedFrequency { get; set; }
        public string ShortCircuitCurrentHeader { get; set; }
        public string ShortCircuitCurrent { get; set; }
        /// <summary>
        /// AssumedLoadingFactorHeader and ReportNumberHeader are captions with no value property in
        /// this class.
        /// </summary>
        public string AssumedLoadingFactorHeader { get; set; }
        public string CodeIPHeader { get; set; }
        public string CodeIP { get; set; }
        public string ReportNumberHeader { get; set; }
    }
}
