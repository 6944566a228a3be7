/*
 * Gathers the temperature rise calculation page: a heading, the cabinet, temperature and load
 * groups, the rating and evaluation texts, and a chart held as an iTextSharp image ready to place.
 */
using iTextSharp.text;
using _4PagesReport.ElementaryObjects;

namespace _4PagesReport.PageObjects
{
    /// <summary>
    /// The temperature rise calculation protocol page.
    /// </summary>
    public class CalculationProtocol
    {
        public string CalculationProtocolHeader { get; set; }
        public CabinetInstance Cabinet { get; set; }
        public TemperaturesInstance Temperatures { get; set; }
        public LoadParametersInstance LoadParameters { get; set; }
        public string RatingHeader { get; set; }
        public string EvaluationTop { get; set; }
        public string EvaluationBottom { get; set; }
        public Image Chart { get; set; }
    }
}
