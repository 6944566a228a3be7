/*
 * Holds the type label page: a visibility flag, a heading, CEImage as an iTextSharp image, two
 * warning texts, and the grid, norms and power rating blocks.
 */
using iTextSharp.text;
using _4PagesReport.ElementaryObjects;

namespace _4PagesReport.PageObjects
{
    /// <summary>
    /// The type label plate page.
    /// </summary>
    public class TypeLabel
    {
        public bool IsTypeLabelVisible { get; set; }
        public string TypeLabelHeader { get; set; }
        public Image CEImage { get; set; }
        public string TypePlateWarning1 { get; set; }
        public string TypePlateWarning2 { get; set; }
        public TypeLabelGrid TypeLabelGrid { get; set; }
        public TypeLabelNorms TypeLabelNorms { get; set; }
        public TypeLabelPowerInformation TypeLabelPowerInformation { get; set; }
    }
}
