/*
 * Holds one drawing line segment as start and end X/Y coordinates, plus the layer, handle and
 * drawing it came from, and tags it with a PipeType. The first constructor works out that type
 * from the layer name. The second builds an unlayered segment that carries a DN and a Z value
 * instead.
 */
using System;
using System.Linq;

namespace DataStructure
{
    public class Line
    {
        /// <summary>
        /// The layer tests are case-sensitive substring checks, and "_kolektory" is tested first,
        /// so a layer containing both markers becomes Collectors. DN and Z stay 0 on this path.
        /// </summary>
        public Line(double startPointX, double startPointY, double endPointX, double endPointY, string layerName, string hendl, string dwg)
        {
            StartPointX = startPointX;
            StartPointY = startPointY;
            EndPointX = endPointX;
            EndPointY = endPointY;
            Hendl = hendl;
            LayerName = layerName;
            DWG = dwg;
            if (layerName.Contains("_kolektory"))
            {
                PType = PipeType.Collectors;
            }
            else if (layerName.Contains("_rozdzielcze"))
            {
                PType = PipeType.Distribution;
            }
            else
            {
                PType = PipeType.Other;
            }
        }
        /// <summary>
        /// The layer "0", the empty handle and PipeType.Other are fixed here, so segments built
        /// this way are never classed as collectors or distribution.
        /// </summary>
        public Line(double startPointX, double startPointY, double endPointX, double endPointY, double dN, string dwg,double z)
        {
            StartPointX = startPointX;
            StartPointY = startPointY;
            EndPointX = endPointX;
            EndPointY = endPointY;
            Hendl = "";
            LayerName = "0";
            DN = dN;
            DWG = dwg;
            Z = z;
            PType = PipeType.Other;
        }

        public double StartPointX { get; set; }

        public double StartPointY { get; set; }

        public double EndPointX { get; set; }

        public double EndPointY { get; set; }

        public double DN { get; set; }

        public PipeType PType { get; set; }

        public string Hendl { get; set; }        

        public string LayerName { get; set; }

        public string DWG { get; set; }

        public double Z { get; set; }



    }
}
