using System.Collections.Generic;

namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// The column headers and rows of the product verification grid.
    /// </summary>
    public class ProductVerificationGrid
    {
        public List<string> SurveyGridHeaders { get; set; }
        public List<Survey> SurveyList { get; set; }
    }
}
