namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// One test of the product verification grid.
    /// </summary>
    public class Survey
    {
        public string SurveyType { get; set; }
        public string SurveyName { get; set; }
        public string SurveyResult { get; set; }
    }
}
