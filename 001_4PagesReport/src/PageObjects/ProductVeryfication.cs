/*
 * Holds the product verification page: a visibility flag, CityAndDate as one prepared string, the
 * head data and test grid, and the captions and texts for gauge type, explanation, stamp and
 * survey maker.
 */
using _4PagesReport.ElementaryObjects;

namespace _4PagesReport.PageObjects
{
    /// <summary>
    /// The product verification protocol page.
    /// </summary>
    public class ProductVeryfication
    {
        public bool IsProductVeryficationPageVisible { get; set; }
        public string CityAndDate { get; set; }
        public string ProductVerificationHeader { get; set; }
        public ProductVeryficationMainInfo ProductVeryficationMainInfo { get; set; }
        public ProductVerificationGrid ProductVerificationGridItems { get; set; }
        public string GaugeTypeHeader { get; set; }
        public string Explanation { get; set; }
        public string StampHeader { get; set; }
        public string SurveyMakerHeader { get; set; }
        public string StampPlace { get; set; }
    }
}
