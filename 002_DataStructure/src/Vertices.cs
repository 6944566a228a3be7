/*
 * Holds one point as mutable properties: its position, its element and pipe attributes, and
 * several flags and distances. The constructor gives ID and OrgID the same id, zeroes the numbers
 * and distances, sets W to 1, clears the flags it sets and copies the default ordinate from
 * Globals.H. H, SpVisited, sSprinkler and BlockName are not set there, so they keep their type
 * defaults. Compare matches two points by coordinates alone.
 */
using System;

namespace DataStructure
{
    public class Vertices
    {
        public Vertices(int id,double x,double y,double z,string dwg,ElemetType elementType=ElemetType.Other)
        {
            ID = id;
            // OrgID keeps the id passed in here even if ID is reassigned later.
            OrgID = id;
            Number = 0;
            SubNumber = 0;
            X = x;
            Y = y;
            Z = z;
            LocalDistance = 0.0;
            GlobalDistance = 0.0;
            Visited = false;
            W = 1;
            Type = 0;
            EType = elementType;
            DN = 0.0;
            Marked = false;
            IsLoop = false;
            Handle = string.Empty;
            PType = PipeType.Other;
            IsLongArc = false;
            IsBend = false;
            DWG = dwg;
            // Globals.H is read once at construction, so later changes to it leave this vertex
            // unchanged.
            DefaultPipelineOrdinate = Globals.H;
            BendDN = 25.0;
        }


        public int ID { get; set; }
        public int OrgID { get; set; }
        public int Number { get; set; }
        public int SubNumber { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double H { get; set; }
        public double DefaultPipelineOrdinate { get; set; }
        public double LocalDistance { get; set; }
        public double GlobalDistance { get; set; }
        public bool Visited { get; set; }
        public bool SpVisited { get; set; }
        public int W { get; set; }
        public int Type { get; set; }
        public ElemetType EType { get; set; }
        public double DN { get; set; }
        public double BendDN { get; set; }
        public bool Marked { get; set; }
        public bool IsLoop { get; set; }
        public string Handle { get; set; }
        public Sprinkler sSprinkler { get; set; }
        public PipeType PType { get; set; }
        public bool IsLongArc { get; set; }
        public bool IsBend { get; set; }
        public string BlockName { get; set; }
        public string DWG { get; set; }
        

        /// <summary>
        /// Uses exact double equality on X, Y and Z only, so 1.0 and 1.0000001 count as different;
        /// the argument must not be null.
        /// </summary>
        public bool Compare(Vertices verticesToCompare)
        {
            if (this.X == verticesToCompare.X && this.Y == verticesToCompare.Y && this.Z == verticesToCompare.Z)
            {
                return true;
            }
            return false;
        }

        



    }
}
