namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// The customer block of the main information page.
    /// </summary>
    public class CustomerContactItem
    {
        public string HeaderName { get; set; }
        public ContactDetails Contact { get; set; }
    }
}
