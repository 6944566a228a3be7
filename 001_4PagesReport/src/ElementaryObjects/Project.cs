namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// Short and full description of the project.
    /// </summary>
    public class Project
    {
        public string ShortDescription { get; set; }
        public string Description { get; set; }
    }
}
