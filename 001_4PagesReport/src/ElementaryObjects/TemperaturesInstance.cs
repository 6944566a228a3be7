/*
 * Holds the calculation protocol's temperatures as caption/value pairs, each a label string
 * followed by a double.
 */
namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// Temperatures of the calculation protocol.
    /// </summary>
    public class TemperaturesInstance
    {
        public string AmbientTemperatureHeader { get; set; }
        public double AmbientTemperature { get; set; }
        public string MaxOnTopTemperatureHeader { get; set; }
        public double MaxOnTopTemperature { get; set; }
        public string MaxOverHalfTemperatureHeader { get; set; }
        public double MaxOverHalfTemperature { get; set; }
        public string MaxOnHalfTemperatureHeader { get; set; }
        public double MaxOnHalfTemperature { get; set; }
        /// <summary>
        /// TemperatureRiseCalculationHeader is a caption with no value property of its own in this
        /// class.
        /// </summary>
        public string TemperatureRiseCalculationHeader { get; set; }
    }
}
