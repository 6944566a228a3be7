/*
 * Runs a sprinkler calculation over a network of points and neighbour lists, and joins per-drawing
 * networks into one. Calculate marks the selected sprinklers and searches routes from
 * Globals.SourceID. It builds a second object from gg.dG and fills each Globals.CalculationData
 * entry with heights, pipe material, C-factor, inside diameter, pressures and velocity. It can
 * also insert node-number blocks, and it ends by setting Globals.TotalQ and Globals.TotalP.
 * ConnectDWG appends every later element of a list onto the first with offset IDs, then links
 * risers that share a name across consecutive drawings.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using NLog;
using DataStructure;
using GcadVbaLib;

namespace LifeCADgscad22x64
{
    public partial class commCAD : Bridge.IBridgeCAD
    {
        /// <summary>
        /// Order matters: gCopy is deduplicated and run through BforDiameter before
        /// gr.BforDiameter, which receives gCopy and pd. BalanceNode needs the path and the filled
        /// CalculationData.
        /// </summary>
        private void Calculate(ProjectData pd, GcadApplication g, Gh gg, Gh gCopy)
        {
            Gh gr;
            string DWGshortName;
            int cDN;
            int[,] path;
            bool needBoth = true;

            // This first pass writes the found point ID into each sprinkler's ID and sets W to 2
            // on every neighbour entry with that ID. FindMaxSprinklerInCalculateArea reads these
            // IDs later. A sprinkler that cannot be found only gets a message.
            foreach (Vertices vs in Globals.SprinklersToCalculate)
            {
                int pID = GetPointID(gg.PointList, vs);
                if (pID < 0)
                {
                    Print("Nie znaleźiono tryskacza w polu obliczeniowym");
                }
                else
                {
                    vs.ID = pID;
                    for (int i = 0; i < gg.slistEl.Count; i++)
                    {
                        foreach (Vertices v in gg.slistEl[i])
                        {
                            if (v.ID == pID)
                            {
                                v.W = 2;
                            }
                        }
                    }
                }
            }

            // This second pass repeats the lookup and runs SPPointToPoint from the source to each
            // found sprinkler. A sprinkler that cannot be found is reported again here.
            foreach (Vertices vs in Globals.SprinklersToCalculate)
            {
                int pID = GetPointID(gg.PointList, vs);
                if (pID < 0)
                {
                    Print("Nie znaleźiono tryskacza w polu obliczeniowym");
                }
                else
                {
                    gg.SPPointToPoint(Globals.SourceID, pID, false, true);

                }
            }

            gg.BforDiameter(Globals.SourceID, false, null, null);
            gg.DiGhConvert();
            gg.pointListToCheck.Reverse();
            // gr shares its neighbour, line and pipe lists with gg by reference, so later changes
            // through gr also show through gg.
            gr = new Gh(gg.dG.PointList);
            gr.slistEl = gg.dG.slistEl;
            gr.LineList = gg.LineList;
            gr.PipeList = gg.PipeList;
            gCopy.RemoveDuplicatesFromList();
            gCopy.BforDiameter(Globals.SourceID, false, null, null);
            gr.RemoveDuplicatesFromList();
            gr.BforDiameter(Globals.SourceID, true, gCopy, pd);

            string pa = configData.GetDWGPath("LIFEcad_number_s");
            DWGshortName = pa + Globals.DwgScale + ".dwg";
            SetActiveLayer("LIFEcad_spr_calculate");

            cDN = 0;
            // For example, MaxDN "DN50" becomes "50" and then 50. If parsing fails, cDN is 0, and
            // SetPipeMaterial then treats every supply segment with DN above 0 as larger than the
            // section maximum.
            int.TryParse(pd.SectionItems.SectionList[Globals.CurrentSectionID].MaxDN.Replace("DN", ""), out cDN);
            foreach (Vertices v in gr.PointList)
            {
                if (v.sSprinkler != null)
                {
                    foreach (Vertices vs in Globals.SprinklersToCalculate)
                    {
                        // Coordinates count as equal within 0.001. The break stops after the first
                        // matching selected sprinkler.
                        if (Globals.ComparePoints(v.X, v.Y, vs.X, vs.Y, 0.001))
                        {
                            v.sSprinkler.SetDefaultQtAndPressure();
                            break;
                        }
                    }
                }
            }

            foreach (CalcData d in Globals.CalculationData)
            {
                d.StartNumber = gr.PointList[d.StartID].Number;
                PipeType pType = gg.GetPipeType(gr.PointList[d.EndID].X, gr.PointList[d.EndID].Y, gr.PointList[d.StartID].X, gr.PointList[d.StartID].Y, d.DWG);
                // A sloped riser start with positive H on an RC pipe becomes a main pipe in both
                // pType, which drives the material, and d.PType, which drives the C-factor.
                if (pType == PipeType.RCPipe && d.H > 0 && d.ElemetType == ElemetType.SlopedRiserStart)
                {
                    pType = PipeType.MainPipe;
                    d.PType = PipeType.MainPipe;
                }

                d.BlockName = d.BlockName + d.GetBlockShortName(gr.PointList[d.StartID].BlockName);
                // An empty block name zeroes EL.
                if (d.BlockName == "")
                {
                    d.EL = 0;
                }

                int fID = pd.GetFloorIDByDwg(d.DWG);
                // This turns H from floor-relative to absolute. For example, H 3.0 on a floor at
                // ordinate 4.5 gives 7.5.
                d.H = d.H + pd.FloorItems.FloorList[fID].OrdinateFloor;
                double endH = d.EndH;
                try
                {
                    // A segment with positive EndH whose ends lie in different drawings is treated
                    // as rising from floor fID to fID+1. If no next floor exists, indexing fID+1
                    // throws, and the catch adds this floor's ordinate to the saved EndH instead.
                    if (pd.FloorItems.FloorList.Count >= fID && d.EndH > 0 && gr.PointList[d.StartID].DWG != gr.PointList[d.EndID].DWG)
                    {
                        if (d.ElemetType != ElemetType.MainRiser)
                            d.H = pd.FloorItems.FloorList[fID].DefaultPipelineOrdinate;
                        d.EndH = d.EndH + pd.FloorItems.FloorList[fID + 1].OrdinateFloor;
                        d.BendOrRiserH = d.L;
                        if (Globals.CalculationData.Count > 2)
                        {
                            CalcData prevCD = null;
                            // prevCD stays null when the end node has no neighbours, and the riser
                            // then keeps the heights it has.
                            if (gr.slistEl[d.EndID].Count > 0)
                            {
                                prevCD = Globals.GetCalcDataByEndID(d.StartID);
                            }
                            if (prevCD != null)
                            {
                                // The riser continues from the end height of the segment ending at
                                // its start node. For example, prevCD.EndH 7.5 and L 3.0 give H
                                // 7.5 and EndH 10.5.
                                d.H = prevCD.EndH;
                                d.EndH = d.H + d.L;
                            }
                        }
                    }
                    else
                    {
                        d.EndH = d.EndH + pd.FloorItems.FloorList[fID].OrdinateFloor;
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex.Message);
                    d.EndH = endH + pd.FloorItems.FloorList[fID].OrdinateFloor;
                }

                // The material is set first because the C-factor and inside-diameter lookups read
                // PMaterial and PConnType. PMaterial is shortened only afterwards, since the
                // diameter lookup uses the full name.
                SetPipeMaterial(pd, cDN, d, pType);
                d.CFactor = Globals.GetCFactor(pd, d.PType, d.DN);
                if (d.DN > 0)
                {
                    // When DN is 0 or less, the lookup is skipped and DNin keeps its previous
                    // value.
                    d.DNin = GetInsidePipeDiameter("DN " + d.DN, d.PMaterial, d.PConnType);
                }
                d.PMaterial = d.GetPipeMaterialShortName(d.PMaterial);
                if (d.Sprinkler != null)
                {
                    d.Sprinkler.SetDefaultQtAndPressure();
                }
            }
            path = gr.BforPath(Globals.SourceID);

            foreach (Vertices v in gr.PointList)
            {
                if (v.IsBend) Print("BID = " + v.ID);
            }

            gr.RemoveDuplicatesFromList();

            needBoth = true;
            // BalanceNode walks the path from the source. needBoth is reset to true so every call
            // starts from the same flag.
            needBoth = Globals.BalanceNode(gr, path, needBoth);

            foreach (CalcData d in Globals.CalculationData)
            {
                if (d.Sprinkler != null)
                {
                    // The start pressure is the sprinkler pressure plus the loss plus the static
                    // term 0.098 times the elevation. For example, PpEnd 0.5, PpLost 0.02 and
                    // elevation 1 give Ps 0.098 and PpStart 0.618.
                    d.PpEnd = d.Sprinkler.CalculatedPressureAtSprinkler;
                    d.Ps = 0.098 * d.Sprinkler.Elevation;
                    d.PpStart = d.PpEnd + d.PpLost + d.Ps;
                    d.TotalQ = d.Sprinkler.Qt;
                }
                d.CalculateV();
            }

            if (Globals.DrawNodeNumber)
            {
                for (int i = 0; i < gr.PointList.Count; i++)
                {
                    // Points are grouped by drawing name. The drawing is opened and the layer set
                    // again whenever a point belongs to a drawing other than the active one.
                    if (gr.PointList[i].DWG != g.ActiveDocument.Name)
                    {
                        OpenFile(gr.PointList[i].DWG);
                        SetActiveLayer("LIFEcad_spr_calculate");
                    }
                    if (gr.PointList[i].Number > 0)
                    {
                        Hashtable h = new Hashtable();
                        h["NO"] = gr.PointList[i].Number.ToString();
                        if (gr.PointList[i].SubNumber > 0)
                        {
                            h["SUB_NO"] = gr.PointList[i].SubNumber.ToString();
                        }
                        // The block scale depends on drawing units: 0.8 by default, 8 for feet and
                        // 0.007 for meters.
                        double scale = 0.8;
                        if (Globals.DwgUnits == Units.Foot) scale = 8;
                        if (Globals.DwgUnits == Units.Meter) scale = 0.007;
                        GcadBlockReference eq = InsertBlock(g, DWGshortName, new double[] { gr.PointList[i].X, gr.PointList[i].Y, gr.PointList[i].Z }, 0);
                        if (eq != null)
                        {
                            eq.ScaleEntity(eq.InsertionPoint, scale);
                        }
                        SetupAttribs(eq, h);
                    }
                }
            }

            // ccID is the last RiserEnd index among the interior entries 1 to Count-2, or 1 if
            // there is none. The totals come from the entry after it, which stays within range.
            // For example, with Count 5 and a RiserEnd at index 2, entry 3 is read.
            if (Globals.CalculationData.Count > 2)
            {
                int ccID = 1;
                for (int i = 1; i < Globals.CalculationData.Count - 1; i++)
                {
                    if (Globals.CalculationData[i].ElemetType == ElemetType.RiserEnd)
                        ccID = i;
                }
                Globals.TotalQ = Globals.CalculationData[ccID + 1].TotalQ;
                Globals.TotalP = Globals.CalculationData[ccID + 1].PpStart;
            }
        }

        /// <summary>
        /// Supply pipes take the distribution material when the section maximum DN is at least the
        /// segment DN, and the next material otherwise. Both branches need the distribution
        /// material and join to be non-null. All other pipe types take the collector material. When
        /// a required field is null, cd is left unchanged. For example, dnVal 50 and DN 65 select
        /// the next material.
        /// </summary>
        private static void SetPipeMaterial(ProjectData pd, int dnVal, CalcData cd, PipeType pt)
        {
            if (pt == PipeType.SupplyPipe)
            {
                if (pd.SectionItems.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial != null             && pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin != null && dnVal >= cd.DN)
                {
                    cd.PMaterial = pd.SectionItems.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial;
                    cd.PConnType = pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin;
                }
                else if (pd.SectionItems.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial != null &&
                    pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin != null)
                {
                    cd.PMaterial = pd.SectionItems.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial;
                    cd.PConnType = pd.SectionItems.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin;
                }
            }
            else
            {
                if (pd.SectionItems.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial != null &&
                    pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin != null)
                {
                    cd.PMaterial = pd.SectionItems.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial;
                    cd.PConnType = pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin;
                }
            }
        }

        /// <summary>
        /// Returns the ID of the selected sprinkler with the longest SPLengthPointToPoint from
        /// startID. The first one wins a tie, and the result is -1 when the list is empty or no
        /// length is above 0.
        /// </summary>
        private static int FindMaxSprinklerInCalculateArea(Gh grCalc, int startID)
        {
            int ID = -1;
            double maxl = 0.0;
            if (Globals.SprinklersToCalculate.Count > 0)
            {
                foreach (Vertices vs in Globals.SprinklersToCalculate)
                {
                    string trace = "";
                    double l = grCalc.SPLengthPointToPoint(startID, vs.ID, ref trace, true, 0, true, false);
                    if (l > maxl)
                    {
                        maxl = l; ID = vs.ID;
                    }
                }
            }
            return ID;
        }

        //tworzy połączenie wszystkich rysunków
        private Gh ConnectDWG(List<Gh> graphList, List<List<Riser>> riserList)
        {
            // The first list element is changed in place and returned.
            if (graphList.Count == 0) return null;

            int startId = 0;
            Gh g = graphList[0];
            // Offsets accumulate. For example, with point counts 10, 6 and 4, the second element's
            // IDs 0 to 5 become 10 to 15 and the third's 0 to 3 become 16 to 19.
            startId = g.PointList.Count;

            for (int i = 0; i < graphList.Count; i++)
            {
                if (i > 0)
                {
                    foreach (Vertices v in graphList[i].PointList)
                    {
                        g.PointList.Add(v);
                        // The source neighbour lists are indexed with the local ID, so these reads
                        // must come before v.ID is shifted below.
                        g.slistEl.Add(graphList[i].slistEl[v.ID]);
                        g.dG.slistEl.Add(graphList[i].dG.slistEl[v.ID]);

                        foreach (Vertices ag in graphList[i].slistEl[v.ID])
                        {
                            // Neighbour entries are shifted only while ID still equals OrgID.
                            // Entries already changed are left as they are.
                            if (ag.ID == ag.OrgID)
                            {
                                ag.ID = startId + ag.ID;
                            }
                        }
                        v.ID = startId + v.ID;


                    }

                    foreach (Line li in graphList[i].LineList)
                    {
                        g.LineList.Add(li);
                    }
                    foreach (Line li in graphList[i].PipeList)
                    {
                        g.PipeList.Add(li);
                    }
                    startId = startId + graphList[i].PointList.Count;
                }
            }

            // Each riser in list i is matched by Name against list i+1. Matching points are looked
            // up by coordinates and drawing. When both lookups succeed, AddElement is called on
            // both g and g.dG with a and point b.
            for (int i = 0; i < riserList.Count - 1; i++)
            {
                foreach (Riser f in riserList[i])
                {
                    foreach (Riser f2 in riserList[i + 1])
                    {
                        if (f.Name == f2.Name)
                        {
                            Print("Riser connect " + f.Name + "->" + f.Symbol);
                            int a = GetPointID(g.PointList, f.X, f.Y, 0, f.Dwg);
                            int b = GetPointID(g.PointList, f2.X, f2.Y, 0, f2.Dwg);
                            if (a >= 0 && b >= 0)
                            {
                                g.AddElement(a, g.PointList[b]);
                                g.dG.AddElement(a, g.PointList[b]);
                            }
                        }
                    }
                }

            }

            return g;
        }
    }
}
