namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// A catalogue device with its power loss in watts.
    /// </summary>
    public class Device
    {
        public string CatalogNumber { get; set; }
        public string Name { get; set; }
        public double PowerLoss { get; set; }
    }
}
