namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// A norm number and title of the compatibility declaration.
    /// </summary>
    public class Norm
    {
        public string NormNumber { get; set; }
        public string NormTitle { get; set; }
    }
}
