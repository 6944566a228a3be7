/*
 * Keeps a list of Vertices plus one child list per vertex, created in the constructor, so
 * AddElement can append a vertex under a parent index.
 */
using System.Collections.Generic;

namespace DataStructure
{
    public class DiGh
    {
        public List<List<Vertices>> slistEl;
        public List<Vertices> PointList;

        public int ID { get; set; }
        public DiGh(List<Vertices> pointlist)
        {
            slistEl = new List<List<Vertices>>();
            this.PointList = pointlist;

            for (int i = 0; i < pointlist.Count; i++)
            {
                slistEl.Add(new List<Vertices>());
            }
        }
        /// <summary>
        /// parentID must be below the vertex count given to the constructor, or the list indexer
        /// throws.
        /// </summary>
        public void AddElement(int parentID, Vertices v)
        {
            slistEl[parentID].Add(v);
        }

    }
}
