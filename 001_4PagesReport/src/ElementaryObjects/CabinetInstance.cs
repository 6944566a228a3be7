namespace _4PagesReport.ElementaryObjects
{
    /// <summary>
    /// The enclosure of the calculation protocol and its dimensions.
    /// </summary>
    public class CabinetInstance
    {
        public string NameHeader { get; set; }
        public string Name { get; set; }
        public string WidthHeader { get; set; }
        public double Width { get; set; }
        public string HeightHeader { get; set; }
        public double Height { get; set; }
        public string DepthHeader { get; set; }
        public double Depth { get; set; }
    }
}
