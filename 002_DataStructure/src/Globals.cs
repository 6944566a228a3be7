/*
 * Holds the shared state of the hydraulic calculation and drawing in static fields, with helpers
 * that look things up in and change that state. `CalculationData` holds the pipe segments, each
 * with start and end IDs, and the lookup, flag and balancing methods all scan it in list order.
 * `GetCFactor` and `GetMinDN` pick pipe values from the section material, the sprinkler type and
 * the active standard. `BalanceNode` walks a path of segments from its last row to its first,
 * carries pressures upstream and raises one sprinkler's pressure in small steps until branch
 * pressures match. The unit, angle, point and BOM helpers serve the drawing code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace DataStructure
{
    public static class Globals
    {
        private static string pumpName = "";
        /// <summary>
        /// The standard is kept twice: as this string, which the equivalent-length lookups compare
        /// against the database rows, and as the enum below, which `GetMinDN` reads. Changing one
        /// does not change the other, so both must be set together.
        /// </summary>
        private static string currentSprinklerStandardString = "PN-EN 12845";
        private static string currentSectionName = "";
        private static int currentSectionID = 0;
        private static SprinklerStandard currentSprinklerStandard = SprinklerStandard.PN_EN_12845;
        private static DWGScale dwgScale = DWGScale._100;
        private static InsertAutoMode insertAutoMode = InsertAutoMode.CompactTheWallSprinklers;
        private static Units dwgUnits = Units.cm;
        private static string typeOfInstallation = "Mokra";
        private static double totalV = 0;
        private static double totalQ = 0;
        private static double totalH = 0;
        private static double totalP = 0;
        private static int sourceID = 0;
        /// <summary>
        /// `BalanceNode` reads this right after each `grCalc.FindSprinklerToChangeValue` call and
        /// uses it as an index into `grCalc.PointList`, so that call must come first.
        /// </summary>
        private static int maxSprinklerID = 0;
        private static string pHash = "CHANGE_ME_PASSWORD";
        private static string sourceDWG = "";
        private static double maximumWaterSpeedInDistributionPipelines = 6.0;
        private static double maximumWaterSpeedInCollectorsPipelines = 6.0;
        private static int maxDN = 0;
        private static Floors floorItems = null;
        private static double divH = 0;
        /// <summary>
        /// Defaults to 120 and is the value `BalanceNode` passes to every pressure-loss and
        /// sprinkler-pressure call.
        /// </summary>
        private static int factorC = 120;
        private static double dNSuctionPipe = 0;
        private static double h = 0;
        private static double lengthSuctionPipe = 0;
        private static List<Armature> equivalentArmatureLengthEmpty = new List<Armature>();
        private static List<Vertices> sprinklersToCalculate = new List<Vertices>();
        private static double calculationPow = 0;
        /// <summary>
        /// The one list of segments that every `GetCalcData…`, `VerifyNode` and `SetIsCalculated`
        /// helper scans in order. Replacing it through the setter swaps what all of them see.
        /// </summary>
        private static List<CalcData> calculationData = new List<CalcData>();
        private static string dwgName = "";
        private static bool drawNodeNumber = true;
        /// <summary>
        /// Each row is a list of strings. `AddToBOMLis` matches rows on indexes 1 to 4, sums index
        /// 6 and keeps the rows sorted by index 1.
        /// </summary>
        private static List<List<string>> bomList = new List<List<string>>();
        

        public static string CompanyName{get;set;}

        /// <summary>
        /// Picks the C factor for the section at `CurrentSectionID`, taken from the global and not
        /// from `pd`. That ID must be set, and must be a valid index into
        /// `pd.SectionItems.SectionList`, before the call. `pt` chooses collector or distribution
        /// material. `DN` is the diameter this segment is compared against.
        /// </summary>
        public static int GetCFactor(ProjectData pd, PipeType pt = PipeType.Collectors, double DN = 0)
        {
            int iDN = 0;
            // Strips "DN" from the section's MaxDN and parses the rest. If the text does not
            // parse, `iDN` stays 0; for example, "DN65" gives 65.
            int.TryParse(pd.SectionItems.SectionList[CurrentSectionID].MaxDN.Replace("DN", ""), out iDN);

            // VdS and PN-EN 12845 share one table: "Stal" gives 120, "Żeliwo" 110, and any other
            // material 140. Standards other than these and NFPA 13 get a flat 120.
            if (pd.Norm == SprinklerStandard.VdS || pd.Norm == SprinklerStandard.PN_EN_12845)
            {
                if (pt == PipeType.Collectors)
                {
                    if (pd.SectionItems.SectionList[CurrentSectionID].CollectorsPipesMaterial.Contains("Stal"))
                        return 120;
                    else if (pd.SectionItems.SectionList[CurrentSectionID].CollectorsPipesMaterial.Contains("Żeliwo"))
                        return 110;
                    else
                        return 140;
                }
                else
                {
                    
                    // Uses `NextTypeOfPipelineMaterial` only when both `DistributionPipesMaterial`
                    // and `TypeOfPipelineJoin` are set and the section's MaxDN is at least `DN`.
                    // For example, MaxDN "DN50" with `DN` 40 takes that material, while `DN` 65
                    // falls to `DistributionPipesMaterial`. With the default `DN` of 0, the first
                    // path is taken whenever the two fields are non-null.
                    if (pd.SectionItems.SectionList[CurrentSectionID].DistributionPipesMaterial != null && pd.SectionItems.SectionList[CurrentSectionID].TypeOfPipelineJoin != null && iDN >= DN)
                    {
                        if (pd.SectionItems.SectionList[CurrentSectionID].NextTypeOfPipelineMaterial.Contains("Stal"))
                            return 120;
                        else if (pd.SectionItems.SectionList[CurrentSectionID].NextTypeOfPipelineMaterial.Contains("Żeliwo"))
                            return 110;
                        else
                            return 140;
                    }
                    else
                    {
                        if (pd.SectionItems.SectionList[CurrentSectionID].DistributionPipesMaterial.Contains("Stal"))
                            return 120;
                        else if (pd.SectionItems.SectionList[CurrentSectionID].DistributionPipesMaterial.Contains("Żeliwo"))
                            return 110;
                        else
                            return 140;
                    }
                }
            }
            else if (pd.Norm == SprinklerStandard.NFPA_13)
            {
                // Under NFPA 13 the material must contain "Stal" and the installation type must
                // also match. "Sucha" gives 100, "Mokra" gives 120, and every other combination,
                // including "Stal" with another type, gives 150.
                if (pt == PipeType.Collectors)
                {
                    if (pd.SectionItems.SectionList[CurrentSectionID].CollectorsPipesMaterial.Contains("Stal") && pd.SectionItems.SectionList[CurrentSectionID].InstallationType == "Sucha")
                        return 100;
                    else if (pd.SectionItems.SectionList[CurrentSectionID].CollectorsPipesMaterial.Contains("Stal") && pd.SectionItems.SectionList[CurrentSectionID].InstallationType == "Mokra")
                        return 120;
                    else
                        return 150;
                }
                else
                {
                    if (pd.SectionItems.SectionList[CurrentSectionID].DistributionPipesMaterial != null && pd.SectionItems.SectionList[CurrentSectionID].TypeOfPipelineJoin != null && iDN >= DN)
                    {
                        if (pd.SectionItems.SectionList[CurrentSectionID].NextTypeOfPipelineMaterial.Contains("Stal") && pd.SectionItems.SectionList[CurrentSectionID].InstallationType == "Sucha")
                            return 100;
                        else if (pd.SectionItems.SectionList[CurrentSectionID].NextTypeOfPipelineMaterial.Contains("Stal") && pd.SectionItems.SectionList[CurrentSectionID].InstallationType == "Mokra")
                            return 120;
                        else
                            return 150;
                    }
                    else
                    {
                        if (pd.SectionItems.SectionList[CurrentSectionID].DistributionPipesMaterial.Contains("Stal") && pd.SectionItems.SectionList[CurrentSectionID].InstallationType == "Sucha")
                            return 100;
                        else if (pd.SectionItems.SectionList[CurrentSectionID].DistributionPipesMaterial.Contains("Stal") && pd.SectionItems.SectionList[CurrentSectionID].InstallationType == "Mokra")
                            return 120;
                        else
                            return 150;
                    }
                }
            }
            else
                return 120;
        }

        /// <summary>
        /// The end ID comes first and the start ID second. Returns the first segment matching both,
        /// or null.
        /// </summary>
        public static CalcData GetCalcDataById(int endID, int startID)
        {
            foreach (CalcData cd in Globals.CalculationData)
            {
                if (cd.EndID == endID && cd.StartID == startID)
                {
                    return cd;
                }
            }
            return null;
        }

        /// <summary>
        /// True only when both axis differences are strictly below `precision`. With 0.001, points
        /// 0.0009 apart on x still count as equal, while points 0.001 apart do not.
        /// </summary>
        public static bool ComparePoints(double x1, double y1, double x2, double y2, double precision = 0.001)
        {
            if (Math.Abs(x1 - x2) < precision && Math.Abs(y1 - y2) < precision)
                return true;
            return false;
        }

        /// <summary>
        /// Collects every segment leaving `startID`, in list order. Returns an empty list, not
        /// null, when there are none. `BalanceNode` compares the branches it gets back by index.
        /// </summary>
        public static List<CalcData> GetCalcDataByStartId(int startID)
        {
            List<CalcData> returnValue = new List<CalcData>();
            foreach (CalcData cd in Globals.CalculationData)
            {
                if (cd.StartID == startID)
                {
                    returnValue.Add(cd);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the first segment ending at `endID` that carries a sprinkler, and skips plain
        /// pipe segments ending there. Returns null when none carries one.
        /// </summary>
        public static CalcData GetSprinklerByEndID(int endID)
        {
            foreach (CalcData cd in Globals.CalculationData)
            {

                if (cd.EndID == endID && cd.Sprinkler != null)
                {
                    return cd;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first segment ending at `endID`, whether or not it has a sprinkler, or null.
        /// </summary>
        public static CalcData GetCalcDataByEndID(int endID)
        {
            foreach (CalcData cd in Globals.CalculationData)
            {
                if (cd.EndID == endID)
                {
                    return cd;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on `StartNumber`, not `StartID`. Returns true when every segment starting at
        /// that number is calculated, and also when no segment starts there.
        /// </summary>
        public static bool VerifyNode(int startNumber)
        {
            foreach (CalcData cd in Globals.CalculationData)
            {
                if (cd.StartNumber == startNumber && !cd.IsCalculated)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A segment matches when either its start ID or its end ID matches, and only the first
        /// such segment in list order is changed. Returns false when nothing matches.
        /// </summary>
        public static bool SetIsCalculated(int startID, int endID, bool isCalculated)
        {
            foreach (CalcData cd in Globals.CalculationData)
            {
                if (cd.StartID == startID || cd.EndID == endID)
                {
                    cd.IsCalculated = isCalculated;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the calculated flag on every segment; `BalanceNode` does this at the start of
        /// each pass.
        /// </summary>
        public static void SetIsCalculatedAll()
        {
            foreach (CalcData cd in Globals.CalculationData)
            {
                cd.IsCalculated = false;
            }
        }

        /// <summary>
        /// Returns the segment with the highest V, or null for an empty list.
        /// </summary>
        public static CalcData GetMaxSpeed()
        {
            if (Globals.calculationData.Count == 0)
                return null;

            int i = 0;
            for (int j = 0; j < Globals.calculationData.Count; j++)
            {
                // The strict comparison keeps the earliest of several equal maxima.
                if (Globals.calculationData[j].V > Globals.calculationData[i].V)
                {
                    i = j;
                }
            }
            return Globals.calculationData[i];
        }

        public static SprinklerStandard CurrentSprinklerStandard
        {
            get { return currentSprinklerStandard; }
            set { currentSprinklerStandard = value; }
        }

        /// <summary>
        /// Exact matches on 10, 15, 20 and 25 give 20, 25, 32 and 40; any other value, such as 12,
        /// gives 25.
        /// </summary>
        public static int GetSprinklerDN(double d)
        {
            if (d == 10)
                return 20;
            else if (d == 15)
                return 25;
            else if (d == 20)
                return 32;
            else if (d == 25)
                return 40;
            else
                return 25;
        }

       

        /// <summary>
        /// K above 160 gives 20. K of 160 or below, including 160 itself, gives 15.
        /// </summary>
        public static int aGetSprinklerDNByK(double k)
        {
            if (k>160)
                return 20;
            else
                return 15;
        }

        public static DWGScale DwgScale
        {
            get { return Globals.dwgScale; }
            set { Globals.dwgScale = value; }
        }

        public static InsertAutoMode InsertAutoMode
        {
            get { return Globals.insertAutoMode; }
            set { Globals.insertAutoMode = value; }
        }

        public static Units DwgUnits
        {
            get { return Globals.dwgUnits; }
            set { Globals.dwgUnits = value; }
        }

        public static string CurrentSectionName
        {
            get { return currentSectionName; }
            set { currentSectionName = value; }
        }

        public static double H
        {
            get { return Globals.h; }
            set { Globals.h = value; }
        }

        /// <summary>
        /// Every row must have at least seven entries, and index 6 must parse as a double in the
        /// current culture.
        /// </summary>
        public static void AddToBOMLis(List<string> item, bool first = false)
        {
            foreach (List<string> bom in Globals.BomList)
            {
                // Rows that match on indexes 1 to 4 are merged: the quantities at index 6 are
                // added and `item` itself is not stored. For example, "5" plus "3" becomes "8".
                if (bom[1] == item[1] && bom[4] == item[4] && bom[2]==item[2] && bom[3]==item[3])
                {
                    double value= double.Parse(bom[6]) + double.Parse(item[6]);
                    bom[6] = value.ToString();                    
                    return;
                }
            }
            // Otherwise the row is inserted before the first row whose index 1 sorts after its
            // own, under culture-aware comparison. Equal keys therefore land after the existing
            // ones, and a key greater than all others goes to the end.
            if (BomList.Count==0)
                BomList.Add(item);
            else
            {
                for (int i = 0; i < BomList.Count; i++)
                {
                    if (string.Compare(BomList[i][1], item[1]) > 0)
                    {
                        BomList.Insert(i, item);
                        return ;
                    }
                }
                BomList.Add(item);
            }
        }

        /// <summary>
        /// Tests whether `testPoint` lies on the segment between the two points, with each point
        /// given as an [x, y] array.
        /// </summary>
        public static bool IntersectWithPoint(double[] startPoint, double[] endPoint, double[] testPoint)
        {
            // This sum is the determinant of the three points, twice the signed area of their
            // triangle, and it is 0 when they are collinear.
            double crossProduct = startPoint[0] * endPoint[1] + endPoint[0] * testPoint[1] + testPoint[0] * startPoint[1]
                - testPoint[0] * endPoint[1] - startPoint[0] * testPoint[1] - endPoint[0] * startPoint[1];
            // The 0.01 limit applies to the area, not to a distance, so on a longer segment a
            // point must lie closer to the line to pass.
            if (Math.Abs(crossProduct) > 0.01)
                return false;

            // The point must also fall within the segment's bounding box widened by 0.01. For
            // example, with start (0,0) and end (10,0), (5,0) passes, while (11,0) is collinear
            // but fails because 11 > 10.01.
            if (Math.Min(startPoint[0], endPoint[0]) <= testPoint[0] + 0.01 && testPoint[0] <= Math.Max(startPoint[0], endPoint[0]) + 0.01
                && Math.Min(startPoint[1], endPoint[1]) <= testPoint[1] + 0.01 && testPoint[1] <= Math.Max(startPoint[1], endPoint[1]) + 0.01)
                return true;
            return false;
        }

        /// <summary>
        /// `pathArray` holds one row per segment, as [startID, endID]. Nothing runs unless `reCalc`
        /// is passed as true. Each pass of the while loop makes two sweeps over the path, from its
        /// last row to its first. The first sweep only carries pressures upstream. The second does
        /// the same and then compares branches at junctions. Any adjustment sets `reCalc` and
        /// restarts a full pass, and there is no pass limit.
        /// </summary>
        public static bool BalanceNode(Gh grCalc, int[,] pathArray, bool reCalc)
        {
            // Each adjustment raises the chosen sprinkler's pressure by this step. For example, a
            // gap of 0.0005 between branches needs several passes to close below 0.0002.
            double deltaPressure = 0.0001;
            while (reCalc == true)
            {
                reCalc = false;
                // Calculated flags are cleared so that `VerifyNode` in the second sweep sees only
                // the segments reached during this pass.
                Globals.SetIsCalculatedAll();
                string path = "";
                // `Length / 2` is the row count for a two-column array. Walking from the last row
                // means downstream segments are set before the ones that feed them.
                for (int i = pathArray.Length / 2 - 1; i >= 0; i--)
                {
                    // A row with no matching segment is skipped without changing anything.
                    CalcData cd = GetCalcDataById(pathArray[i, 1], pathArray[i, 0]);
                    if (cd == null)
                        continue;
                    path += cd.StartNumber.ToString() + "->" + cd.EndNumber.ToString() + "|";
                    // A pipe segment takes its flow from `grCalc.BforFlow` at its end node, while
                    // a sprinkler segment takes its sprinkler's `Qt`.
                    if (cd.Sprinkler == null)
                        cd.TotalQ = grCalc.BforFlow(cd.EndID);
                    else
                        cd.TotalQ = cd.Sprinkler.Qt;

                    // The end node holds a sprinkler. With nothing further downstream, the segment
                    // starts from the sprinkler's own pressure, and its start pressure is that
                    // pressure plus the pipe loss.
                    CalcData sprinklerCalcData = GetSprinklerByEndID(cd.EndID);
                    if (sprinklerCalcData != null)
                    {
                        double currentPressure = sprinklerCalcData.CalculatePInSprinklerNode(FactorC);
                        if (grCalc.slistEl[cd.EndID].Count == 0)
                        {
                            cd.PpEnd = currentPressure;
                            cd.CalculatePpLost(FactorC);
                            cd.PpStart = cd.PpEnd + cd.PpLost;
                            cd.IsCalculated = true;
                        }
                        else
                        {
                            cd.PpEnd = currentPressure;
                            cd.CalculatePpLost(FactorC);
                            cd.PpStart = cd.PpEnd + cd.PpLost;
                            // The downstream segment is the one to the first entry of
                            // `grCalc.slistEl` at the end node. If its start pressure differs from
                            // this node's pressure by more than 0.0002, the sprinkler node is
                            // reset to that pressure. Then `Qt` and the flow are recomputed so
                            // that the loss below uses the new values.
                            CalcData prevCalcData = GetCalcDataById(grCalc.slistEl[cd.EndID][0].ID, cd.EndID);
                            if (prevCalcData != null)
                            {
                                if (Math.Abs(cd.PpEnd - prevCalcData.PpStart) > 0.0002)
                                {
                                    sprinklerCalcData.SetPInSprinklerNode(prevCalcData.PpStart, FactorC);
                                    sprinklerCalcData.Sprinkler.SetQt();
                                    cd.TotalQ = grCalc.BforFlow(cd.EndID);
                                    cd.PpEnd = sprinklerCalcData.PInSprinklerNode;
                                }
                            }
                            cd.CalculatePpLost(FactorC);
                            cd.PpStart = cd.PpEnd + cd.PpLost;
                            cd.IsCalculated = true;
                        }
                    }
                    else
                    {
                        // A node without a sprinkler takes its end pressure from the downstream
                        // segment's start pressure and adds pipe loss plus `Ps`. The segment stays
                        // uncalculated when no downstream segment is found.
                        CalcData prevCalcData = null;
                        if (grCalc.slistEl[cd.EndID].Count > 0)
                            prevCalcData = GetCalcDataById(grCalc.slistEl[cd.EndID][0].ID, cd.EndID);
                        if(prevCalcData!=null)
                        {
                            cd.PpEnd =prevCalcData.PpStart;
                            cd.TotalQ = grCalc.BforFlow(cd.EndID);
                            cd.CalculatePpLost(FactorC);
                            cd.CalculatePs();
                            cd.PpStart = cd.PpEnd + cd.PpLost + cd.Ps;
                            cd.IsCalculated = true;
                        }
                    }


                }
                path += ".";
                // The second sweep repeats the carrying of pressures and adds the junction checks.
                // Each check that fires leaves this for loop, and the while loop then starts
                // again.
                for (int i = pathArray.Length / 2 - 1; i >= 0; i--)
                {
                    CalcData cd = GetCalcDataById(pathArray[i, 1], pathArray[i, 0]);
                    if (cd == null)
                        continue;
                    if (cd.Sprinkler == null)
                        cd.TotalQ = grCalc.BforFlow(cd.EndID);
                    else
                        cd.TotalQ = cd.Sprinkler.Qt;

                    CalcData sprinklerCalcData = GetSprinklerByEndID(cd.EndID);
                    if (sprinklerCalcData != null)
                    {
                        double currentPressure = sprinklerCalcData.CalculatePInSprinklerNode(FactorC);
                        if (grCalc.slistEl[cd.EndID].Count == 0)
                        {
                            cd.PpEnd = currentPressure;
                            cd.CalculatePpLost(FactorC);
                            cd.PpStart = cd.PpEnd + cd.PpLost;
                            cd.IsCalculated = true;
                            // At a node with exactly two branches where both segments leaving it
                            // are found, the branch with the lower start pressure has a sprinkler
                            // raised. For example, 1.0005 against 1.0000 raises the sprinkler
                            // found from branch [1].
                            if (grCalc.slistEl[cd.StartID].Count == 2)
                            {                                
                                List<CalcData> cdList = GetCalcDataByStartId(cd.StartID);
                                if (cdList.Count == 2)
                                {
                                    if (Math.Abs(cdList[0].PpStart - cdList[1].PpStart) > 0.0002)
                                    {
                                        if (cdList[0].PpStart > cdList[1].PpStart)
                                        {
                                            // The sprinkler to raise is found from the lower
                                            // branch's end ID and read back through
                                            // `MaxSprinklerID`. `SetQt` then updates its flow for
                                            // the next pass.
                                            grCalc.FindSprinklerToChangeValue(cdList[1].EndID);
                                            int id = Globals.MaxSprinklerID;
                                            grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler = grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler + deltaPressure;
                                            grCalc.PointList[id].sSprinkler.SetQt();
                                            reCalc = true;
                                            break;
                                        }
                                        else
                                        {
                                            grCalc.FindSprinklerToChangeValue(cdList[0].EndID);
                                            int id = Globals.MaxSprinklerID;
                                            grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler = grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler + deltaPressure;
                                            grCalc.PointList[id].sSprinkler.SetQt();
                                            reCalc = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            cd.PpEnd = currentPressure;
                            cd.CalculatePpLost(FactorC);
                            cd.PpStart = cd.PpEnd + cd.PpLost;
                            CalcData prevCalcData = GetCalcDataById(grCalc.slistEl[cd.EndID][0].ID, cd.EndID);
                            if (prevCalcData != null)
                            {
                                if (Math.Abs(cd.PpEnd - prevCalcData.PpStart) > 0.0002)
                                {
                                    sprinklerCalcData.SetPInSprinklerNode(prevCalcData.PpStart, FactorC);
                                    sprinklerCalcData.Sprinkler.SetQt();
                                    cd.TotalQ = grCalc.BforFlow(cd.EndID);
                                    cd.PpEnd = sprinklerCalcData.PInSprinklerNode;
                                }
                                List<CalcData> cdList = GetCalcDataByStartId(cd.StartID);
                                // This check applies only when neither of the two branches carries
                                // a sprinkler itself; a sprinkler branch is set by the code above
                                // instead.
                                if (cdList.Count == 2 && cdList[0].Sprinkler == null && cdList[1].Sprinkler == null)
                                { 
                                    if (Math.Abs(cdList[0].PpStart - cdList[1].PpStart) > 0.0002)
                                    {
                                        if (cdList[0].PpStart > cdList[1].PpStart)
                                        {
                                            grCalc.FindSprinklerToChangeValue(cdList[1].EndID);
                                            int id = Globals.MaxSprinklerID;
                                            grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler = grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler + deltaPressure;
                                            grCalc.PointList[id].sSprinkler.SetQt();
                                            reCalc = true;
                                            break;
                                        }
                                        else
                                        {
                                            grCalc.FindSprinklerToChangeValue(cdList[0].EndID);
                                            int id = Globals.MaxSprinklerID;
                                            grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler = grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler + deltaPressure;
                                            grCalc.PointList[id].sSprinkler.SetQt();
                                            reCalc = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            cd.CalculatePpLost(FactorC);
                            cd.PpStart = cd.PpEnd + cd.PpLost;
                            cd.IsCalculated = true;
                        }
                    }
                    else
                    {
                        CalcData prevCalcData = null;
                        if (grCalc.slistEl[cd.EndID].Count > 0)
                            prevCalcData = GetCalcDataById(grCalc.slistEl[cd.EndID][0].ID, cd.EndID);
                        if (prevCalcData != null)
                        {
                            cd.PpEnd = prevCalcData.PpStart;
                            cd.TotalQ = grCalc.BforFlow(cd.EndID);
                            cd.CalculatePpLost(FactorC);
                            cd.CalculatePs();
                            cd.PpStart = cd.PpEnd + cd.PpLost + cd.Ps;
                            cd.IsCalculated = true;
                        }

                        // Plain junctions are compared only once every segment leaving the start
                        // node number has been calculated in this sweep, so the values compared
                        // all come from the current sweep.
                        bool verified = Globals.VerifyNode(cd.StartNumber);
                        if (verified && grCalc.slistEl[cd.StartID].Count > 1)
                        {
                            List<CalcData> cdList = GetCalcDataByStartId(cd.StartID);
                            // Two branches use a wider tolerance of 0.0009. A gap of 0.0005 passes
                            // here, though it would trigger the 0.0002 checks elsewhere.
                            if(cdList.Count==2 && Math.Abs(cdList[0].PpStart - cdList[1].PpStart) > 0.0009)
                            {
                                if (cdList[0].PpStart > cdList[1].PpStart)
                                {
                                    grCalc.FindSprinklerToChangeValue(cdList[1].EndID);
                                    int id = Globals.MaxSprinklerID;
                                    grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler = grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler + deltaPressure;
                                    grCalc.PointList[id].sSprinkler.SetQt();
                                    reCalc = true;
                                    break;
                                }
                                else
                                {
                                    grCalc.FindSprinklerToChangeValue(cdList[0].EndID);
                                    int id = Globals.MaxSprinklerID;
                                    grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler = grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler + deltaPressure;
                                    grCalc.PointList[id].sSprinkler.SetQt();
                                    reCalc = true;
                                    break;
                                }
                            }
                            else if (cdList.Count == 3)
                            {
                                // With three branches, the pair [0] and [1] is checked first, and
                                // the pair [1] and [2] only when the first pair agrees. Branches
                                // [0] and [2] are never compared directly.
                                if (Math.Abs(cdList[0].PpStart - cdList[1].PpStart) > 0.0002)
                                {
                                    if (cdList[0].PpStart > cdList[1].PpStart)
                                    {
                                        grCalc.FindSprinklerToChangeValue(cdList[1].EndID);
                                        int id = Globals.MaxSprinklerID;
                                        grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler = grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler + deltaPressure;
                                        grCalc.PointList[id].sSprinkler.SetQt();
                                        reCalc = true;
                                        break;
                                    }
                                    else
                                    {
                                        grCalc.FindSprinklerToChangeValue(cdList[0].EndID);
                                        int id = Globals.MaxSprinklerID;
                                        grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler = grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler + deltaPressure;
                                        grCalc.PointList[id].sSprinkler.SetQt();
                                        reCalc = true;
                                        break;
                                    }
                                }
                                else if (Math.Abs(cdList[1].PpStart - cdList[2].PpStart) > 0.0002)
                                {
                                    if (cdList[1].PpStart > cdList[2].PpStart)
                                    {
                                        grCalc.FindSprinklerToChangeValue(cdList[2].EndID);
                                        int id = Globals.MaxSprinklerID;
                                        grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler = grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler + deltaPressure;
                                        grCalc.PointList[id].sSprinkler.SetQt();
                                        reCalc = true;
                                        break;
                                    }
                                    else
                                    {
                                        grCalc.FindSprinklerToChangeValue(cdList[1].EndID);
                                        int id = Globals.MaxSprinklerID;
                                        grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler = grCalc.PointList[id].sSprinkler.CalculatedPressureAtSprinkler + deltaPressure;
                                        grCalc.PointList[id].sSprinkler.SetQt();
                                        reCalc = true;
                                        break;
                                    }
                                }
                                
                            }
                        }
                    }
                }
            }
            // The loop ends only after a pass in which `reCalc` stays false, so the returned value
            // is false every time.
            return reCalc;
        }

        public static double TotalV
        {
            get { return totalV; }
            set { totalV = value; }
        }

        public static double TotalQ
        {
            get { return totalQ; }
            set { totalQ = value; }
        }

        public static double TotalH
        {
            get { return totalH; }
            set { totalH = value; }
        }

        public static int SourceID
        {
            get { return sourceID; }
            set { sourceID = value; }
        }

        /// <summary>
        /// Caps the configured speed by sprinkler count: up to 4 sprinklers gives at most 4, 5 or 6
        /// gives at most 5, and more gives the setting unchanged. For example, a setting of 6 with
        /// 5 sprinklers gives 5, while a setting of 3 gives 3 for any count.
        /// </summary>
        public static double GetMaximumWaterSpeedInDistributionPipelines(int sprinklerCount)
        {
            if (sprinklerCount <= 4)
                return Math.Min(MaximumWaterSpeedInDistributionPipelines, 4);
            else if (sprinklerCount <= 6)
                return Math.Min(MaximumWaterSpeedInDistributionPipelines, 5);
            else
                return MaximumWaterSpeedInDistributionPipelines;
        }

        public static double MaximumWaterSpeedInDistributionPipelines
        {
            get { return maximumWaterSpeedInDistributionPipelines; }
            set { maximumWaterSpeedInDistributionPipelines = value; }
        }

        /// <summary>
        /// Uses the same count bands as the distribution version, applied to the collector setting.
        /// </summary>
        public static double GetMaximumWaterSpeedInCollectorsPipeliness(int sprinklerCount)
        {
            if (sprinklerCount <= 4)
                return Math.Min(MaximumWaterSpeedInCollectorsPipelines, 4);
            else if (sprinklerCount <= 6)
                return Math.Min(MaximumWaterSpeedInCollectorsPipelines, 5);
            else
                return MaximumWaterSpeedInCollectorsPipelines;
        }

        public static double MaximumWaterSpeedInCollectorsPipelines
        {
            get { return maximumWaterSpeedInCollectorsPipelines; }
            set { maximumWaterSpeedInCollectorsPipelines = value; }
        }

        /// <summary>
        /// `GetCFactor` uses this as an index into the section list, so it must stay within that
        /// list's range.
        /// </summary>
        public static int CurrentSectionID
        {
            get { return currentSectionID; }
            set { currentSectionID = value; }
        }

        public static string TypeOfInstallation
        {
            get { return typeOfInstallation; }
            set { typeOfInstallation = value; }
        }

        public static int MaxDN
        {
            get { return maxDN; }
            set { maxDN = value; }
        }

        /// <summary>
        /// The type is compared in upper case, so case does not matter. The "CMSA" and "ESFR"
        /// checks come before "HH", and "HH" only needs to appear somewhere in the type.
        /// </summary>
        public static int GetMinDN(string sprinklerType, bool isLoop, bool isCollector)
        {
            if (isLoop)
            {
                if (isCollector)
                {
                    if (Globals.CurrentSprinklerStandard == SprinklerStandard.PN_EN_12845)
                    {
                        if (sprinklerType.ToUpper() == "CMSA")
                            return 80;
                        else if (sprinklerType.ToUpper() == "ESFR")
                            return 100;
                        else if (sprinklerType.ToUpper().Contains("HH"))
                            return 80;
                        else return 50;
                    }
                    else if (Globals.CurrentSprinklerStandard == SprinklerStandard.VdS)
                    {
                        if (sprinklerType.ToUpper() == "CMSA")
                            return 80;
                        else if (sprinklerType.ToUpper() == "ESFR")
                            return 100;
                        else if (sprinklerType.ToUpper().Contains("HH"))
                            return 80;
                        else return 50;
                    }
                    else if (Globals.CurrentSprinklerStandard == SprinklerStandard.NFPA_13)
                    {
                        if (sprinklerType.ToUpper() == "CMSA")
                            return 80;
                        else if (sprinklerType.ToUpper() == "ESFR")
                            return 100;
                        else if (sprinklerType.ToUpper() == "EH1" || sprinklerType.ToUpper() == "EH2")
                            return 80;
                        else return 50;
                    }
                }
                else
                {
                    if (Globals.CurrentSprinklerStandard == SprinklerStandard.PN_EN_12845)
                    {
                        if (sprinklerType.ToUpper() == "ESFR")
                            return 40;
                        else return 32;
                    }
                    else if (Globals.CurrentSprinklerStandard == SprinklerStandard.VdS)
                    {
                        if (sprinklerType.ToUpper() == "ESFR")
                            return 40;
                        else return 32;
                    }
                    else if (Globals.CurrentSprinklerStandard == SprinklerStandard.NFPA_13)
                    {
                        if (sprinklerType.ToUpper() == "ESFR")
                            return 40;
                        else return 32;
                    }
                }

            }
            else
            {
                // A non-loop collector gives 50 under every standard and is the only path that
                // never reads `sprinklerType`.
                if (isCollector == true)
                    return 50;
                else
                {
                    if (Globals.CurrentSprinklerStandard == SprinklerStandard.PN_EN_12845)
                    {
                        if (sprinklerType.ToUpper() == "CMSA" || sprinklerType.ToUpper() == "ESFR")
                            return 32;
                        else return 25;
                    }
                    else if (Globals.CurrentSprinklerStandard == SprinklerStandard.VdS)
                    {
                        // VdS differs from the other two here: "CMSA" gives 25, not 32.
                        if (sprinklerType.ToUpper() == "ESFR")
                            return 32;
                        else return 25;
                    }
                    else if (Globals.CurrentSprinklerStandard == SprinklerStandard.NFPA_13)
                    {
                        if (sprinklerType.ToUpper() == "CMSA" || sprinklerType.ToUpper() == "ESFR")
                            return 32;
                        else return 25;
                    }
                }
            }
            // Reached when the standard is none of the three handled above, on both loop paths and
            // on the non-loop branch path.
            return 0;
        }

        /// <summary>
        /// Scales a length to millimetres: cm is multiplied by 10 and m by 1000, so 25 cm gives
        /// 250. Any other unit passes through unchanged.
        /// </summary>
        public static double ConvertLengthByUnit(double inValue)
        {
            if (Globals.DwgUnits == DataStructure.Units.cm)
                return inValue * 10;
            else if (Globals.DwgUnits == DataStructure.Units.m)
                return inValue * 1000;
            else
                return inValue;
        }

        /// <summary>
        /// Uses the squares of the length factors, so 2 m² gives 2,000,000 and 3 cm² gives 300.
        /// </summary>
        public static double ConvertAreaByUnit(double inValue)
        {
            if (Globals.DwgUnits == DataStructure.Units.cm)
                return inValue * 10 * 10;
            else if (Globals.DwgUnits == DataStructure.Units.m)
                return inValue * 1000 * 1000;
            else
                return inValue;
        }

        /// <summary>
        /// False gives a single space, not an empty string, so both results are one character long.
        /// </summary>
        public static string GetXFromBool(bool input)
        {
            if (input == true)
                return "X";
            else
                return " ";
        }

        /// <summary>
        /// Returns the turn between direction p1→p2 and direction p2→p3 in degrees, from 0 to 180.
        /// A straight run gives 0 and a full reversal gives 180.
        /// </summary>
        public static double GetAngle(double p1X, double p1Y, double p2X, double p2Y, double p3X, double p3Y)
        {
            // If any two points coincide, a direction is undefined, so the method returns 0.
            if((p1X==p2X && p1Y==p2Y)|| (p1X == p3X && p1Y == p3Y)|| (p2X == p3X && p2Y == p3Y))
                return 0.0;

            double angle1 = Math.Atan2(p2Y - p1Y, p2X - p1X);
            double angle2 = Math.Atan2(p3Y - p2Y, p3X - p2X);
            double toDegrees = 180 / Math.PI;
            // Taking `Atan` of `Tan` folds the difference into a range of plus or minus 90°. For
            // example, a raw difference of −135° gives 45.
            double result = Math.Abs((Math.Atan(Math.Tan(angle1 - angle2)) * toDegrees));
            // When the raw difference lies from 90.5° to 269.5°, the folded value is mirrored. For
            // example, p1 (0,0), p2 (1,0), p3 (0,1) gives 180 − 45 = 135. A raw 340° falls outside
            // that band and stays folded at 20.
            if (!(Math.Abs(angle1 * toDegrees - angle2 * toDegrees) < 90.5) && !(Math.Abs(angle1 * toDegrees - angle2 * toDegrees) > 269.5))
                result = 180 - result;

            // Rounding to 7 places removes floating-point noise, such as a right angle coming out
            // just below 90.
            return Math.Abs(Math.Round(result, 7));
        }

        /// <summary>
        /// Returns the column for `c` from the first database row that matches angle, standard
        /// string, name and diameter. The row's `NominalDiameter` only needs to contain `d`. A
        /// matching row with a `c` other than 100 to 150 in steps of 10 returns nothing, and the
        /// scan moves on.
        /// </summary>
        public static double GetEquivalentPipeLength(int angle, int c, string name, string d)
        {
            foreach (EquivalentLength eql in LIFEcadDatabase.EquivalentLengthDB.EquivalentLengthList)
            {
                if (eql.Angle == angle && eql.Standard == Globals.CurrentSprinklerStandardString && eql.Name == name && eql.NominalDiameter.Contains(d))
                {
                    if (c == 100)
                        return eql.EquivalentForCValue100;
                    else if (c == 110)
                        return eql.EquivalentForCValue110;
                    else if (c == 120)
                        return eql.EquivalentForCValue120;
                    else if (c == 130)
                        return eql.EquivalentForCValue130;
                    else if (c == 140)
                        return eql.EquivalentForCValue140;
                    else if (c == 150)
                        return eql.EquivalentForCValue150;
                }
            }
            // Returns 0 when nothing matches, which callers cannot tell apart from a stored length
            // of 0.
            return 0;
        }

        /// <summary>
        /// Matches by block name against `Dwg` and ignores angle, unlike the pipe lookup.
        /// </summary>
        public static double GetEquivalentArmatureLength(int c, string blockName, string d)
        {
            foreach (EquivalentLength eql in LIFEcadDatabase.EquivalentLengthDB.EquivalentLengthList)
            {
                if (eql.Standard == Globals.CurrentSprinklerStandardString && eql.Dwg == blockName && eql.NominalDiameter.Contains(d))
                {
                    if (c == 100)
                        return eql.EquivalentForCValue100;
                    else if (c == 110)
                        return eql.EquivalentForCValue110;
                    else if (c == 120)
                        return eql.EquivalentForCValue120;
                    else if (c == 130)
                        return eql.EquivalentForCValue130;
                    else if (c == 140)
                        return eql.EquivalentForCValue140;
                    else if (c == 150)
                        return eql.EquivalentForCValue150;
                }
            }
            // Returns −1 when nothing matches, so callers can tell a missing fitting from a length
            // of 0.
            return -1;
        }

        public static string CurrentSprinklerStandardString
        {
            get { return currentSprinklerStandardString; }
            set { currentSprinklerStandardString = value; }
        }

        public static double LengthSuctionPipe
        {
            get { return lengthSuctionPipe; }
            set { lengthSuctionPipe = value; }
        }

        public static Floors FloorItems
        {
            get { return floorItems; }
            set { floorItems = value; }
        }

        public static double DivH
        {
            get { return divH; }
            set { divH = value; }
        }

        /// <summary>
        /// `BalanceNode` passes this value to every pressure-loss call; changing it between passes
        /// mixes values in one result.
        /// </summary>
        public static int FactorC
        {
            get { return factorC; }
            set { factorC = value; }
        }

        public static double DNSuctionPipe
        {
            get { return dNSuctionPipe; }
            set { dNSuctionPipe = value; }
        }

        public static List<Armature> EquivalentArmatureLengthEmpty
        {
            get { return equivalentArmatureLengthEmpty; }
            set { equivalentArmatureLengthEmpty = value; }
        }

        public static List<Vertices> SprinklersToCalculate
        {
            get { return sprinklersToCalculate; }
            set { sprinklersToCalculate = value; }
        }

        public static double TotalP
        {
            get { return totalP; }
            set { totalP = value; }
        }

        public static string DwgName
        {
            get { return dwgName; }
            set { dwgName = value; }
        }

        public static List<List<string>> BomList
        {
            get { return bomList; }
            set { bomList = value; }
        }

        public static string SourceDWG
        {
            get { return sourceDWG; }
            set { sourceDWG = value; }
        }

        public static List<CalcData> CalculationData
        {
            get { return calculationData; }
            set { calculationData = value; }
        }

        public static double CalculationPow
        {
            get { return calculationPow; }
            set { calculationPow = value; }
        }

        public static int MaxSprinklerID
        {
            get { return maxSprinklerID; }
            set { maxSprinklerID = value; }
        }

        public static bool DrawNodeNumber
        {
            get { return drawNodeNumber; }
            set { drawNodeNumber = value; }
        }

        public static string PHash
        {
            get { return pHash; }
            set { pHash = value; }
        }

        public static string PumpName
        {
            get { return pumpName; }
            set { pumpName = value; }
        }
    }
}
