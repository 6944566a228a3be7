/*
 * One data point of two doubles, Q and H, gathered into lists by PumpParms.
 */
namespace DataStructure
{
    public class PumpParm
    {
        private double q;
        private double h;

        public double Q
        {
            get { return q; }
            set { q = value; }
        }
        public double H
        {
            get { return h; }
            set { h = value; }
        }
    }
}
