/*
 * Pump holds a producer, a name, an integer Q and a list of PumpParm points. The constructor
 * creates the PumpParms holder, so a new pump starts with an empty, non-null point list.
 */
namespace DataStructure
{
    public class Pump
    {
        private string producer;
        private string name;
        private int q;

        private PumpParms pumpParms;

        public string Producer
        {
            get { return producer; }
            set { producer = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Q
        {
            get { return q; }
            set { q = value; }
        }

        public PumpParms PumpParms
        {
            get { return pumpParms; }
            set { pumpParms = value; }
        }

        public Pump()
        {
            pumpParms = new PumpParms();
        }
    }
}
