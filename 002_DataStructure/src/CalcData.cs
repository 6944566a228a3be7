/*
 * Holds the hydraulic data for one calculation segment, identified by start and end numbers and
 * IDs. It computes flow velocity, friction loss, static-head pressure and the pressure at a
 * sprinkler node. The Calculate methods read stored inputs (TotalQ, DNin, TotalL, BendOrRiserH and
 * an attached Sprinkler) and write their results back into V, PpLost, Ps and PInSprinklerNode.
 * Those properties only hold current values after the matching method has run. SetPInSprinklerNode
 * also changes the attached Sprinkler's CalculatedPressureAtSprinkler until the node pressure
 * meets a target.
 */
using System;
using System.Linq;

namespace DataStructure
{
    public class CalcData
    {
        private int endNumber;
        private int startNumber;
        private int endID;
        private int startID;

        private double h;

        private double endH;
        private double bendOrRiserH;
        private double l;
        private double totalL;

        private double el;
        private ElemetType elementType;


        private double dn;
        private double dnIn;


        private PipeType pType;

        private String pMaterial;
        private String pConnType;
        private String dwg;
        private String blockName;
        private Sprinkler sprinkler;
        private double totalQ;
        private double ppStart;

        private double ppEnd;

        private double ppLost;
        private double ps;
        private double v;

        private double pInSprinklerNode;

        private bool isCalculated;

        private int cFactor;

        /// <summary>
        /// The first argument goes into EndNumber. StartNumber is not set here and stays 0 until
        /// assigned.
        /// </summary>
        public CalcData(int number, int endID, int startID)
        {
            this.endNumber = number;
            this.endID = endID;
            this.startID = startID;
        }


        public int EndNumber
        {
            get { return endNumber; }
            set { endNumber = value; }
        }

        public int StartNumber
        {
            get { return startNumber; }
            set { startNumber = value; }
        }

        public int EndID
        {
            get { return endID; }
            set { endID = value; }
        }

        public int StartID
        {
            get { return startID; }
            set { startID = value; }
        }

        public double H
        {
            get { return h; }
            set { h = value; }
        }

        public double EndH
        {
            get { return endH; }
            set { endH = value; }
        }

        public double BendOrRiserH
        {
            get { return bendOrRiserH; }
            set { bendOrRiserH = value; }
        }

        public double L
        {
            get { return l; }
            set { l = value; }
        }

        public double TotalL
        {
            get { return totalL; }
            set { totalL = value; }
        }

        public double EL
        {
            get { return el; }
            set { el = value; }
        }

        public ElemetType ElemetType
        {
            get { return elementType; }
            set { elementType = value; }
        }

        public double DN
        {
            get { return dn; }
            set { dn = value; }
        }

        public double DNin
        {
            get { return dnIn; }
            set { dnIn = value; }
        }

        public PipeType PType
        {
            get { return pType; }
            set { pType = value; }
        }

        public String PMaterial
        {
            get { return pMaterial; }
            set { pMaterial = value; }
        }

        public String PConnType
        {
            get { return pConnType; }
            set { pConnType = value; }
        }

        

        public String DWG
        {
            get { return dwg; }
            set { dwg = value; }
        }

        public String BlockName
        {
            get { return blockName; }
            set { blockName = value; }
        }

        public Sprinkler Sprinkler
        {
            get { return sprinkler; }
            set { sprinkler = value; }
        }

        public double TotalQ
        {
            get { return totalQ; }
            set { totalQ = value; }
        }

        public double PpStart
        {
            get { return ppStart; }
            set { ppStart = value; }
        }

        public double PpEnd
        {
            get { return ppEnd; }
            set { ppEnd = value; }
        }

        public double PpLost
        {
            get { return ppLost; }
            set { ppLost = value; }
        }

        public double Ps
        {
            get { return ps; }
            set { ps = value; }
        }

        public double V
        {
            get { return v; }
            set { v = value; }
        }

        public double PInSprinklerNode
        {
            get { return pInSprinklerNode; }
            set { pInSprinklerNode = value; }
        }

        public bool IsCalculated
        {
            get { return isCalculated; }
            set { isCalculated = value; }
        }

        public int CFactor { get => cFactor; set => cFactor = value; }

        /// <summary>
        /// The tests run in order and the first match wins, so the flanged mushroom valve is
        /// checked before the shorter shut-off prefix it also contains. A non-flanged
        /// "LIFEcad_spr_shut_off_valve_mushroom_…" name still gets "ZO". Every pattern ends in "_",
        /// so a bare drawing name such as "LIFEcad_spr_gate_valve" matches nothing and returns "".
        /// </summary>
        public String GetBlockShortName(String blockName)
        {
            if (blockName == null) return "";

            if (blockName.Contains("LIFEcad_spr_gate_valve_")) return "ZS";
            if (blockName.Contains("LIFEcad_spr_shut_off_valve_f_mushroom_")) return "ZOG";


            if (blockName.Contains("LIFEcad_spr_shut_off_valve_") || blockName.Contains("LIFEcad_spr_shut_off_valve_f_")) return "ZO";
            if (blockName.Contains("LIFEcad_spr_red_valve_")) return "RC";
            

            if (blockName.Contains("LIFEcad_spr_check_valve_") || blockName.Contains("LIFEcad_spr_check_valve_f_") || blockName.Contains("LIFEcad_spr_check_valve_f_l_")) return "ZZW";
            if (blockName.Contains("LIFEcad_spr_butterfly_valve_")) return "P";


            // "check_a_valve" does not contain "check_valve_", so the alarm control valve gets
            // past the ZZW test and arrives here.
            if (blockName.Contains("LIFEcad_spr_check_a_valve_f_")) return "ZKA";

            if (blockName.Contains("LIFEcad_spr_reduction_") || blockName.Contains("LIFEcad_spr_reduction_l_")) return "ZWNS";
            if (blockName.Contains("LIFEcad_spr_axis_reduction_") || blockName.Contains("LIFEcad_spr_axis_reduction_l_")) return "ZWS";

            return "";
        }

