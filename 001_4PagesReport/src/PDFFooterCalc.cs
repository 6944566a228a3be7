namespace _4PagesReport
{
    /// <summary>
    /// The calculation report's page footer: PDFFooter's date, app name and "page/total" line,
    /// with the app name and page total that ReportGeneratorCalc holds.
    /// </summary>
    public class PDFFooterCalc : PDFFooter
    {
        protected override string AppNameOnFooter => new ReportGeneratorCalc().AppNameOnFooter;
        protected override string NumberOfPages => new ReportGeneratorCalc().NumberOfPages;
    }
}
