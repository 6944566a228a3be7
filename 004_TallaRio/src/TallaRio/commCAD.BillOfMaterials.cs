/*
 * Works out which pipe fittings a piping graph needs and appends one bill-of-materials row per
 * fitting, with helpers for riser height and for reading block references out of an AutoCAD
 * selection set. GetFittingsBOM walks every vertex of the graph. It finds the diameter of the
 * incoming pipe and of each outgoing element, then classifies the vertex by its number of outgoing
 * branches, its riser type, its bend and long-arc flags and the turn angle. It chooses fitting
 * names and a "DN" size key and passes each fitting to AddFitingToBOM, which writes a row into the
 * shared Globals.BomList. The List<Block> that GetDN receives is the kind of list AnalizeBlock
 * fills from a selection set.
 */
using System;
using System.Windows;
using Bridge;
using System.Collections.Generic;
using AutoCAD;
using NLog;

using DataStructure;
using Globals = DataStructure.Globals;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.CSharp;

using System.Dynamic;
using AcadApplication = AutoCAD.AcadApplication;

namespace TallaRio
{
    public partial class commCAD : IBridgeCAD
    {
        /// <summary>
        /// Finds the vertical distance from the pipeline level of the floor drawn in dwg up to the
        /// nearest floor above it, where each pipeline level is OrdinateFloor plus
        /// DefaultPipelineOrdinate; h is the fallback when no floor lies above.
        /// </summary>
        private static double GetRisersH(ProjectData pd, string dwg, double h)
        {
            // Sentinel meaning "no floor above found yet"; if it survives the loop, the caller's h
            // is returned unchanged.
            double minHeight = Double.MaxValue;
            var ind = pd.GetFloorIDByDwg(dwg);  

            foreach (var floor in pd.FloorItems.FloorList)

            {
                // Difference in absolute pipeline level between this floor and the drawing's
                // floor. For example, with the drawing's floor at 0 + 3 and the others at 3.2 + 3
                // and 6.4 + 3, the values are 0, 3.2 and 6.4.
                double dw = floor.DefaultPipelineOrdinate + floor.OrdinateFloor - pd.FloorItems.FloorList[ind].OrdinateFloor - pd.FloorItems.FloorList[ind].DefaultPipelineOrdinate;
                // Only strictly higher floors count, so the drawing's own floor (0) and floors
                // below (negative) are skipped; in the example the result is 3.2.
                if (dw > 0 && dw < minHeight)
                {
                    minHeight = dw;
                }
            }
            // On the top floor every difference is ≤ 0, so the passed-in height h is kept.
            if (minHeight != Double.MaxValue) { h = minHeight; }
            return h;
        }
        /// <summary>
        /// For each vertex of gr, dnList collects pipe sizes: the incoming pipe first when there is
        /// one, then one entry per outgoing element unless that element continues straight on. The
        /// number of outgoing elements then picks the branch: 0 for an end point, 1 for a run, 2
        /// for a branch, 3 or more for a cross.
        /// </summary>
        private void GetFittingsBOM(AcadApplication acadApplication, List<Block> blockList, Gh gr)
        {
            foreach (var point in gr.PointList)
            {
                int outgoingCount = 0;
                string key = "DN";
                List<double> dnList = new List<double>();
                // A negative result means the vertex has no predecessor, such as the network
                // start. In that case x and y stay 0 and the incoming DN is not added.
                int prevVertexId = gr.FindPrevVertices(point.ID);
                double dw = 25;
                double x = 0, y = 0;
                if (prevVertexId >= 0)
                {
                    x = gr.PointList[prevVertexId].X;
                    y = gr.PointList[prevVertexId].Y;
                    // Incoming pipe size between the predecessor and this vertex; it becomes
                    // dnList[0].
                    dw = GetDN(acadApplication, blockList, x, y, point.X, point.Y);

                    dnList.Add(dw);
                }
                // gr.slistEl[point.ID] holds the outgoing elements of this vertex; each one is
                // measured from the vertex to the element's coordinates.
                foreach (var elem in gr.slistEl[point.ID])
                {
                    outgoingCount++;
                    double dn = GetDN(acadApplication, blockList, point.X, point.Y, elem.X, elem.Y);
                    double angle = Globals.GetAngle(x, y, point.X, point.Y, elem.X, elem.Y);

                    // An outgoing pipe within 10 degrees of the incoming direction is a straight
                    // continuation and is folded into dnList[0] by taking the larger size. For
                    // example, incoming 32 and a straight outgoing 40 give dnList[0] = 40, while a
                    // 25 branch at 90 degrees is appended as a separate entry.
                    if (dn > 0 && angle < 10 && dnList.Count > 0)
                    {
                        dnList[0] = Math.Max(dnList[0], dn);
                    }
                    else
                    {

                        dnList.Add(dn);
                    }
                }

                if (point.BlockName != null && point.BlockName != string.Empty)
                {
                    if(point.BlockName.Contains("_50"))
                    {
                        point.BlockName.Replace("_50", "");
                    }
                    if(point.BlockName.Contains("_100"))
                    {
                        point.BlockName.Replace("_100", "");
                    }
                    if(point.BlockName.Contains("_200"))
                    {
                        point.BlockName.Replace("_200", "");
                    }
                }
                // End point with no outgoing elements: the fitting is sized by the largest
                // diameter met at this vertex.
                if (gr.slistEl[point.ID].Count == 0)
                {
                    // Sort followed by Reverse orders dnList from largest to smallest, so
                    // dnList[0] is the biggest size.
                    dnList.Sort();
                    dnList.Reverse();
                    if (point.sSprinkler != null)
                    {
                        if (dnList.Count > 0)
                        {
                            key += dnList[0].ToString();
                            // A sprinkler at an end point adds a 90-degree elbow ("Kolanko 90"),
                            // sized at the largest DN, or at DN25 when no size was found.
                            AddFitingToBOM(key, "Kolanko 90");
                        }
                        else
                        {
                            AddFitingToBOM("DN25", "Kolanko 90");
                        }
                    }
                    else
                    {
                        if (dnList.Count > 0)
                        {
                            key += dnList[0].ToString();
                        }
                    }
                    // Without the long-arc flag, a bend or a single-direction riser ends in a
                    // 90-degree elbow, and a riser going both up and down ends in a tee
                    // ("Trójnik"). Without a sprinkler and with an empty dnList, key is just "DN".
                    if (!point.IsLongArc)
                    {
                        if (point.IsBend || point.EType == ElemetType.Riser_UP || point.EType == ElemetType.Riser_DOWN)
                        {
                            AddFitingToBOM(key, "Kolanko 90");
                            logger.Info("p1 kolano");
                        }
                        if (point.EType == ElemetType.Riser_UP_DOWN)
                        {
                            AddFitingToBOM(key, "Trójnik");
                        }

                    }
                    // With the long-arc flag, bends and every riser type get a long-radius elbow
                    // ("Kolano długi łuk") instead.
                    if (point.IsLongArc)
                    {
                        if (point.IsBend || point.EType == ElemetType.Riser_UP_DOWN || point.EType == ElemetType.Riser_UP || point.EType == ElemetType.Riser_DOWN)
                        {
                            AddFitingToBOM(key, "Kolano długi łuk");
                            logger.Info("p2 kolano długi łuk");

                        }
                    }

                }
                // Runs once per outgoing element. The 2-branch and 3+-branch cases below end with
                // break, so their fittings are added once per vertex and not once per branch.
                foreach (var elem in gr.slistEl[point.ID])
                {
                    key = "DN";
                    // Single continuation: key is the largest DN at the vertex, or the element's
                    // own DN when dnList is empty.
                    if (gr.slistEl[point.ID].Count == 1)
                    {
                        dnList.Sort();
                        dnList.Reverse();
                        if (dnList.Count > 0)
                        {
                            key += dnList[0].ToString();
                        }
                        else
                        {
                            key = key + elem.DN.ToString();
                        }
                        // With no predecessor the turn angle stays 0 and the incoming size falls
                        // back to 25.
                        double angle2 = 0;
                        int prevId = gr.FindPrevVertices(point.ID);
                        double dw2 = 25;
                        if (prevId >= 0)
                        {
                            double dw3 = gr.PointList[prevId].X;
                            double dw4 = gr.PointList[prevId].Y;
                            angle2 = Globals.GetAngle(dw3, dw4, point.X, point.Y, elem.X, elem.Y);

                            dw2 = GetDN(acadApplication, blockList, dw3, dw4, point.X, point.Y);

                        }
                        // Relies on sSprinkler being set for Sprinkler points. The key is a
                        // reducing tee when the incoming pipe differs from the sprinkler size, for
                        // example "DN32/25".
                        if (point.EType == ElemetType.Sprinkler)
                        {
                            var dw5 = Globals.GetSprinklerDN(point.sSprinkler.DNMm);
                            if (dw2 != dw5)
                            {
                                AddFitingToBOM("DN" + dw2.ToString() + "/" + dw5.ToString(), "Trójnik");
                            }
                            else
                            {
                                AddFitingToBOM("DN" + dw2.ToString(), "Trójnik");
                            }

                        }
                        else
                        {
                            // Riser turning off the incoming direction by more than 10 and less
                            // than 180 degrees gets an elbow plus a tee.
                            if (point.EType == ElemetType.Riser_DOWN || point.EType == ElemetType.Riser_UP)
                            {
                                if (angle2 > 10 && angle2 < 180)
                                {
                                    logger.Info("trójnik lub czwórnik");
                                    AddFitingToBOM(key, "Kolanko 90");
                                    AddFitingToBOM(key, "Trójnik");
                                }
                                else
                                {
                                    // Straight or unmeasured riser: a start vertex gets only an
                                    // elbow. Otherwise the choice depends on whether the vertex
                                    // belongs to the drawing that is active in AutoCAD: tee if it
                                    // does, elbow if not.
                                    if (gr.FindPrevVertices(point.ID) < 0)
                                    {
                                        AddFitingToBOM(key, "Kolanko 90");
                                    }
                                    else
                                    {
                                        if (point.DWG == acadApplication.ActiveDocument.Name)
                                        {
                                            AddFitingToBOM(key, "Trójnik");
                                        }
                                        else AddFitingToBOM(key, "Kolanko 90");
                                    }
                                }

                            }
                            else
                            {
                                // A riser going both up and down on a single continuation takes
                                // two tees.
                                if (point.EType == ElemetType.Riser_UP_DOWN)
                                {
                                    logger.Info("2x trójnik lub czwórnik ID19-21");
                                    AddFitingToBOM(key, "Trójnik");
                                    AddFitingToBOM(key, "Trójnik");
                                }
                                else
                                {
                                    if (!point.IsLongArc)
                                    {
                                        if (point.IsBend)
                                        {
                                            // Looks up the bend record at this vertex in the bends
                                            // read for "LIFEcad", matching drawing and position
                                            // within 0.001. Its diameter text, for example "DN32",
                                            // is parsed to 32. The last matching record wins, and
                                            // dw11 stays 0 when nothing matches or parsing fails.
                                            List<Bend> banding = GetBends("LIFEcad");
                                            double dw11 = 0;
                                            foreach (var bend in banding)
                                            {
                                                if (point.DWG == bend.Dwg && Globals.ComparePoints(point.X, point.Y, bend.X, bend.Y, 0.001))
                                                {
                                                    double.TryParse(bend.Diameter.Replace("DN", "").Trim(), out dw11);
                                                }
                                            }
                                            // Reducing key when the run size and the bend size
                                            // differ. For example, dnList[0] = 40 and bend 32 give
                                            // "DN40/32"; equal sizes give "DN40".
                                            string firstDnText = dnList[0].ToString();
                                            if (firstDnText != dw11.ToString())
                                                key = "DN" + firstDnText + "/" + dw11.ToString();
                                            else
                                                key = "DN" + firstDnText;
                                            AddFitingToBOM(key, "Kolanko 90");
                                            // Every vertex except the global source gets a second
                                            // elbow at the bend size, reduced to dnList[1] when a
                                            // second size exists, for example "DN32/25".
                                            if (point.ID != Globals.SourceID)
                                            {
                                                if (dnList.Count > 1)
                                                    AddFitingToBOM("DN" + dw11 + "/" + dnList[1], "Kolanko 90");
                                                else
                                                    AddFitingToBOM("DN" + dw11, "Kolanko 90");
                                            }
                                        }
                                        else
                                        {
                                            // Turn-angle bands: (10,55] gives a 45-degree elbow,
                                            // (55,100] a 90, (100,145] a 45 plus a 90, and
                                            // (145,180) two 90s. Angles of 10 or less count as
                                            // straight and add nothing, and 180 or more also adds
                                            // nothing.
                                            if (angle2 > 10 && angle2 <= 55)
                                            {
                                                logger.Info("kolano 45");
                                                AddFitingToBOM(key, "Kolanko 45");

                                            }
                                            if (angle2 > 55 && angle2 <= 100)
                                            {
                                                logger.Info("kolano");
                                                AddFitingToBOM(key, "Kolanko 90");
                                            }
                                            if (angle2 > 100 && angle2 <= 145)
                                            {
                                                logger.Info("2x kolano");
                                                AddFitingToBOM(key, "Kolanko 45");
                                                AddFitingToBOM(key, "Kolanko 90");
                                            }
                                            if (angle2 > 145 && angle2 < 180)
                                            {
                                                logger.Info("2x kolano");
                                                AddFitingToBOM(key, "Kolanko 90");
                                                AddFitingToBOM(key, "Kolanko 90");
                                            }
                                        }
                                    }
                                    // The long-arc variant uses the same bend lookup and sizing as
                                    // above, but adds long-radius elbows.
                                    if (point.IsLongArc)
                                    {
                                        if (point.IsBend)
                                        {
                                            List<Bend> bends1 = GetBends("LIFEcad");
                                            double dw12 = 0;
                                            foreach (var bend in bends1)
                                            {
                                                if (point.DWG == bend.Dwg && Globals.ComparePoints(point.X, point.Y, bend.X, bend.Y, 0.001))
                                                {
                                                    double.TryParse(bend.Diameter.Replace("DN", "").Trim(), out dw12);
                                                }
                                            }
                                            string firstDnText = dnList[0].ToString();
                                            if (firstDnText != dw12.ToString())
                                                key = "DN" + firstDnText + "/" + dw12.ToString();
                                            else
                                                key = "DN" + firstDnText;

                                            AddFitingToBOM(key, "Kolanko długi łuk");

                                            if (point.ID != Globals.SourceID)
                                            {
                                                if (dnList.Count > 1)
                                                    AddFitingToBOM("DN" + dw12 + "/" + dnList[1], "Kolanko długi łuk");
                                                else
                                                    AddFitingToBOM("DN" + dw12, "Kolanko długi łuk");
                                            }
                                        }
                                        else
                                        {
                                            // Even in long-arc mode the shallow band (10,55] uses
                                            // a 45-degree elbow; the other bands use long-radius
                                            // elbows.
                                            if (angle2 > 10 && angle2 <= 55)
                                            {
                                                logger.Info("kolano");
                                                AddFitingToBOM(key, "Kolanko 45");
                                            }
                                            if (angle2 > 55 && angle2 <= 100)
                                            {
                                                logger.Info("kolano długi łuk");
                                                AddFitingToBOM(key, "Kolanko długi łuk");


                                            }
                                            if (angle2 > 100 && angle2 <= 145)
                                            {
                                                logger.Info("kolano");
                                                logger.Info("kolano długi łuk");
                                                AddFitingToBOM(key, "Kolanko 45");
                                                AddFitingToBOM(key, "Kolanko długi łuk");
                                            }
                                            if (angle2 > 145 && angle2 < 180)
                                            {
                                                logger.Info("2x kolano długi łuk");
                                                AddFitingToBOM(key, "Kolanko długi łuk");
                                                AddFitingToBOM(key, "Kolanko długi łuk");
                                            }
                                        }
                                    }
                                }

                            }
                        }

                    }
                    // Two outgoing elements means a branch point.
                    if (gr.slistEl[point.ID].Count == 2)
                    {

                        key = "DN";
                        // dnList is not sorted in this branch, so it stays in insertion order:
                        // incoming first, then the non-straight outgoing sizes. Sizes 32 and 25
                        // give "DN32/25", and equal sizes give a single "DN32".
                        if (dnList.Count >= 2)
                        {
                            if (dnList[0] == dnList[1])
                            {
                                key += dnList[1].ToString();
                            }
                            else
                            {
                                key = key + dnList[0].ToString() + "/" + dnList[1].ToString();
                            }
                        }
                        else
                        {
                            key += dnList[0].ToString();
                        }
                        // A single-direction riser at a branch takes two tees, and break stops the
                        // second outgoing element from adding them again.
                        if (point.EType == ElemetType.Riser_DOWN || point.EType == ElemetType.Riser_UP)
                        {
                            AddFitingToBOM(key, "Trójnik");
                            AddFitingToBOM(key, "Trójnik");
                            break;

                        }
                        else
                        {
                            // A riser going both up and down at a branch takes three tees, added
                            // once.
                            if (point.EType == ElemetType.Riser_UP_DOWN)
                            {
                                AddFitingToBOM(key, "Trójnik");
                                AddFitingToBOM(key, "Trójnik");
                                AddFitingToBOM(key, "Trójnik");
                                break;
                            }
                            else
                            {
                                // Non-long-arc branch: a bend adds a tee at the combined run/bend
                                // key plus a 90-degree elbow at the bend size; a plain branch adds
                                // one tee.
                                if (!point.IsLongArc)
                                {
                                    if (point.IsBend)
                                    {
                                        List<Bend> bends2 = GetBends("LIFEcad");
                                        double dw18 = 0;
                                        foreach (var bend in bends2)
                                        {
                                            if (point.DWG == bend.Dwg && Globals.ComparePoints(point.X, point.Y, bend.X, bend.Y, 0.001))
                                            {
                                                double.TryParse(bend.Diameter.Replace("DN", "").Trim(), out dw18);
                                            }
                                        }
                                        string firstDnText = dnList[0].ToString();
                                        if (firstDnText != dw18.ToString())
                                            key = "DN" + firstDnText + "/" + dw18.ToString();
                                        else
                                            key = "DN" + firstDnText;
                                        AddFitingToBOM(key, "Trójnik");
                                        AddFitingToBOM("DN" + dw18, "Kolanko 90");
                                    }
                                    else AddFitingToBOM(key, "Trójnik");
                                    break;
                                }
                                // Long-arc branch: always a tee plus a long-radius elbow. With a
                                // bend, the elbow is sized from the bend record.
                                if (point.IsLongArc)
                                {
                                    if (point.IsBend)
                                    {
                                        List<Bend> bends2 = GetBends("LIFEcad");
                                        double dw18 = 0;
                                        foreach (var bend in bends2)
                                        {
                                            if (point.DWG == bend.Dwg && Globals.ComparePoints(point.X, point.Y, bend.X, bend.Y, 0.001))
                                            {
                                                double.TryParse(bend.Diameter.Replace("DN", "").Trim(), out dw18);
                                            }
                                        }
                                        string firstDnText = dnList[0].ToString();
                                        if (firstDnText != dw18.ToString())
                                            key = "DN" + firstDnText + "/" + dw18.ToString();
                                        else
                                            key = "DN" + firstDnText;

                                        AddFitingToBOM(key, "Trójnik");
                                        AddFitingToBOM("DN" + dw18, "Kolanko długi łuk");
                                    }
                                    else
                                    {
                                        AddFitingToBOM(key, "Trójnik");
                                        AddFitingToBOM(key, "Kolanko długi łuk");
                                    }
                                    break;
                                }
                            }

                        }
                    }
                    // Three or more outgoing elements: key is the largest DN, or the vertex's own
                    // DN when dnList is empty.
                    if (gr.slistEl[point.ID].Count >= 3)
                    {
                        key = "DN";
                        dnList.Sort();
                        dnList.Reverse();
                        if (dnList.Count > 0)
                        {
                            key += dnList[0].ToString();
                        }
                        else
                        {
                            key += point.DN.ToString();
                        }
                        // Without a bend this vertex becomes a single cross ("Czwórnik") when not
                        // long-arc, or a tee plus a long-radius elbow when long-arc.
                        if (!point.IsLongArc)
                        {
                            if (point.IsBend)
                            {
                                List<Bend> bends2 = GetBends("LIFEcad");
                                double dw18 = 0;
                                foreach (var bend in bends2)
                                {
                                    if (point.DWG == bend.Dwg && Globals.ComparePoints(point.X, point.Y, bend.X, bend.Y, 0.001))
                                    {
                                        double.TryParse(bend.Diameter.Replace("DN", "").Trim(), out dw18);
                                    }
                                }

                                // The bend size is appended only when it differs from the largest
                                // DN, for example "DN50" and bend 40 give "DN50/40". The bend then
                                // adds its own tee and elbow at the bend size.
                                if (key.Replace("DN", "") != dw18.ToString())
                                    key = key + "/" + dw18.ToString();
                                AddFitingToBOM(key, "Trójnik");
                                AddFitingToBOM("DN" + dw18, "Trójnik");
                                AddFitingToBOM("DN" + dw18, "Kolanko 90");
                            }
                            else AddFitingToBOM(key, "Czwórnik");
                            break;

                        }
                        if (point.IsLongArc)
                        {
                            if (point.IsBend)
                            {
                                List<Bend> bends2 = GetBends("LIFEcad");
                                double dw18 = 0;
                                foreach (var bend in bends2)
                                {
                                    if (point.DWG == bend.Dwg && Globals.ComparePoints(point.X, point.Y, bend.X, bend.Y, 0.001))
                                    {
                                        double.TryParse(bend.Diameter.Replace("DN", "").Trim(), out dw18);
                                    }
                                }

                                if (key.Replace("DN", "") != dw18.ToString())
                                    key = key + "/" + dw18.ToString();
                                AddFitingToBOM(key, "Trójnik");
                                AddFitingToBOM("DN" + dw18, "Trójnik");
                                AddFitingToBOM("DN" + dw18, "Kolanko długi łuk");
                            }
                            else
                            {
                                AddFitingToBOM(key, "Trójnik");
                                AddFitingToBOM(key, "Kolanko długi łuk");
                            }
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Appends one row for a single fitting with quantity "1" and unit "szt."; a repeated
        /// fitting produces another row and is not merged here.
        /// </summary>
        private static void AddFitingToBOM(string dN, string name)
        {
            // Row layout: position number (current BomList count + 1, so 1 for an empty list),
            // fitting name, two empty columns, size key and unit.
            Globals.AddToBOMLis(new List<string>
                        {
                            (Globals.BomList.Count + 1).ToString(),
                            name,
                            "",
                            "",
                            dN,
                            "szt.",
                            "1"
                        });
        }

        private double CalculateD(List<Vertices> labelList, AcadSelectionSet ssBlock)
        {
            return 0;

        }

        /// <summary>
        /// Copies every block reference in ssBlock into blocklList, and also records in
        /// loopSymbolList the insertion point of each block whose name contains the configured loop
        /// block name. The selection set must contain block references, and it is cleared and
        /// deleted afterwards, so callers cannot reuse it.
        /// </summary>
        private void AnalizeBlock(List<Vertices> loopSymbolList, AcadSelectionSet ssBlock, List<Block> blocklList, string dwgName)
        {
            Print("Analize Block...");
            // An empty selection set is still cleared and deleted before returning, so both paths
            // release it.
            if (ssBlock.Count == 0)
            {
                ssBlock.Clear();
                ssBlock.Delete();
                return;
            }

            for (int i = 0; i < ssBlock.Count; i++)
            {
                AcadBlockReference item = ((ssBlock.Item(i) as AcadBlockReference));
                string textString = item.Name;
                // Prints a wait message at items 0, 500, 1000 and so on as progress on large sets.
                if (i % 500 == 0)
                {
                    Print("Proszę czekać...");
                }
                // Loop markers are recorded only when the caller passes a list. Their vertex ID is
                // -1 and they carry the dwgName argument.
                if (textString.Contains(configData.GetLoopBlockName()) && loopSymbolList != null)
                {
                    Print(configData.GetLoopBlockName());
                    loopSymbolList.Add(new Vertices(-1, item.InsertionPoint[0], item.InsertionPoint[1], 0, dwgName));
                }

                // Every block is added whatever its name, tagged with Globals.DwgName rather than
                // the dwgName argument and carrying its X scale factor.
                blocklList.Add(new Block(item.Name, item.InsertionPoint[0], item.InsertionPoint[1], item.Layer, item.Handle, Globals.DwgName, item.XScaleFactor));
            }
            // Deletes the selection set from the document so the name can be used for a new
            // selection set.
            ssBlock.Clear();
            ssBlock.Delete();
        }
    }
}
