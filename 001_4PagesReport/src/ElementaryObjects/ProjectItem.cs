namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// The project block of the main information page.
    /// </summary>
    public class ProjectItem
    {
        public string HeaderName { get; set; }
        public Project ProjectDetails { get; set; }
    }
}
