/*
 * Builds bill-of-materials rows for pipe fittings from a pipe network graph, and collects block
 * references from a CAD selection. GetFittingsBOM visits each graph vertex and collects the
 * incoming and outgoing segment diameters through GetDN. From the number of outgoing branches, the
 * element type, the bend and long-arc flags and the turn angle, it picks elbows, tees or crosses.
 * Each chosen fitting goes through AddFitingToBOM, which appends one row with quantity 1 to the
 * shared Globals BOM list. AnalizeBlock fills caller-supplied block and loop-symbol lists, then
 * clears and deletes the selection set it was given. GetRisersH derives a riser height from floor
 * ordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GcadVbaLib;
using DataStructure;
using Globals = DataStructure.Globals;

using System.Security;

using NLog;
using NLog.Targets;

using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace SynoTro
{
    public partial class commCAD : Bridge.IBridgeCAD
    {
        #region Lokalne funkcje

        /// <summary>
        /// Returns the smallest positive rise from the pipe level of the floor that owns dwg to any
        /// other floor's pipe level, where a pipe level is the floor ordinate plus its default
        /// pipeline ordinate. Example: base floor 0 + 3 = 3, floors at 4 + 3 = 7 and 8 + 3 = 11
        /// give 4. When no floor lies higher, h comes back unchanged. The ID from GetFloorIDByDwg
        /// is used directly as a FloorList index, so it must be a valid index.
        /// </summary>
        private static double GetRisersH(ProjectData pd, string dwg, double h)
        {
            // MaxValue means no candidate has been found yet and is tested after the loop.
            double hRiser = double.MaxValue;
            int fLowerID = pd.GetFloorIDByDwg(dwg);
            foreach (Floor floor in pd.FloorItems.FloorList)
            {
                double risHight = (floor.DefaultPipelineOrdinate + floor.OrdinateFloor)
                    - pd.FloorItems.FloorList[fLowerID].OrdinateFloor
                    - pd.FloorItems.FloorList[fLowerID].DefaultPipelineOrdinate;
                // The dwg floor itself gives 0 and lower floors give negative values; the positive
                // check drops both.
                if (risHight > 0 && risHight < hRiser)
                {
                    hRiser = risHight;
                }
            }
            if (hRiser != double.MaxValue)
            {
                h = hRiser;
            }
            return h;
        }
        // analiza kolan trójników i czwórników
        private void GetFittingsBOM(GcadApplication g, List<Block> blockList, Gh gr)
        {
            // Each vertex yields one set of fittings: the later loop over its outgoing list either
            // has one element or ends with break. sDNList holds the incoming diameter first, then
            // outgoing ones, and some branches below sort it descending.
            foreach (Vertices p0 in gr.PointList)
            {


                int numberEl = 0;
                // Prefix to which a diameter is appended to form labels such as DN50 or DN50/32.
                string sDN = "DN";


                List<double> sDNList = new List<double>();
                //dodaj dn nad
                int prID = gr.FindPrevVertices(p0.ID);
                // Default incoming size when there is no predecessor; in that case it is not added
                // to sDNList.
                double DNup = 25;
                // Without a predecessor these stay 0, so the angle below is measured from the
                // point (0,0).
                double xup = 0, yup = 0;
                if (prID >= 0)
                {
                    xup = gr.PointList[prID].X;
                    yup = gr.PointList[prID].Y;
                    // The upstream segment size goes into slot 0 before any outgoing size.
                    DNup = GetDN(g, blockList, xup, yup, p0.X, p0.Y, "", "");
                    sDNList.Add(DNup);
                }
                foreach (Vertices p in gr.slistEl[p0.ID])
                {
                    numberEl++;


                    double dnp = GetDN(g, blockList, p0.X, p0.Y, p.X, p.Y, "", "");
                    double angle = Globals.GetAngle(xup, yup, p0.X, p0.Y, p.X, p.Y);

                    // An outgoing segment turning by less than 10 continues the incoming run, so
                    // its size is merged into slot 0 by taking the larger value. Turned segments
                    // and non-positive sizes are appended instead. Example: incoming 50, a
                    // straight 50 and a side 32 give [50, 32], not [50, 50, 32].
                    if (dnp > 0 && angle < 10 && sDNList.Count > 0)
                    {
                        sDNList[0] = Math.Max(sDNList[0], dnp);
                    }
                    else
                        sDNList.Add(dnp);
                }

                if (p0.BlockName != null && p0.BlockName != string.Empty)
                {
                    if (p0.BlockName.Contains("_50")) { p0.BlockName.Replace("_50", ""); }
                    if (p0.BlockName.Contains("_100")) { p0.BlockName.Replace("_100", ""); }
                    if (p0.BlockName.Contains("_200")) { p0.BlockName.Replace("_200", ""); }
                }


                // No outgoing segments means an end point, and the largest collected diameter
                // names its fitting.
                if (gr.slistEl[p0.ID].Count == 0)
                {
                    sDNList.Sort();
                    sDNList.Reverse();
                    // A sprinkler end adds a DN25 90 elbow here and leaves sDN as the bare prefix.
                    // Other ends take the largest size, e.g. [32, 50] sorted to [50, 32] gives
                    // DN50.
                    if (p0.sSprinkler != null)
                    {
                        AddFitingToBOM("DN25", "Kolanko 90");
                    }
                    else
                    if (sDNList.Count > 0) sDN += sDNList[0].ToString();



                    // At an end point, a bend or a single-direction riser adds one 90 elbow and an
                    // up-and-down riser adds a tee. With the long-arc flag set, any of these adds
                    // one long-radius elbow instead.
                    if (!p0.IsLongArc)
                    {
                        if (p0.IsBend || p0.EType == ElemetType.Riser_UP || p0.EType == ElemetType.Riser_DOWN)
                        {
                            AddFitingToBOM(sDN, "Kolanko 90");
                            logger.Info("p1 kolano");
                        }
                        if (p0.EType == ElemetType.Riser_UP_DOWN)
                        {
                            AddFitingToBOM(sDN, "Trójnik");
                        }
                    }
                    if (p0.IsLongArc)
                    {
                        if (p0.IsBend || p0.EType == ElemetType.Riser_UP_DOWN || p0.EType == ElemetType.Riser_UP || p0.EType == ElemetType.Riser_DOWN)
                        {
                            AddFitingToBOM(sDN, "Kolano długi łuk");
                            logger.Info("p2 kolano długi łuk");
                        }
                    }
                }
                foreach (Vertices pr in gr.slistEl[p0.ID])
                {
                    sDN = "DN";
                    // One outgoing segment means a pass-through or a turn. sDN takes the largest
                    // collected size, or the child's own DN when nothing was collected.
                    if (gr.slistEl[p0.ID].Count == 1)
                    {
                        sDNList.Sort();
                        sDNList.Reverse();
                        if (sDNList.Count > 0) sDN += sDNList[0].ToString(); else sDN = sDN += pr.DN.ToString();
                        // The angle and upstream size are recomputed against the predecessor.
                        // Without one, angle stays 0 and DNup2 stays 25.
                        double angle = 0;
                        //dodaj dn nad i kolano
                        int prID1 = gr.FindPrevVertices(p0.ID);
                        double DNup2 = 25;
                        if (prID1 >= 0)
                        {
                            double xup2 = gr.PointList[prID1].X, yup2 = gr.PointList[prID1].Y;
                            angle = Globals.GetAngle(xup2, yup2, p0.X, p0.Y, pr.X, pr.Y);
                            DNup2 = GetDN(g, blockList, xup2, yup2, p0.X, p0.Y, "", "");
                        }

                        switch (p0.EType)
                        {

                            // For a sprinkler, a K-factor below 160 gives a 25 outlet and
                            // otherwise a 32 outlet. The tee is written as reducing (e.g. DN40/25)
                            // unless the run size equals the outlet (DN25). continue skips the
                            // bend logic below.
                            case ElemetType.Sprinkler:
                                if (p0.sSprinkler.KFactor < 160)
                                {
                                    if (DNup2 != 25)
                                    {
                                        AddFitingToBOM("DN" + DNup2.ToString() + "/25", "Trójnik");
                                    }
                                    else
                                    {
                                        AddFitingToBOM("DN" + DNup2.ToString(), "Trójnik");

                                    }
                                }
                                else
                                {
                                    if (DNup2 != 32)
                                    {
                                        AddFitingToBOM("DN" + DNup2.ToString() + "/32", "Trójnik");
                                    }
                                    else
                                    {
                                        AddFitingToBOM("DN" + DNup2.ToString(), "Trójnik");

                                    }
                                }
                                continue;
                            // A riser turning by more than 10 gets an elbow plus a tee. A straight
                            // riser with no predecessor gets only an elbow. Otherwise a riser in
                            // the active document's drawing gets a tee, and one in any other
                            // drawing gets an elbow.
                            case ElemetType.Riser_UP:
                            case ElemetType.Riser_DOWN:
                                if (angle > 10 && angle < 180)
                                {
                                    logger.Info("trójnik lub czwórnik");
                                    AddFitingToBOM(sDN, "Kolanko 90");
                                    AddFitingToBOM(sDN, "Trójnik");
                                }
                                else
                                if (gr.FindPrevVertices(p0.ID) < 0)
                                {
                                    AddFitingToBOM(sDN, "Kolanko 90");
                                }
                                else
                                {
                                    if(p0.DWG == g.ActiveDocument.Name)
                                        AddFitingToBOM(sDN, "Trójnik");
                                    else
                                        AddFitingToBOM(sDN, "Kolanko 90");
                                }
                                continue;
                            // A riser going both up and down adds two tees regardless of angle.
                            case ElemetType.Riser_UP_DOWN:
                                logger.Info("2x trójnik lub czwórnik ID19-21");
                                AddFitingToBOM(sDN, "Trójnik");
                                AddFitingToBOM(sDN, "Trójnik");
                                continue;
                        }

                        // Vertex types not handled by the switch reach this point.
                        if (!p0.IsLongArc)
                        {
                            if (p0.IsBend)
                            {
                                // The bend record at the same drawing and point (within 0.001)
                                // supplies the downstream diameter. The loop does not stop, so the
                                // last match wins. dnDown stays 0 when nothing matches or the text
                                // after removing DN does not parse.
                                List<Bend> bList = GetBends("LIFEcad");
                                double dnDown = 0;
                                foreach (Bend b in bList)
                                {
                                    if (p0.DWG == b.Dwg && Globals.ComparePoints(p0.X, p0.Y, b.X, b.Y, 0.001))
                                    {
                                        double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dnDown);
                                    }
                                }

                                // Gives a reducing elbow DNup/DNdown when the sizes differ (e.g.
                                // DN50/32), otherwise DN50. Both sides come from double.ToString,
                                // so the comparison is consistent.
                                string dnUp = sDNList[0].ToString();
                                if (dnUp != dnDown.ToString())
                                    sDN = "DN" + dnUp + "/" + dnDown.ToString();
                                else
                                    sDN = "DN" + dnUp;

                                AddFitingToBOM(sDN, "Kolanko 90");
                                // Except at the network source, a second elbow goes from the bend
                                // size to the second collected size, e.g. DN32/25, or plain DN32
                                // when only one size was collected.
                                if (p0.ID != Globals.SourceID)
                                {
                                    if (sDNList.Count > 1)
                                    {
                                        AddFitingToBOM("DN" + dnDown + "/" + sDNList[1], "Kolanko 90");
                                    }
                                    else
                                    {
                                        AddFitingToBOM("DN" + dnDown, "Kolanko 90");
                                    }


                                }
                            }
                            else
                            {
                                // Without a bend, the turn angle picks elbows. Above 10 up to 55
                                // gives one 45. Up to 100 gives one 90. Up to 145 gives a 45 plus
                                // a 90. Below 180 gives two 90s. 10 or less counts as straight and
                                // adds nothing, as does 180 or more.
                                if (angle > 10 && angle <= 55)
                                {
                                    logger.Info("kolano 45");
                                    AddFitingToBOM(sDN, "Kolanko 45");

                                }
                                if (angle > 55 && angle <= 100)
                                {
                                    logger.Info("kolano");
                                    AddFitingToBOM(sDN, "Kolanko 90");

                                }
                                if (angle > 100 && angle <= 145)
                                {
                                    logger.Info("2x kolano");
                                    AddFitingToBOM(sDN, "Kolanko 45");
                                    AddFitingToBOM(sDN, "Kolanko 90");

                                }
                                if (angle > 145 && angle < 180)
                                {
                                    logger.Info("2x kolano");
                                    AddFitingToBOM(sDN, "Kolanko 90");
                                    AddFitingToBOM(sDN, "Kolanko 90");

                                }
                            }
                        }
                        // Same logic with the long-arc flag: 90 elbows become long-radius elbows,
                        // and the 10–55 band still takes a plain 45 elbow.
                        if (p0.IsLongArc)
                        {
                            if (p0.IsBend)
                            {
                                // Bend-diameter lookup as above: the last matching record wins,
                                // and the value stays 0 with no match.
                                List<Bend> bList = GetBends("LIFEcad");
                                double dnDown = 0;
                                foreach (Bend b in bList)
                                {
                                    if (p0.DWG == b.Dwg && Globals.ComparePoints(p0.X, p0.Y, b.X, b.Y, 0.001))
                                    {
                                        double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dnDown);
                                    }
                                }
                                string dnUp = sDNList[0].ToString();
                                if (dnUp != dnDown.ToString())
                                    sDN = "DN" + dnUp + "/" + dnDown.ToString();
                                else
                                    sDN = "DN" + dnUp;
                                // Reducing long-radius elbow, then a second one toward the next
                                // collected size unless the vertex is the network source.
                                AddFitingToBOM(sDN, "Kolanko długi łuk");
                                if (p0.ID != Globals.SourceID)
                                {
                                    if (sDNList.Count > 1)
                                    {
                                        AddFitingToBOM("DN" + dnDown + "/" + sDNList[1], "Kolanko długi łuk");
                                    }
                                    else
                                    {
                                        AddFitingToBOM("DN" + dnDown, "Kolanko długi łuk");
                                    }


                                }
                            }
                            else
                            {
                                // Angle bands match the non-long-arc case, but with long-radius
                                // elbows in place of 90s.
                                if (angle > 10 && angle <= 55)
                                {
                                    logger.Info("kolano");
                                    AddFitingToBOM(sDN, "Kolanko 45");

                                }
                                if (angle > 55 && angle <= 100)
                                {
                                    logger.Info("kolano długi łuk");
                                    AddFitingToBOM(sDN, "Kolanko długi łuk");

                                }
                                if (angle > 100 && angle <= 145)
                                {
                                    logger.Info("kolano");
                                    logger.Info("kolano długi łuk");
                                    AddFitingToBOM(sDN, "Kolanko 45");
                                    AddFitingToBOM(sDN, "Kolanko długi łuk");

                                }
                                if (angle > 145 && angle < 180)
                                {
                                    logger.Info("2x kolano długi łuk");
                                    AddFitingToBOM(sDN, "Kolanko długi łuk");
                                    AddFitingToBOM(sDN, "Kolanko długi łuk");

                                }
                            }
                        }
                    }
                    // Two outgoing segments make a tee. sDNList is not sorted here, so the
                    // upstream size comes first and branches follow in list order. Example: [50,
                    // 32] gives DN50/32 and [40, 40] gives DN40. A lone entry is used as is.
                    if (gr.slistEl[p0.ID].Count == 2)
                    {
                        sDN = "DN";
                        if (sDNList.Count >= 2)
                        {
                            if (sDNList[0] == sDNList[1])
                                sDN = sDN += sDNList[1].ToString();
                            else
                                sDN = sDN += sDNList[0].ToString() + "/" + sDNList[1].ToString();
                        }
                        else
                            sDN += sDNList[0].ToString();

                        // Risers at a branch point get two tees, and up-and-down risers get three.
                        // break ends the outgoing loop so the vertex is counted once.
                        if (p0.EType == ElemetType.Riser_UP || p0.EType == ElemetType.Riser_DOWN)
                        {
                            AddFitingToBOM(sDN, "Trójnik");
                            AddFitingToBOM(sDN, "Trójnik");
                            break;
                        }
                        if (p0.EType == ElemetType.Riser_UP_DOWN)
                        {
                            AddFitingToBOM(sDN, "Trójnik");
                            AddFitingToBOM(sDN, "Trójnik");
                            AddFitingToBOM(sDN, "Trójnik");
                            break;
                        }


                        if (!p0.IsLongArc)
                        {
                            // A bend at a tee gives a tee labelled run size against bend size,
                            // plus a 90 elbow at the bend size; dnDown is 0 when no bend record
                            // matches.
                            if (p0.IsBend)
                            {
                                var bList = GetBends("LIFEcad");
                                double dnDown = 0;
                                foreach (var b in bList)
                                    if (p0.DWG == b.Dwg && Globals.ComparePoints(p0.X, p0.Y, b.X, b.Y, 0.001))
                                    {
                                        double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dnDown);
                                    }
                                string dnUp = sDNList[0].ToString();
                                if (dnUp != dnDown.ToString())
                                    sDN = "DN" + dnUp + "/" + dnDown.ToString();
                                else
                                    sDN = "DN" + dnUp;
                                AddFitingToBOM(sDN, "Trójnik");
                                AddFitingToBOM("DN" + dnDown.ToString(), "Kolanko 90");
                            }
                            else
                            {
                                AddFitingToBOM(sDN, "Trójnik");
                            }
                        }

                        // In long-arc mode a tee always gets a long-radius elbow. With a bend
                        // record the elbow takes the bend size; otherwise it takes the tee label.
                        if (p0.IsLongArc)
                        {
                            if (p0.IsBend)
                            {
                                var bList = GetBends("LIFEcad");
                                double dnDown = 0;
                                foreach (var b in bList)
                                    if (p0.DWG == b.Dwg && Globals.ComparePoints(p0.X, p0.Y, b.X, b.Y, 0.001))
                                    {
                                        double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dnDown);
                                    }
                                string dnUp = sDNList[0].ToString();
                                if (dnUp != dnDown.ToString())
                                    sDN = "DN" + dnUp + "/" + dnDown.ToString();
                                else
                                    sDN = "DN" + dnUp;
                                AddFitingToBOM(sDN, "Trójnik");
                                AddFitingToBOM("DN" + dnDown.ToString(), "Kolanko długi łuk");
                            }
                            else
                            {
                                AddFitingToBOM(sDN, "Trójnik");
                                AddFitingToBOM(sDN, "Kolanko długi łuk");
                            }
                        }
                        // Stops after the first outgoing segment so the tee is not added once per
                        // branch.
                        break;
                    }
                    // Three or more outgoing segments: the largest collected size names the
                    // fitting, falling back to the vertex DN. A plain vertex becomes a cross.
                    if (gr.slistEl[p0.ID].Count >= 3)
                    {
                        sDN = "DN";
                        sDNList.Sort();
                        sDNList.Reverse();
                        if (sDNList.Count > 0) sDN += sDNList[0].ToString(); else sDN += p0.DN.ToString();

                        if (!p0.IsLongArc)
                        {
                            if (p0.IsBend)
                            {
                                var bList = GetBends("LIFEcad");
                                double dnDown = 0;
                                foreach (var b in bList)
                                {

                                    if (p0.DWG == b.Dwg && Globals.ComparePoints(p0.X, p0.Y, b.X, b.Y, 0.001))
                                    {
                                        double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dnDown);
                                    }
                                }
                                // The bend size is appended only when it differs, e.g. DN50 with
                                // bend 32 becomes DN50/32. Two tees and an elbow then replace the
                                // cross.
                                if (sDN.Replace("DN", "") != dnDown.ToString()) sDN += "/" + dnDown.ToString();

                                AddFitingToBOM(sDN, "Trójnik");
                                AddFitingToBOM("DN" + dnDown.ToString(), "Trójnik");
                                AddFitingToBOM("DN" + dnDown.ToString(), "Kolanko 90");
                            }
                            else
                                AddFitingToBOM(sDN, "Czwórnik");
                        }
                        // In long-arc mode a bend gives two tees and a long-radius elbow at the
                        // bend size; otherwise a tee and a long-radius elbow at sDN.
                        if (p0.IsLongArc)
                        {
                            if (p0.IsBend)
                            {
                                var bList = GetBends("LIFEcad");
                                double dnDown = 0;
                                foreach (var b in bList)
                                    if (p0.DWG == b.Dwg && Globals.ComparePoints(p0.X, p0.Y, b.X, b.Y, 0.001))
                                    {
                                        double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dnDown);
                                    }
                                if (sDN.Replace("DN", "") != dnDown.ToString()) sDN += "/" + dnDown.ToString();

                                AddFitingToBOM(sDN, "Trójnik");
                                AddFitingToBOM("DN" + dnDown.ToString(), "Trójnik");
                                AddFitingToBOM("DN" + dnDown.ToString(), "Kolanko długi łuk");
                            }
                            else
                            {
                                AddFitingToBOM(sDN, "Trójnik");
                                AddFitingToBOM(sDN, "Kolanko długi łuk");
                            }

                        }
                        // Stops after the first outgoing segment so the fittings are added once
                        // per vertex.
                        break;
                    }
                }

            }

        }

        /// <summary>
        /// Each call appends one row. The position is one past the current Globals.BomList count,
        /// followed by the fitting name, two empty fields, the diameter text, unit szt. and
        /// quantity 1, passed to Globals.AddToBOMLis with false. Repeated fittings are counted by
        /// repeated calls; nothing is summed here.
        /// </summary>
        static void AddFitingToBOM(string dN, string name)
        {
            string medhand = "";
            string medVIS = "";
            string DNName = dN;
            string qty = "1";
            string qntType = "szt.";
            Globals.AddToBOMLis(new List<string>()
                {
                    (Globals.BomList.Count + 1).ToString(),
                    name, medhand, medVIS, DNName, qntType, qty }, false);
        }
        double CalculateD(List<Vertices> labelList, GcadSelectionSet ssBlock)
        {
            double dist = 0;

            return dist;
        }

        // poszukaj opisów linii, bloków i tekstów 
        private void AnalizeBlock(List<Vertices> loopSymbolList, GcadSelectionSet ssBlock, List<Block> blocklList, string dwgName)
        {
            // Records every block reference in ssBlock into blocklList, and each block whose name
            // contains the configured loop block name also as a loop vertex. The selection set is
            // cleared and deleted on both return paths, so the caller must not use it afterwards.
            Print("Analize Block...");
            // An empty selection is still cleared and deleted before the early return.
            if (ssBlock.Count == 0)
            {
                ssBlock.Clear();
                ssBlock.Delete();
                return;
            }
            for (int i = 0; i < ssBlock.Count; i++)
            {
                GcadBlockReference ent = (ssBlock.Item(i) as GcadBlockReference);
                string name = ent.Name;
                // Progress message every 500 items, starting with the first.
                if (i % 500 == 0) Print("Proszę czekać...");
                // This is a substring match, so any name containing the loop block name counts.
                // With a null loopSymbolList the loop vertex is skipped, but the block is still
                // recorded below.
                if (name.Contains(configData.GetLoopBlockName()) && loopSymbolList != null)
                {
                    Print(configData.GetLoopBlockName());
                    // The loop vertex takes the insertion X/Y and the dwgName argument, while the
                    // block record below takes Globals.DwgName instead.
                    var vertL = new Vertices(-1, ent.InsertionPoint[0], ent.InsertionPoint[1], 0, dwgName);
                    loopSymbolList.Add(vertL);
                }
                //znajdź bloki
                blocklList.Add(new Block(ent.Name, ent.InsertionPoint[0], ent.InsertionPoint[1],
                       ent.Layer, ent.Handle, Globals.DwgName, ent.XScaleFactor));
            }
            ssBlock.Clear();
            ssBlock.Delete();
        }
        #endregion Lokalne funkcje
    }
}