        /// <summary>
        /// Uses case-sensitive substring tests in order, and the first match wins. A name
        /// containing both "Stal" and "PE" returns "St". A null or unmatched name returns "".
        /// </summary>
        public String GetPipeMaterialShortName(String materialtName)
        {
            if (materialtName == null) return "";

            if (materialtName.Contains("Stal"))
            {
                return "St";
            }
            if (materialtName.Contains("Żeliwo"))
            {
                return "Żel.";
            }
            if (materialtName.Contains("Miedź"))
            {
                return "Cu";
            }
            if (materialtName.Contains("PE"))
            {
                return "PE-HD";
            }

            return "";
           
        }

        /// <summary>
        /// Treats TotalQ as litres per minute (divided by 60000 to get cubic metres per second) and
        /// DNin as millimetres (divided by 1000 to get metres), then divides flow by the pipe area.
        /// Example: TotalQ 600 and DNin 50 give 0.01 / 0.0019635 ≈ 5.09. A DNin of zero or below
        /// stores and returns 0 instead of dividing by zero.
        /// </summary>
        public double CalculateV()
        {
            if (DNin > 0)
            {
                V = TotalQ / 60000 / (Math.PI * Math.Pow(DNin / 1000, 2) / 4);
                return V;
            }
            else
            {
                V = 0;
                return 0;
            }
        }

        /// <summary>
        /// Hazen-Williams friction loss: 6.05e5 × TotalL × Q^1.85 / (c^1.85 × DNin^4.87). It uses
        /// TotalL, not L. Example: c 120, DNin 50, TotalL 10 and Q 600 give about 0.63. A DNin of
        /// zero or below gives 0.
        /// </summary>
        public double CalculatePpLost(double c)
        {
            if (DNin > 0)
            {
                // With a sprinkler attached, the sprinkler's Qt replaces TotalQ as the flow.
                if (this.Sprinkler == null)
                {
                    PpLost = 6.05 * Math.Pow(10, 5) / (Math.Pow(c, 1.85) * Math.Pow(DNin, 4.87)) * TotalL * Math.Pow(TotalQ, 1.85);
                }
                else
                {
                    PpLost = 6.05 * Math.Pow(10, 5) / (Math.Pow(c, 1.85) * Math.Pow(DNin, 4.87)) * TotalL * Math.Pow(this.Sprinkler.Qt, 1.85);
                }
            }
            else
            {
                PpLost = 0;
            }

            return PpLost;
        }

        /// <summary>
        /// Node pressure is the sprinkler pressure, plus this segment's loss, plus 0.098 ×
        /// Sprinkler.Elevation. With no sprinkler it returns 0 and leaves PInSprinklerNode
        /// unchanged. Each call also overwrites PpLost.
        /// </summary>
        public double CalculatePInSprinklerNode(double c)
        {
            if (this.Sprinkler == null) return 0;
            PInSprinklerNode = Sprinkler.CalculatedPressureAtSprinkler + CalculatePpLost(c) + 0.098 * Sprinkler.Elevation;

            return PInSprinklerNode;
        }

        /// <summary>
        /// Searches for the sprinkler pressure that makes the node pressure equal p. It nudges
        /// Sprinkler.CalculatedPressureAtSprinkler by 0.00001 per pass and recomputes, so the
        /// attached Sprinkler object is changed in place.
        /// </summary>
        public void SetPInSprinklerNode(double p, double c)
        {
            if (this.Sprinkler == null) return;

            double pInt = CalculatePInSprinklerNode(c);

            // If the loss and elevation terms stay fixed, each pass moves pInt by 0.00001, ten
            // times finer than the 0.0001 tolerance, so it cannot jump past the band. A starting
            // gap of 0.05 then needs about 4990 passes.
            while (Math.Abs(pInt - p) > 0.0001)
            {
                if (pInt > p)
                {
                    Sprinkler.CalculatedPressureAtSprinkler = Sprinkler.CalculatedPressureAtSprinkler - 0.00001;
                }
                else
                {
                    Sprinkler.CalculatedPressureAtSprinkler = Sprinkler.CalculatedPressureAtSprinkler + 0.00001;
                }

                pInt = CalculatePInSprinklerNode(c);
                PInSprinklerNode = pInt;
            }
        }

        /// <summary>
        /// Static-head pressure of 0.098 per unit of BendOrRiserH, stored in Ps. A BendOrRiserH of
        /// 0 gives 0.
        /// </summary>
        public double CalculatePs()
        {
            Ps = 0.098 * BendOrRiserH;

            return Ps;
        }


    }
}
