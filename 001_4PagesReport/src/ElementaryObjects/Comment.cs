namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// The comment block of the main information page.
    /// </summary>
    public class Comment
    {
        public string HeaderName { get; set; }
        public string Description { get; set; }
    }
}
