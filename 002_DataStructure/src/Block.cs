/*
 * Records one placed block: name, insertion point, scale, handle, layer and drawing name. Its type
 * is worked out once in the constructor: a name containing "LIFEcad_spr_pipe_tag" gives PipeTag,
 * and every other name gives Other.
 */
using System;
using System.Linq;

namespace DataStructure
{
    public class Block
    {
        public Block(String blockName, double x, double y, String layerName, String hendl, String dwgName, double scale)
        {
            this.Name = blockName;
            this.DwgName = dwgName;
            this.X = x;
            this.Y = y;
            this.Scale = scale;
            this.Handle = hendl;
            this.LayerName = layerName;

            // The test runs on Name after it has been assigned, so a null blockName throws here.
            // Setting Name later through its setter does not redo the classification.
            if (Name.Contains("LIFEcad_spr_pipe_tag"))
            {
                EType = ElemetType.PipeTag;
            }
            else
            {
                EType = ElemetType.Other;
            }
        }

        public double X
        {
            get;
            set;
        }

        public double Y
        {
            get;
            set;
        }

        public double Scale
        {
            get;
            set;
        }

        public ElemetType EType
        {
            get;
            set;
        }

        public String Name
        {
            get;
            set;
        }

        public String Handle
        {
            get;
            set;
        }

        public string LayerName
        {
            get;
            set;
        }

        public string DwgName
        {
            get;
            set
            ;
        }
    
    }
}
