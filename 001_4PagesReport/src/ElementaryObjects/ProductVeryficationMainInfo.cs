/*
 * Holds four caption/value pairs for the head of the product verification page; every value is a
 * single string, so several norms go into Norms as one text.
 */
namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// The head data of the product verification page.
    /// </summary>
    public class ProductVeryficationMainInfo
    {
        public string SwitchgearHeader { get; set; }
        public string Switchgear { get; set; }
        public string InstalationPlaceHeader { get; set; }
        public string InstalationPlace { get; set; }
        public string CompabilityDeclarationHeader { get; set; }
        public string CompabilityDeclaration { get; set; }
        public string NormsHeader { get; set; }
        public string Norms { get; set; }
    }
}
