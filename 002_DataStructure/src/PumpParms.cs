/*
 * Wraps a list of PumpParm points that starts empty, so callers can add to it at once.
 */
using System.Collections.Generic;

namespace DataStructure
{
    public class PumpParms
    {
        public List<PumpParm> PumpParmList
        {
            get { return pumpParmList; }
            set { pumpParmList = value; }
        }
        private List<PumpParm> pumpParmList = new List<PumpParm>();
    }
}
