/*
 * Works out the internal water volume of one sprinkler installation section and picks pipe sizes,
 * using a pipe graph (Gh) whose vertices and adjacency lists (slistEl) describe the network.
 * CalculateV first copies pipe-tag sizes found by GetDN onto the graph edges. It then adds up
 * cylinder volumes for every pipe edge, sprinkler drop, bend and riser, taking inside diameters
 * from GetInsidePipeDiameter. CountSprinklerByLine walks the graph breadth-first to total
 * sprinklers and K-factors, and CalculateDiameter turns such totals into a flow, a required bore
 * and the smallest catalogue pipe above it. The utilities draw or erase temporary polylines,
 * circles and path data on helper layers of the active drawing, and most lookup failures are
 * logged or added to errorList rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GcadVbaLib;
using System.Runtime.InteropServices;
using Bridge;
using DataStructure;
using System.Collections;
using NLog;

namespace SynoTro
{
    public partial class commCAD : IBridgeCAD
    {
        #region CALCULATE_V

        /// <summary>
        /// Oblicza objętość zaprojektowanej pętli instalacyjnej
        /// </summary>
        /// <param name="g">obiekt aplikacji GStarCAD</param>
        /// <param name="gr">graf zawierajacy wszystkie wierzchołki instalacji</param>
        /// <param name="blockList">lista bloków instalacyjnych</param>
        /// <param name="startID">wierszchołek od którego będzie liczone V</param>
        /// <returns>zwraca V w m3</returns>
        /// 
          public double CalculateV(GcadVbaLib.GcadApplication g,
                                 Gh gr, List<Block> blockList,
                                 int startID, Sections s, ProjectData pd)
            {
                // Volume is summed in cubic millimetres and converted only at the end. The
                // coordinate variables are reused by every loop below.
                double startPointX = 0;
                double startPointY = 0;
                double endPointX = 0;
                double endPointY = 0;
                double suma = 0;
                double V = 0;
                double unitScale = 1;
                double maximumDN = 0;
            // MaxDN is held as text such as "DN 50". Removing "DN " leaves the number that splits
            // distribution pipes from "next" material pipes. An unparsable value falls back to 50.
            if (!double.TryParse(s.SectionList[Globals.CurrentSectionID].MaxDN.Replace("DN ", ""), out maximumDN))
            {
                maximumDN = 50;
            }

            // unitScale turns drawing lengths into millimetres: cm is multiplied by 10, m by 1000,
            // and any other unit is left at 1. For example, a 2.5 m edge in a metre drawing counts
            // as 2500.
            if(Globals.DwgUnits == Units.cm)
            {
                unitScale = 10;
            }

            if (Globals.DwgUnits == Units.m)
            {
                unitScale = 1000;
            }


            int sprSum = 0;

            foreach (Block blc in blockList)
            {
                // Only sprinkler blocks whose name and layer match the current section count. Each
                // adds a vertical drop cylinder whose height is its ELEVATION attribute.
                if (blc.Name.Contains("_spr_0") && blc.LayerName.Contains(Globals.CurrentSectionName))
                {
                    // 12.6 is the radius the catch branch uses only when the failure happens
                    // before a diameter has been looked up.
                    double filed = 12.6;

                    try
                    {
                        GcadVbaLib.GcadBlockReference blockRef = g.ActiveDocument.HandleToObject(blc.Handle) as GcadVbaLib.GcadBlockReference;
                        Hashtable atr = GetAllAttribs(blockRef);
                        string elevaion = GetAttribFromHashtable("ELEVATION", atr);
                        string KFactor = GetAttribFromHashtable("K-FACTOR_OFF", atr);
                        double kf = 0;
                        // A K-factor of 160 or more gets a DN 32 drop. Anything lower, missing or
                        // unparsable gets DN 25. The inside diameter is halved to give the radius.
                        if (double.TryParse(KFactor, out kf) && kf >= 160)
                        {
                            filed = GetInsidePipeDiameter("DN 32", 
                                s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial,
                                s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin)/2;
                        }
                        else
                        {
                            filed = GetInsidePipeDiameter("DN 25",
                                s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial,
                                s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin) / 2;
                        }

                        double h = 0.1;//wysokość head'a
                        double.TryParse(elevaion, out h);
                        // The elevation is taken as an absolute value, so drops above and below
                        // the pipe count the same. For example, -0.35 gives 350 mm, and with a 15
                        // mm radius the drop adds π·225·350 ≈ 247,400 mm³.
                        h = Math.Abs(h * 1000);//przelicenie wartości z metrów na mm


                        double Field = Math.PI * filed * filed;
                        V += Field * (h);

                        
                        sprSum++;
                    }
                    catch (Exception ex)
                    {
                         
                        logger.Error(ex.Message);
                        // On failure the drop still adds a 100 mm tall cylinder, using whatever
                        // radius filed holds at that moment.
                        V += Math.PI * filed * filed * 100;
                    }
                }
            }

            // First pass: for edges leaving vertices in the active drawing, GetDN gets both
            // drawing names, so only tags from that drawing match. A non-zero tag size is stored
            // on the edge. Zero means no tag and keeps the edge's existing DN. An exception skips
            // only the remaining edges of that vertex.
            for (int i = 0; i < gr.PointList.Count; i++)
                {

                    try
                    {
                        for (int j = 0; j < gr.slistEl[i].Count; j++)
                        {
                            if (gr.PointList[i].DWG == g.ActiveDocument.Name)// sprawdzanie, czy punkt jest na bieżącym DWG
                            {
                                //pobranie kordynatów początku i końca przewodu
                                startPointX = gr.PointList[i].X;
                                startPointY = gr.PointList[i].Y;
                                endPointX = gr.slistEl[i][j].X;
                                endPointY = gr.slistEl[i][j].Y;

                                double dn = GetDN(g, blockList, startPointX, startPointY, endPointX, endPointY, 
                                    gr.PointList[i].DWG, gr.slistEl[i][j].DWG);
                                if (dn != 0)
                                {
                                    gr.slistEl[i][j].DN = dn;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex.Message);
                    }

                }

                
               // Receives startID only after every tagged DN has been written onto the edges.
               gr.BforDiameter(startID);

               
                

                Print("Proszę czekać...");
                double sprVvsprLength = 0;
                /// <summary>
                /// obliczanie odległości dla głównych rurek
                /// </summary>
                /// 
                for (int i = 0; i < gr.PointList.Count; i++)
                {

                    try
                    {
                       
                        // Second pass over every edge of every vertex, whatever its drawing. GetDN
                        // is called without drawing names here, so tags from any drawing can
                        // match.
                        for (int j = 0; j < gr.slistEl[i].Count; j++)
                        {
                            double fie = 0;

                            //pobranie kordynatów początku i końca przewodu
                            startPointX = gr.PointList[i].X;
                            startPointY = gr.PointList[i].Y;
                            endPointX = gr.slistEl[i][j].X;
                            endPointY = gr.slistEl[i][j].Y;
                           
                            

                            double dn = GetDN(g, blockList, startPointX, startPointY, endPointX, endPointY);
                            // A zero DN means no tag lies on the edge. The lookup for "DN 0" below
                            // then finds no pipe, which leaves fie at 0.
                            if(dn == 0)
                            {
                                Print("DN0");
                            }
                            // Collector pipes are recognised by layer name. Other pipes pick their
                            // material by comparing the DN stored on the edge, not the freshly
                            // read tag value, against maximumDN. The size string itself is always
                            // built from the tag value.
                            if (gr.GetPipeLayer(gr.PointList[i].X, gr.PointList[i].Y,
                                gr.slistEl[i][j].X, gr.slistEl[i][j].Y).Contains("_kolektory"))
                            {
                                fie = GetInsidePipeDiameter("DN " + dn, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial,
                                     s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin) / 2;
                            }
                            else
                            {
                                if(gr.slistEl[i][j].DN < maximumDN)
                                {
                                    fie = GetInsidePipeDiameter("DN " + dn, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial,
                                          s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin) / 2;
                                }
                                else
                                {
                                    fie = GetInsidePipeDiameter("DN " + dn, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, 
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin) / 2;
                                }
                            }

                            // Z is set to 0 for both ends, so the distance is the length in plan.
                            double[] pt1 = { gr.PointList[i].X, gr.PointList[i].Y, 0 };
                            double[] pt2 = { gr.slistEl[i][j].X, gr.slistEl[i][j].Y, 0 };

                           
                            double distansc3D = GetDistance3D(pt1, pt2);
                            suma += distansc3D;

                            if (dn == 100)
                            {
                                sprVvsprLength += distansc3D;
                            }
                                 
                            // Pipes with no diameter are reported unless they lie on a source
                            // layer. Coordinates are rounded to two decimals, and commas are
                            // turned into dots so the message does not depend on the culture's
                            // decimal separator.
                            if (fie == 0 && !gr.GetPipeLayer(gr.PointList[i].X, gr.PointList[i].Y,
                                gr.slistEl[i][j].X, gr.slistEl[i][j].Y).Contains("_Source_"))
                            {
                                errorList.Add("Wykryto przewód bez nadanej średnicy:X,Y: " +
                                    Math.Round(pt1[0], 2).ToString().Replace(",", ".") + "," + Math.Round(pt1[1], 2).ToString().Replace(",", ".") +
                                    "X,Y:" + Math.Round(pt2[0], 2).ToString().Replace(",", ".") + "," + Math.Round(pt2[1], 2).ToString().Replace(",", "."));
                            }

                            double Field = Math.PI * fie * fie;
                            // Edges on "_Source_" layers add no volume unless the current section
                            // itself is named "Source". For example, a 10 mm radius over 2 m in a
                            // metre drawing adds π·100·2000 ≈ 628,319 mm³.
                            if (!gr.GetPipeLayer(gr.PointList[i].X, gr.PointList[i].Y,
                                gr.slistEl[i][j].X, gr.slistEl[i][j].Y).Contains("_Source_") || s.SectionList[Globals.CurrentSectionID].Name == "Source")
                            {
                                   V += Field * (GetDistance3D(pt1, pt2) * unitScale);
                            }
                        }

                    }
                    catch(Exception ex)
                    {
                        logger.Error(ex.Message);
                    }
                   

                }

                // Each bend of the current section adds a vertical cylinder of height |Elevation|
                // at its own DN. "DN 40" becomes "40". An unparsable size leaves intDiameter at 0,
                // which falls below maximumDN.
                foreach (Bend blc in GetBends(s.SectionList[Globals.CurrentSectionID].Name))
                {

                    string diameter = blc.Diameter.Replace("DN", "");
                    diameter = diameter.Trim();
                    double intDiameter = 0;
                    double filed = 0;
                    double Field;
                    double.TryParse(diameter, out intDiameter);



                    
                    
                    // The starting type comes from a zero-length pipe query at the bend's own
                    // point.
                    PipeType pipeType = gr.GetPipeType(blc.X, blc.Y, blc.X, blc.Y, g.ActiveDocument.Name);

                    // If the bend sits on a graph vertex, it is promoted to Distribution in two
                    // cases: when any neighbouring edge is distribution, or when a neighbour's
                    // first outgoing edge is distribution or lies on a "_rozdzielcze" layer. Only
                    // the first edge of each neighbour is examined, and the first hit stops the
                    // search.
                    int idC = GetPointID(gr.PointList, blc.X, blc.Y, 0, g.ActiveDocument.Name);

                    if (idC >= 0)
                    {
                        foreach (Vertices vert in gr.slistEl[idC])
                        {
                            if (vert.PType == PipeType.Distribution)
                            {
                                pipeType = PipeType.Distribution;
                                break;
                            }
                            else
                            {
                                if (gr.slistEl[vert.ID].Count > 0)
                                {
                                    if (gr.slistEl[vert.ID][0].PType == PipeType.Distribution ||
                                        gr.GetPipeLayer(blc.X, blc.Y, gr.slistEl[vert.ID][0].X, gr.slistEl[vert.ID][0].Y).Contains("_rozdzielcze"))
                                    {
                                        pipeType = PipeType.Distribution;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    
                    // Distribution and Other bends use the same maximumDN split as straight pipes.
                    // Every other type uses the collector material and join.
                    if(pipeType == PipeType.Distribution || pipeType == PipeType.Other)
                    {
                        if (intDiameter < maximumDN)
                        {
                            filed = GetInsidePipeDiameter("DN " + diameter, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin) / 2;
                        }
                        else
                        {
                            filed = GetInsidePipeDiameter("DN " + diameter, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin) / 2;
                        }
                    }
                    else
                    {
                        filed = GetInsidePipeDiameter("DN " + diameter, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin) / 2;
                    }
                    Field = Math.PI * filed * filed;
                    V += Field * Math.Abs(blc.Elevation);
                }

                // Non-sprinkler risers on the current section's layers are sized with the
                // collector material. Their height comes from the active drawing's floor, adjusted
                // by GetRisersH, and is scaled by 1000 like the sprinkler drop heights.
                foreach (Riser blc in GetRisers())
                {
                    if (blc.EType != ElemetType.Sprinkler)
                    {
                        if (blc.Layer.Contains(Globals.CurrentSectionName))
                        {
                            string diameter = blc.Diameter.Replace("DN", "");
                            diameter = diameter.Trim();
                            double filed = 0;
                            filed = GetInsidePipeDiameter("DN " + diameter, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin) / 2;

                            double Field = Math.PI * filed * filed;
                            // The floor index returned for the active drawing is used directly to
                            // index FloorList.
                            int fID = pd.GetFloorIDByDwg(g.ActiveDocument.Name);
                            double heightOfTheFloor = pd.FloorItems.FloorList[fID].HeightFloor;
                            heightOfTheFloor = GetRisersH(pd, g.ActiveDocument.Name, heightOfTheFloor);
                            
                            V += Field * (Math.Abs(heightOfTheFloor) * 1000);
                        }
                    }
                }

                // One cubic metre is 1e9 mm³. Globals.TotalV grows on every call, so each section
                // calculated adds its own share to the running total.
                V = V / 1000000000;//przelicenie na metry sześcienne
                Print("V = " + V);
                Globals.TotalV += V;
                return V;
            }
        #endregion

        #region GET_DN
            /// <summary>
            /// Zwraca DN przewodu głównego
            /// </summary>
            /// <param name="startPointX">wsp. x wierzchołka początkowego</param>
            /// <param name="startPointY">wsp. y wierzchołka początkowego</param>
            /// <param name="endPointX">wsp. x wierzchołka końcowego</param>
            /// <param name="endPointY">wsp. y wierzchołka końcowego</param>
            /// <returns></returns>
            private double GetDN(GcadVbaLib.GcadApplication g,
                                 List<Block> blockList, 
                                 double startPointX, double startPointY, 
                                 double endPointX, double endPointY,string DWG = "", string DWG2 = "")
            {
                // The size comes from the first PipeTag block whose insertion point lies on the
                // segment, as judged by IntersectWithPoint.
                double[] startPoint = { startPointX, startPointY };
                double[] endPoint = { endPointX, endPointY };

                foreach (Block blc in blockList)
                {
                    // When drawing names are given, the block must belong to a drawing equal to
                    // both names, so two different names never match and the method returns 0.
                    // When both names are empty, blocks from any drawing qualify.
                    if ((blc.DwgName == DWG && blc.DwgName == DWG2) || (DWG == "" && DWG2 == ""))
                    {
                        if (blc.EType == ElemetType.PipeTag)
                        {
                            double[] point = { blc.X, blc.Y };
                            if (IntersectWithPoint(startPoint, endPoint, point))
                            {

                                try
                                {
                                    GcadVbaLib.GcadBlockReference blockRef = g.ActiveDocument.HandleToObject(blc.Handle) as GcadVbaLib.GcadBlockReference;
                                    Hashtable atr = GetAllAttribs(blockRef);
                                    // Substring(2) drops the first two characters, so "DN50" gives
                                    // 50. "DN 50" leaves " 50", which double.Parse accepts because
                                    // its default style allows leading white space. A missing or
                                    // short attribute is logged, and the search moves on to the
                                    // next block.
                                    double pipeSize = double.Parse(GetAttribFromHashtable("PIPE_SIZE", atr).Substring(2));
                                    return pipeSize;
                                }
                                catch (Exception ex)
                                {
                                    logger.Error(ex.Message);
                                }





                            }
                        }
                    }
                }
                // Zero tells callers that no readable tag lies on the segment.
                return 0;
            }


            /// <summary>
            /// Uses the same drawing filter and segment test as GetDN, but returns the ELEVATION
            /// attribute of the first matching tag. An unparsable elevation returns 0 at once
            /// instead of trying further blocks.
            /// </summary>
            private double GetZ(GcadVbaLib.GcadApplication g,
                                 List<Block> blockList,
                                 double startPointX, double startPointY,
                                 double endPointX, double endPointY, string DWG = "", string DWG2 = "")
            {
                double[] startPoint = { startPointX, startPointY };
                double[] endPoint = { endPointX, endPointY };

                double Z = 0;

                foreach (Block blc in blockList)
                {
                    if ((blc.DwgName == DWG && blc.DwgName == DWG2) || (DWG == "" && DWG2 == ""))
                    {
                        if (blc.EType == ElemetType.PipeTag)
                        {
                            double[] point = { blc.X, blc.Y};
                            if (IntersectWithPoint(startPoint, endPoint, point))
                            {

                                try
                                {
                                    GcadVbaLib.GcadBlockReference blockRef = g.ActiveDocument.HandleToObject(blc.Handle) as GcadVbaLib.GcadBlockReference;
                                    Hashtable atr = GetAllAttribs(blockRef);
                                    double.TryParse(GetAttribFromHashtable("ELEVATION", atr), out Z);
                                    return Z;
                                }
                                catch (Exception ex)
                                {
                                    logger.Error(ex.Message);
                                }





                            }
                        }
                    }
                }
                return 0;
            }

            /// <summary>
            /// Returns the first catalogue entry for the current standard whose nominal size text
            /// equals DN exactly, in the "DN 25" form that callers build, and whose material
            /// matches once line breaks are removed. An entry with a null ConnectionType matches
            /// any join type, so PipeList order decides between competing entries.
            /// </summary>
            private double GetInsidePipeDiameter(string DN, string material, string connectionType)
            {
                foreach (Pipe pipes in LIFEcadDatabase.PipesDB.PipeList)
                {
                    if (pipes.Standard == Globals.CurrentSprinklerStandardString)
                    {
                        if (pipes.NominalPipeSize == DN &&
                               pipes.TypeOfPipeMaterial.Replace("\n", "") == material.Replace("\n", ""))
                        {
                            if (pipes.ConnectionType == connectionType || pipes.ConnectionType == null)
                            {
                                return pipes.InsideDiameter;
                            }

                        }
                    }
                }

                // The message is both printed and collected. The returned 0 makes that element add
                // no volume.
                string m = "BŁĄD, nie znaleziono definicji przewodu dla: " + DN + "->" + material + "->" + connectionType;
                Print(m);
                errorList.Add(m);
                return 0;
            }
        #endregion

        #region CALCULATE_DIAMETER
            private string CalculateDiameter(Gh gr, int i, int j, int sprinklerCount, string maxDN,
            string material1, string connType1, string material2, string connType2, string material3, string connType3, bool isColector,
            double totalKFactor = 0, double minPressureAtSprinkler = 0)
            {
                // The speed limit comes from Globals by sprinkler count. Collectors, and branches
                // whose end vertex has no sprinkler data, use the average K = totalKFactor /
                // sprinklerCount, or 0 when the count is 0. An end sprinkler supplies its own K
                // and minimum pressure, raised to at least 0.5 for hazards containing "OH".
                double v = 6;
                double K = 0;
                double Pt = minPressureAtSprinkler;
                if (isColector)
                {
                    v = Globals.GetMaximumWaterSpeedInCollectorsPipeliness(sprinklerCount);
                    if (sprinklerCount > 0)
                    {
                        K = totalKFactor / sprinklerCount;
                    }
                }
                else
                {
                    v = Globals.GetMaximumWaterSpeedInDistributionPipelines(sprinklerCount);
                     if(gr.PointList[gr.slistEl[i][j].ID].sSprinkler != null)
                    {
                        K = gr.PointList[gr.slistEl[i][j].ID].sSprinkler.KFactor;
                        if (gr.PointList[gr.slistEl[i][j].ID].sSprinkler.OccupancyHazard.Contains("OH"))
                        {
                            Pt = Math.Max(0.5, gr.PointList[gr.slistEl[i][j].ID].sSprinkler.MinimumPressureAtSprinkler);
                        }
                        else
                        {
                            Pt = gr.PointList[gr.slistEl[i][j].ID].sSprinkler.MinimumPressureAtSprinkler;
                        }

                    }
                    else
                    {
                        v = Globals.GetMaximumWaterSpeedInDistributionPipelines(sprinklerCount);
                        if (sprinklerCount > 0)
                        {
                            K = totalKFactor / sprinklerCount;
                        }
                    }
                }
                // For example, K 80, Pt 0.5 and 3 heads give Qt ≈ 185.5, and at v 6 that gives d ≈
                // 25.6 mm.
                double Qt = calculateQt(K, Pt, sprinklerCount);
                double d = calculateD(Qt, v);

                // increase holds the smallest positive margin over d found so far. The strict > 0
                // rejects a bore exactly equal to d, and <= lets a later entry with an equal
                // margin replace an earlier one.
                double increase = Double.MaxValue;
                int id = -1;
                string DN = string.Empty;

                string mat = "";
                string con = "";
                string m1 = "";
                string c1 = "";
                string m2 = "";
                string c2 = "";
                foreach (Pipe pipes in LIFEcadDatabase.PipesDB.PipeList)
                {
                    if(pipes.Standard == Globals.CurrentSprinklerStandardString)
                    {
                        if (isColector)
                        {
                                mat = "";
                                con = "";
                            if (pipes.TypeOfPipeMaterial != null)
                            {
                                mat = pipes.TypeOfPipeMaterial.Replace("\n", "");
                            }
                            if (pipes.ConnectionType != null)
                            {
                                con = pipes.ConnectionType.Replace("\n", "");
                            }
                            if (pipes.InsideDiameter - d > 0 && pipes.InsideDiameter - d <= increase && 
                                material3 == mat && connType3 == con)
                            {
                                increase = pipes.InsideDiameter - d;
                                id = pipes.Id;

                            }
                        }
                        else
                        {
                                m1 = "";
                                c1 = "";
                            if (pipes.TypeOfPipeMaterial != null)
                            {
                                m1 = pipes.TypeOfPipeMaterial.Replace("\n", "");
                            }
                            if (pipes.ConnectionType != null)
                            {
                                c1 = pipes.ConnectionType.Replace("\n", "");
                            }

                            // Remove(0, 3) strips "DN " so that "DN 50" gives 50. Branch pipes at
                            // or below maxDN must match material1/connType1, and larger ones must
                            // match material2/connType2. A size text not in that form makes
                            // int.Parse throw here, uncaught.
                            if ((pipes.InsideDiameter - d > 0 && pipes.InsideDiameter - d <= increase && 
                                material1 == m1 && connType1 == c1 && int.Parse(maxDN.Remove(0, 3)) >= int.Parse(pipes.NominalPipeSize.Remove(0, 3))) || 
                                (pipes.InsideDiameter - d > 0 && pipes.InsideDiameter - d <= increase && 
                                material2 == m1 && connType2 == c1 && int.Parse(maxDN.Remove(0, 3)) < int.Parse(pipes.NominalPipeSize.Remove(0, 3))))
                            {
                                increase = pipes.InsideDiameter - d;
                                id = pipes.Id;

                            }
                        }
                    }
                   

                }

                // A found pipe is recognised by a positive Id, and its nominal size is copied from
                // the entry carrying that Id. Otherwise the required bore, rounded to one decimal,
                // is reported and an empty string is returned.
                if (id > 0)
                {
                    foreach (Pipe pipe in LIFEcadDatabase.PipesDB.PipeList)
                    {
                        if (pipe.Id == id)
                        {
                            DN = pipe.NominalPipeSize;
                        }
                    }
                }
                else
                {
                    if (isColector)
                    {
                        errorList.Add("Nie znaleziono wymaganej rury: " +
                            "d >= " + Math.Round(d,1) + " " +
                            "materiał " + material3);
                    }
                    else
                    {
                        errorList.Add("Nie znaleziono wymaganej rury: " +
                          "d >= " + Math.Round(d, 1) + " " +
                          "materiał " + material1 + "->" + material2);
                    }
                }
                return DN;
            }

            private int CountSprinklerByLine(int startID, Gh gr, ref double totalKFactor, ref double totalPressure,
                ref string occupancyHazard, ref string sprinklerType)
            {
                // Visited flags are cleared first, then a breadth-first walk from startID follows
                // slistEl. Vertices are marked when enqueued, so each is handled once, and the
                // flags stay set after return.
                gr.ClearVisited();
                int sprinklerCountESFR = 0;
                int sprinklerCountCMSA = 0;
                int sprinklerCountNormal = 0;
               

                double sumOfKESFR = 0;
                double sumOfKCMSA = 0;
                double sumOfKNormal = 0;

                double sumOfPESFR = 0;
                double sumOfPCMSA = 0;
                double sumOfPNormal = 0;

                // The caps work as named: ESFR heads are limited by normalSprCount (15, or the
                // SprinklerCount of ESFR heads), CMSA heads by ESFRSprCount (35, from CMSA heads)
                // and others by CMSASprCount (50, or MinimumCalculateArea / 7.5 + 1). For example,
                // an area of 72 gives 9.6, which truncates to 9, plus 1 makes 10.
                int ESFRSprCount = 35;
                int CMSASprCount = 50;
                int normalSprCount = 15;
                // ccount counts every sprinkler vertex reached, regardless of family or caps.
                int ccount = 0;

                string jj = "";

                Queue<int> numbers = new Queue<int>();
                Vertices v = gr.PointList[startID];
                v.Visited = true;
                numbers.Enqueue(v.ID);
                int vid = v.ID;
                // The start vertex is counted before any cap check.
                if (v.EType == ElemetType.Sprinkler)
                {
                    ccount++;
                    if (v.sSprinkler != null)
                    {
                        totalKFactor += v.sSprinkler.KFactor;
                        totalPressure += v.sSprinkler.MinimumPressureAtSprinkler;
                        // occupancyHazard and sprinklerType end up as those of the last sprinkler
                        // with data reached in breadth-first order.
                        occupancyHazard = v.sSprinkler.OccupancyHazard;
                        sprinklerType = v.sSprinkler.SprinklerType;
                        if (v.sSprinkler.SprinklerType == "ESFR")
                        {
                            sprinklerCountESFR++;
                            sumOfKESFR += v.sSprinkler.KFactor;
                            sumOfPESFR += v.sSprinkler.MinimumPressureAtSprinkler;
                            normalSprCount = v.sSprinkler.SprinklerCount;

                        }
                        else if(v.sSprinkler.SprinklerType == "CMSA")
                        {
                            sprinklerCountCMSA++;
                            sumOfKCMSA += v.sSprinkler.KFactor;
                            sumOfPCMSA += v.sSprinkler.MinimumPressureAtSprinkler;
                            ESFRSprCount = v.sSprinkler.SprinklerCount;
                        }
                        else
                        {
                            if(v.sSprinkler.SprinklerType != "ESFR" || v.sSprinkler.SprinklerType != "CMSA")
                            {
                                sprinklerCountNormal++;
                                sumOfKNormal += v.sSprinkler.KFactor;
                                sumOfPNormal += v.sSprinkler.MinimumPressureAtSprinkler;
                                try
                                {
                                    CMSASprCount = (int)(v.sSprinkler.MinimumCalculateArea / 7.5) + 1;
                                }
                                catch (Exception ex)
                                {
                                    CMSASprCount = 55;//zabezpieczenie...
                                }
                            }
                           
                        }
                    }
                }
                while (numbers.Count > 0)
                {
                    vid = numbers.Dequeue();
                    jj = jj + "->" + vid.ToString();

                    // Non-sprinkler vertices are enqueued too, so the walk passes through fittings
                    // and junctions.
                    for (int j = 0; j < gr.slistEl[vid].Count; j++)
                    {
                        if (gr.PointList[gr.slistEl[vid][j].ID].Visited == false)
                        {
                            gr.PointList[gr.slistEl[vid][j].ID].Visited = true;
                            if (gr.PointList[gr.slistEl[vid][j].ID].EType == ElemetType.Sprinkler)
                            {
                                ccount++;
                                if (gr.PointList[gr.slistEl[vid][j].ID].sSprinkler != null)
                                {
                                    totalKFactor += gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.KFactor;
                                    totalPressure += gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.MinimumPressureAtSprinkler;
                                    occupancyHazard = gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.OccupancyHazard;
                                    sprinklerType = gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.SprinklerType;

                                    // Once a family reaches its cap, further heads of that family
                                    // still add to ccount and to the ref totals, but no longer to
                                    // that family's sums.
                                    if (gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.SprinklerType == "ESFR" && sprinklerCountESFR < normalSprCount)
                                    {
                                        sprinklerCountESFR++;
                                        sumOfKESFR += gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.KFactor;
                                        sumOfPESFR += gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.MinimumPressureAtSprinkler;
                                        if (gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.SprinklerCount > 0)
                                        {
                                            normalSprCount = gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.SprinklerCount;
                                        }
                                    }
                                    else if (gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.SprinklerType == "CMSA" && sprinklerCountCMSA < ESFRSprCount)
                                    {
                                        sprinklerCountCMSA++;
                                        sumOfKCMSA += gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.KFactor;
                                        sumOfPCMSA += gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.MinimumPressureAtSprinkler;
                                        if (gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.SprinklerCount > 0)
                                        {
                                            ESFRSprCount = gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.SprinklerCount;
                                        }
                                        
                                    }
                                    else if(sprinklerCountNormal < CMSASprCount && 
                                        (gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.SprinklerType != "ESFR" && 
                                        gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.SprinklerType != "CMSA"))
                                    {
                                        sprinklerCountNormal++;
                                        sumOfKNormal += gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.KFactor;
                                        sumOfPNormal += gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.MinimumPressureAtSprinkler;
                                        try
                                        {
                                            CMSASprCount = (int)(gr.PointList[gr.slistEl[vid][j].ID].sSprinkler.MinimumCalculateArea / 7.5) + 1;
                                        }
                                        catch (Exception ex)
                                        {
                                            CMSASprCount = 55;//zabezpieczenie...
                                        }
                                    }
                                    
                                }
                                
                            }
                            numbers.Enqueue(gr.slistEl[vid][j].ID);
                        }
                    }
                }

                // The family with the largest K sum wins, with ties going to ESFR, then CMSA, then
                // the rest. The ref totals are overwritten with that family's sums. For example,
                // three 80 K normal heads and no others return 3 with totalKFactor 240.
                if (sumOfKESFR >= sumOfKCMSA && sumOfKESFR >= sumOfKNormal)
                {
                    totalKFactor = sumOfKESFR;
                    totalPressure = sumOfPESFR;
                    return sprinklerCountESFR;
                }
                else if (sumOfKCMSA >= sumOfKESFR && sumOfKCMSA >= sumOfKNormal)
                {
                    totalKFactor = sumOfKCMSA;
                    totalPressure = sumOfPCMSA;
                    return sprinklerCountCMSA;
                }
                else if (sumOfKNormal >= sumOfKESFR && sumOfKNormal >= sumOfKCMSA)
                {
                    totalKFactor = sumOfKNormal;
                    totalPressure = sumOfPNormal;
                    return sprinklerCountNormal;
                }
                
                return ccount;
            }

            private static double calculateQt(double k, double Pt, int count)
            {
                double qt = 0;
                // Flow per head is K·√P. The pressure rises by 0.1 after each of the first ten
                // heads and then stays put. For example, K 80 from 0.5 gives 56.6 + 62.0 + 66.9 =
                // 185.5. A count of 0 gives 0.
                for (int i = 0; i < count; i++)
                {
                    qt += (k * Math.Sqrt(Pt));
                    if(i < 10)
                    Pt += 0.1;
                }
                return qt;
            }

            private static double calculateD(double Qt, double v)
            {
                // Dividing by 60000 turns litres per minute into cubic metres per second. d = √(4Q
                // / (πv)) uses 3.14 for π, and ×1000 gives millimetres. For example, 185.5 l/min
                // at 6 gives √(4·0.0030917 / 18.84) ≈ 0.0256 m, or 25.6 mm.
                return Math.Sqrt((Qt / 60000) / (3.14 * v) * 4) * 1000;
            }

            #endregion


            #region UTILITIES
            private void MakePLine(GcadVbaLib.GcadApplication g, Gh gr)
            {
                SetActiveLayer("RentaVio_spr_tmp");

                // The width uses integer division: 20 stays 20 except in metres, where it becomes
                // 2, and in millimetres, where 20 / 100 truncates to 0.
                int lineSize = 20;
                if (Globals.DwgUnits == Units.m)
                {
                    lineSize = lineSize / 10;
                }
                if (Globals.DwgUnits == Units.mm)
                {
                    lineSize = lineSize / 100;
                }

                // Each edge of the gr.dG graph becomes one magenta two-vertex polyline on the
                // temporary layer.
                for (int i = 0; i < gr.dG.PointList.Count; i++)
                {
                    //pobranie kordynatów początku i końca przewodu
                    double x1 = gr.dG.PointList[i].X;
                    double y1 = gr.dG.PointList[i].Y;
                    double z1 = gr.dG.PointList[i].Z;

                    if (gr.dG.slistEl[i].Count != 0)
                    {
                        for (int j = 0; j < gr.dG.slistEl[i].Count; j++)
                        {
                            double x2 = gr.dG.slistEl[i][j].X;
                            double y2 = gr.dG.slistEl[i][j].Y;
                            double z2 = gr.dG.slistEl[i][j].Z;

                            // AddPolyline takes a flat array of x, y, z triplets. Here the edge's
                            // end point comes first and the vertex second.
                            double[] l = { x2, y2, z2, x1, y1, z1 };
                            GcadVbaLib.GcadPolyline myPolyline = (GcadVbaLib.GcadPolyline)g.ActiveDocument.ModelSpace.AddPolyline(l);
                            myPolyline.ConstantWidth = lineSize;
                            myPolyline.color = GcadVbaLib.GCAD_COLOR.gcMagenta;
                        }
                    }
                    


                }

            }

            private void DrawCircle(GcadVbaLib.GcadApplication g, Gh gr)
            {
                SetActiveLayer("RentaVio_spr_tmp");
                // The radius is 100, or 10 in metres, or 1 in millimetres, again by integer
                // division.
                int radius = 100;
                if (Globals.DwgUnits == Units.m)
                {
                    radius = radius / 10;
                }
                if (Globals.DwgUnits == Units.mm)
                {
                    radius = radius / 100;
                }

                double[] startPoint = { gr.PointList[gr.maxID].X,
                                        gr.PointList[gr.maxID].Y,
                                        gr.PointList[gr.maxID].Z };

                // The circle marks vertex maxID. Its drawing is opened first if it is not active,
                // so the circle lands there. The centre is read before the switch.
                if(gr.PointList[gr.maxID].DWG != g.ActiveDocument.Name)
                {
                    OpenFile(gr.PointList[gr.maxID].DWG);
                }
                g.ActiveDocument.ModelSpace.AddCircle(startPoint, radius);
            }

            private static void DeleteLeader(GcadVbaLib.GcadApplication g)
            {
                string curLayer = "RentaVio_spr_tmp";
                // DXF group code 8 filters by layer, so everything on the temporary layer is
                // selected and erased.
                short[] type = new short[] { 8 };
                object[] data = new object[] { curLayer };

                // The selection set is created under a fixed name and deleted at the end, so the
                // same name, which DeletePLine also uses, can be added again on the next call.
                GcadVbaLib.IGcadSelectionSet selectionSet = (GcadVbaLib.IGcadSelectionSet)g.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetLeader");
                selectionSet.Clear();
                selectionSet.Select(GcSelect.gcSelectionSetAll, null, null, type, data);
                selectionSet.Erase();
                selectionSet.Clear();
                selectionSet.Delete();
            }

            private static void DeletePLine(GcadVbaLib.GcadApplication g)
            {
                string curLayer = "RentaVio_spr_tmp";
                // Code -4 opens and closes grouped conditions, 0 filters by entity type and 8 by
                // layer. Both groups must hold, so only POLYLINE entities on the temporary layer
                // are selected.
                short[] type = new short[] { -4, 0, -4, -4, 8, -4 };
                object[] data = new object[] { "<AND", "POLYLINE", "AND>", "<AND", curLayer, "AND>" };


                GcadVbaLib.IGcadSelectionSet selectionSet = (GcadVbaLib.IGcadSelectionSet)g.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetLeader");
                selectionSet.Clear();
                selectionSet.Select(GcSelect.gcSelectionSetAll, null, null, type, data);
                selectionSet.Erase();
                selectionSet.Clear();
                selectionSet.Delete();
            }

            /// <summary>
            /// Usuwanie ścieżki z kolektorów
            /// </summary>
            public void DeletePath()
            {
                // Attaches to the running CAD instance through its COM class name. For each floor
                // it sets Globals.H to that floor's default ordinate and opens the floor's drawing
                // if one is set. It then clears the temporary layer and the data on
                // "RentaVio_spr_calculate". Floors without a drawing file act on whichever drawing
                // is active.
                GcadVbaLib.GcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;
                foreach (Floor fl in Globals.FloorItems.FloorList)
                {
                    Globals.H = fl.DefaultPipelineOrdinate;
                    if (fl.DwgFile != string.Empty)
                    {
                        OpenFile(fl.DwgFile);
                    }
                    DeleteLeader(g);
                    DeleteDataFromLayer("RentaVio_spr_calculate");
                }
                   
                

            }
            #endregion
    }
}
