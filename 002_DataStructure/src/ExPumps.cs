/*
 * Holds the pump list loaded from XML and finds entries by exact, case-sensitive name match.
 */
using System.Collections.Generic;

namespace DataStructure
{
    public class ExPumps
    {
        public List<Pump> PumpList
        {
            get { return pumpList; }
            set { pumpList = value; }
        }
        private List<Pump> pumpList = new List<Pump>();

        public ExPumps()
        {
        }

        /// <summary>
        /// Returns the PumpParms of the first pump whose Name equals the argument, or null when
        /// none matches, which includes an empty list.
        /// </summary>
        public PumpParms FindPumpParms(string name)
        {
            foreach (Pump pump in PumpList)
            {
                if (pump.Name == name)
                    return pump.PumpParms;
            }
            return null;
        }
        public Pump FindPump(string name)
        {
            foreach (Pump pump in PumpList)
            {
                if (pump.Name == name)
                    return pump;
            }
            return null;
        }
    }
}
