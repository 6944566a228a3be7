/*
 * Wraps the riser list that ProjectData searches; it starts empty, not null.
 */
using System.Collections.Generic;

namespace DataStructure
{
    public class Risers
    {
        private List<Riser> riserList = new List<Riser>();



        public List<Riser> RiserList { get => riserList; set => riserList = value; }
    }
}
