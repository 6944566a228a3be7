/*
 * Wraps a list of Floor objects that starts empty rather than null and can be replaced through the
 * setter.
 */
using System.Collections.Generic;

namespace DataStructure
{
    public class Floors
    {
        private List<Floor> floorList = new List<Floor>();

        public Floors()
        {
        }

        public List<Floor> FloorList
        {
            get { return floorList; }
            set { floorList = value; }
        }
    }
}
