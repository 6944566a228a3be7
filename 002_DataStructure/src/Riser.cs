/*
 * Plain record of one riser in a drawing, with its identifying strings, element type, size given
 * both as text (Diameter) and as a number (Dn), and an X/Y position.
 */
namespace DataStructure
{
    public class Riser
    {
        /// <summary>
        /// String fields start initialized rather than null, so the Name and Dwg comparisons in
        /// ProjectData.CheckIfRiserExist also work on a freshly created riser.
        /// </summary>
        private string name = "";
        private string handle = "";
        private string layer = "";
        private string dwg = "";
        private ElemetType eType;
        private string diameter = "";
        private string symbol = "";
        private double dn;
        private double x;
        private double y;
        public string Name { get => name; set => name = value; }
        public ElemetType EType { get => eType; set => eType = value; }
        public string Diameter { get => diameter; set => diameter = value; }
        public string Symbol { get => symbol; set => symbol = value; }
        public double Dn { get => dn; set => dn = value; }
        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public string Handle { get => handle; set => handle = value; }
        public string Dwg { get => dwg; set => dwg = value; }

        public string Layer { get => layer; set => layer = value; }
    }
}
