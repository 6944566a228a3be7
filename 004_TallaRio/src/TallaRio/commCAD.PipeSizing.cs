/*
 * Works out how much water a sprinkler section's pipework holds and chooses pipe sizes, using
 * pipe-tag blocks in the running AutoCAD drawing, the section graph gr and the shared pipe
 * database. CalculateV first copies tag sizes onto the graph's edges and calls gr.BforDiameter
 * from the start vertex. It then sums πr² times length over sprinkler drops, edges, bends and
 * risers in millimetres, and returns cubic metres. CalculateDiameter turns a sprinkler count and
 * K-factor into a flow with calculateQt, then into a minimum bore with calculateD, and picks a
 * database pipe wider than that bore. GetInsidePipeDiameter is the shared lookup from nominal
 * size, material and joint to inside diameter, and failed lookups add text to errorList. Global
 * state such as Globals.CurrentSectionID, CurrentSectionName and DwgUnits steers every
 * calculation, and the remaining helpers draw or erase temporary geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using DataStructure;

using AutoCAD;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
using NLog;

namespace TallaRio
{
    public partial class commCAD : Bridge.IBridgeCAD
    {
        #region HydraulicCalculations


        /// <summary>
        /// Returns the section's volume in cubic metres and also adds it to Globals.TotalV, so
        /// repeated calls accumulate there. Settings are read from s.SectionList at
        /// Globals.CurrentSectionID while blocks are filtered by Globals.CurrentSectionName, so
        /// both must refer to the same section before the call. Every inside diameter is halved
        /// before use, so each area below is πr² with r a radius.
        /// </summary>
        public double CalculateV(AcadApplication g, Gh gr, List<Block> blockList, int startID, Sections s, ProjectData pd)
        {


            double startPointX = 0;
            double startPointY = 0;
            double endPointX = 0;
            double endPointY = 0;
            // Holds cubic millimetres until the division by 10^9 at the end.
            double result = 0; //wielkosc wody obiegowej w tym sekcji

            // Drawing lengths are scaled by this factor: mm keeps 1, cm gives 10 and m gives 1000,
            // so a 2.5 m edge counts as 2500.
            double multiFactor = 1;

            double maxDn = 0;
            // MaxDN is text such as "DN 65"; removing "DN " leaves 65. Text that doesn't parse
            // falls back to 50. Edges and bends below this size use the distribution material, the
            // rest the next material.
            if (!double.TryParse(s.SectionList[Globals.CurrentSectionID].MaxDN.Replace("DN ", ""), out maxDn))
            {
                maxDn = 50;

            }

            // Lengths are taken to millimetres, the unit of the areas below.
            if (Globals.DwgUnits == Units.cm)
            {
                multiFactor = 10;
            }
            if (Globals.DwgUnits == Units.m)
            {
                multiFactor = 1000;
            }



            int count = 0;
            double _100Z = 0;
            foreach (Block blockRef in blockList)
            {

                // Only sprinkler blocks whose name holds "_spr_0" and whose layer carries the
                // current section name add a drop volume.
                if ((blockRef.Name.Contains("_spr_0")) && (blockRef.LayerName.Contains(Globals.CurrentSectionName)))
                {
                    // Stays as the radius if an exception is thrown before the lookup below
                    // replaces it.
                    double innerDiameter = 12.6;
                    try
                    {
                        // The block is found by handle in the active document; any exception while
                        // reading it or its attributes goes to the catch below.
                        AcadBlockReference block = g.ActiveDocument.HandleToObject(blockRef.Handle) as AcadBlockReference;
                        Hashtable attribs = GetAllAttribs(block);
                        String attElevation = GetAttribFromHashtable("ELEVATION", attribs);
                        var attFlowRate = GetAttribFromHashtable("DESCRIPTION_03", attribs);
                        double flowRate;
                        // DESCRIPTION_03 is parsed as a number and passed to
                        // Globals.GetSprinklerDN to get the drop's nominal size; text that doesn't
                        // parse falls back to DN 25.
                        if (double.TryParse(attFlowRate, out flowRate))
                        {
                            innerDiameter = GetInsidePipeDiameter("DN " + Globals.GetSprinklerDN(flowRate).ToString(), s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin) / 2;
                        }
                        else
                        {
                            innerDiameter = GetInsidePipeDiameter("DN 25", s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin) / 2;

                        }


                        double height = 0.1;
                        // double.TryParse writes 0 when ELEVATION doesn't parse, replacing the 0.1
                        // above, so such a drop adds no volume. The elevation is multiplied by a
                        // fixed 1000 whatever Globals.DwgUnits says, and Math.Abs lets negative
                        // values count, e.g. -0.35 gives 350.
                        double.TryParse(attElevation, out height);
                        height = Math.Abs(height * 1000);
                        double crossSectionalAreasprRiser = Math.PI * (innerDiameter) * (innerDiameter);
                        result += crossSectionalAreasprRiser * height;
                        count++;

                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex.Message);
                        // A failing block still adds a drop with a fixed height of 100 and
                        // whatever radius innerDiameter holds at that point.
                        result += 3.141592653589793 * innerDiameter * innerDiameter * 100;

                    }
                }
            }

            #region FIX

            //przypisywanie do poszczególnych odcinków  DN


            for (int i = 0; i < gr.PointList.Count; i++)
            {
                // An exception on one vertex is logged and drops the rest of that vertex's edges,
                // not the whole pass.
                try
                {
                    for (int j = 0; j < gr.slistEl[i].Count; j++)
                    {
                        // Only edges whose start vertex belongs to the active drawing get a DN
                        // from tags here.
                        if (gr.PointList[i].DWG == g.ActiveDocument.Name)
                        {
                            startPointX = gr.PointList[i].X;
                            startPointY = gr.PointList[i].Y;
                            endPointX = gr.slistEl[i][j].X;
                            endPointY = gr.slistEl[i][j].Y;


                            // Passing both drawing names limits GetDN to pipe tags in this drawing.
                            // A result of 0 leaves the edge's existing DN in place.
                            double result1 = GetDN(g, blockList, startPointX, startPointY, endPointX, endPointY, gr.PointList[i].DWG, gr.slistEl[i][j].DWG);


                            // When the two endpoints lie in different drawings, no block's DwgName
                            // can equal both names, so GetDN returns 0 and the edge keeps its DN.
                            if (result1 != 0)


                            {
                                gr.slistEl[i][j].DN = result1;
                            }

                        }

                    }
                }
                catch (Exception ex)
                { logger.Error(ex.Message); }
            }

            // This runs only after pipe tag sizes have been written onto the edges in the loop
            // above.
            gr.BforDiameter(startID, false);
            Print("Proszę czekać...");
            double TotalLength = 0;

            for (int i = 0; i < gr.PointList.Count; i++)
            {
                try
                {

                    for (int j = 0; j < gr.slistEl[i].Count; j++)
                    {
                        // Stays 0 if no lookup finds a definition, which raises the
                        // missing-diameter error below unless the edge is on a _Source_ layer.
                        double pipeInnerDiameter = 0;

                        startPointX = gr.PointList[i].X;
                        startPointY = gr.PointList[i].Y;
                        endPointX = gr.slistEl[i][j].X;
                        endPointY = gr.slistEl[i][j].Y;
                        // No drawing names are passed here, so pipe tags from every drawing are
                        // matched.
                        double dn = GetDN(g, blockList, startPointX, startPointY, endPointX, endPointY);
                        // A dn of 0 means no tag lay on the segment; the lookups below then search
                        // for the text "DN 0".
                        if (dn == 0.0)
                        {

                            Print("DN0");
                        }

                        // Edges on a layer containing "_kolektory" use the collector material and
                        // joint; all others use the distribution or next material.
                        if (gr.GetPipeLayer(gr.PointList[i].X, gr.PointList[i].Y, gr.slistEl[i][j].X, gr.slistEl[i][j].Y).Contains("_kolektory"))
                        {
                            pipeInnerDiameter = GetInsidePipeDiameter("DN " + dn, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin) / 2;
                        }
                        else
                        {
                            // The material choice uses the DN stored on the edge, while the lookup
                            // uses dn from the pipe tag.
                            if (gr.slistEl[i][j].DN < maxDn)
                            {
                                pipeInnerDiameter = GetInsidePipeDiameter("DN " + dn, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin) / 2;
                            }
                            else
                            {
                                pipeInnerDiameter = GetInsidePipeDiameter("DN " + dn, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin) / 2;

                            }
                        }


                        // ilość wody na odcinku
                        double[] startPoint = { gr.PointList[i].X, gr.PointList[i].Y, 0 };
                        double[] endPoint = { gr.slistEl[i][j].X, gr.slistEl[i][j].Y, 0 };
                        // Both points carry z 0, so only the X and Y differences reach
                        // GetDistance3D.
                        double pathPipeLength = GetDistance3D(startPoint, endPoint);
                        TotalLength += pathPipeLength;
                        if (dn == 100)
                        {
                            _100Z += pathPipeLength;
                        }
                        // Edges with no diameter found are reported with both end coordinates,
                        // rounded to two places and with commas turned into dots, except edges on
                        // _Source_ layers.
                        if ((pipeInnerDiameter == 0) && (!gr.GetPipeLayer(gr.PointList[i].X, gr.PointList[i].Y, gr.slistEl[i][j].X, gr.slistEl[i][j].Y).Contains("_Source_")))
                        {
                            errorList.Add("Wykryto przewód bez nadanej średnicy:X,Y: " + Math.Round(startPoint[0], 2).ToString().Replace(",", ".") + "," + Math.Round(startPoint[1], 2).ToString().Replace(",", ".") + "X,Y:" + Math.Round(endPoint[0], 2).ToString().Replace(",", ".") + "," + Math.Round(endPoint[1], 2).ToString().Replace(",", "."));
                        }


                        double crossSectionalArea = Math.PI * (pipeInnerDiameter) * (pipeInnerDiameter);
                        // An edge on a _Source_ layer adds volume only when the current section is
                        // named "Source"; every other edge adds πr² times its length scaled by
                        // multiFactor.
                        if (!gr.GetPipeLayer(gr.PointList[i].X, gr.PointList[i].Y, gr.slistEl[i][j].X, gr.slistEl[i][j].Y).Contains("_Source_") || s.SectionList[Globals.CurrentSectionID].Name == "Source")
                        {
                            result += crossSectionalArea * (GetDistance3D(startPoint, endPoint) * multiFactor);
                        }

                    }

                }
                catch (Exception ex) { logger.Error(ex.Message); }

            }

            // Each bend of the current section adds πr² times the absolute value of its Elevation,
            // used as stored with no unit factor.
            foreach (var b in GetBends(s.SectionList[Globals.CurrentSectionID].Name))
            {
                // Text such as "DN50" or "DN 50" becomes "50"; if it doesn't parse, dn stays 0 and
                // the material choice below treats the bend as below maxDn.
                var diameter = b.Diameter.Replace("DN", "");
                diameter = diameter.Trim();

                double dn = 0;
                double innerPipeDiameter = 0;
                double.TryParse(diameter, out dn);

                // The type starts as what the graph reports at the bend's point, given as both
                // ends of a segment.
                PipeType type = gr.GetPipeType(b.X, b.Y, b.X, b.Y, g.ActiveDocument.Name);

                // If the bend sits on a graph vertex, it counts as distribution when any edge from
                // that vertex is distribution, or when the first edge out of a neighbouring vertex
                // is distribution or lies on a "_rozdzielcze" layer. The first such edge ends the
                // search; a negative index keeps the type from the graph.
                var indexOfPoint = GetPointID(gr.PointList, b.X, b.Y, 0, g.ActiveDocument.Name);
                if (indexOfPoint >= 0)
                {
                    foreach (var item in gr.slistEl[indexOfPoint])
                    {
                        if (item.PType == PipeType.Distribution)
                        {
                            type = PipeType.Distribution;
                            break;
                        }
                        else if (gr.slistEl[item.ID].Count > 0 && (gr.slistEl[item.ID][0].PType == PipeType.Distribution || gr.GetPipeLayer(b.X, b.Y, gr.slistEl[item.ID][0].X, gr.slistEl[item.ID][0].Y).Contains("_rozdzielcze")))
                        {
                            type = PipeType.Distribution;
                            break;
                        }

                    }
                }

                // Distribution and Other bends choose material by size against maxDn, as edges do;
                // any other type uses the collector material and joint.
                if (type == PipeType.Distribution || type == PipeType.Other)
                {
                    if (dn < maxDn)
                    {
                        innerPipeDiameter = GetInsidePipeDiameter("DN " + diameter, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin) / 2;
                    }
                    else
                    {
                        innerPipeDiameter = GetInsidePipeDiameter("DN " + diameter, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin) / 2;

                    }
                }
                else
                {
                    innerPipeDiameter = GetInsidePipeDiameter("DN " + diameter, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin) / 2;
                }




                double crossSectionalAreaBend = Math.PI * (innerPipeDiameter) * (innerPipeDiameter);

                double bendResult = crossSectionalAreaBend * Math.Abs(b.Elevation);
                result += bendResult;
            }


            // Piony

            foreach (var riser in GetRisers())
            {
                // Elements typed as Bend are skipped here, and only risers on a layer carrying the
                // current section name count.
                if (riser.EType != ElemetType.Bend && riser.Layer.Contains(Globals.CurrentSectionName))
                {
                    var diameter = riser.Diameter.Replace("DN", "");
                    diameter = diameter.Trim();
                    double innerPipeDiameter = 0;

                    // Every riser uses the collector material and joint, whatever its size.
                    innerPipeDiameter = GetInsidePipeDiameter("DN " + diameter, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin) / 2;

                    double crossSectionalAreaRiser = Math.PI * (innerPipeDiameter) * (innerPipeDiameter);

                    // The height starts from the active drawing's floor and GetRisersH may replace
                    // it; it is then scaled by a fixed 1000, e.g. 3.2 gives 3200.
                    int floorId = pd.GetFloorIDByDwg(g.ActiveDocument.Name);
                    double floorHeight = pd.FloorItems.FloorList[floorId].HeightFloor;

                    floorHeight = GetRisersH(pd, g.ActiveDocument.Name, floorHeight);

                    double riserResult = crossSectionalAreaRiser * (Math.Abs(floorHeight) * 1000);


                    result += riserResult;

                }
            }

            // With lengths in millimetres the sum is in cubic millimetres, and dividing by 10^9
            // gives cubic metres, e.g. 2.5e9 becomes 2.5.
            result /= 1000000000;

            Print("V = " + result.ToString());
            Globals.TotalV += result;

            return result;

            #endregion
        }

        /// <summary>
        /// Returns the size from the first pipe tag in blockList that IntersectWithPoint places on
        /// the segment, so list order decides when several tags match. With no drawing names every
        /// tag is tried; with names, a tag's DwgName must equal both. Only X and Y are compared.
        /// </summary>
        private double GetDN(AcadApplication g, List<Block> blockList, double startPointX, double startPointY, double endPointX, double endPointY, string DWG = "", string DWG2 = "")
        {

            double[] startPoint = { startPointX, startPointY };
            double[] endPoint = { endPointX, endPointY };


            foreach (Block blockRef in blockList)
            {


                if (((blockRef.DwgName == DWG) && (blockRef.DwgName == DWG2)) || ((DWG == "") && (DWG2 == "")))
                {


                    if (blockRef.EType == ElemetType.PipeTag)
                    {
                        double[] blockPoints = { blockRef.X, blockRef.Y };

                        if (IntersectWithPoint(startPoint, endPoint, blockPoints))
                        {
                            try
                            {
                                AcadBlockReference block = g.ActiveDocument.HandleToObject(blockRef.Handle) as AcadBlockReference;
                                Hashtable attribs = GetAllAttribs(block);
                                // Substring(2) drops the first two characters of PIPE_SIZE, and
                                // the rest must parse as a number. If it doesn't, the error is
                                // logged and the search moves on to the next pipe tag.
                                return Double.Parse(GetAttribFromHashtable("PIPE_SIZE", attribs).Substring(2));
                            }
                            catch (Exception ex) { logger.Error(ex.Message); }

                        }
                    }
                }
            }
            // 0 means no pipe tag lies on the segment.
            return 0;
        }

        /// <summary>
        /// Same search as GetDN, but returns the ELEVATION attribute of the first matching pipe
        /// tag. An ELEVATION that doesn't parse gives 0 through TryParse, and 0 is also returned
        /// when no tag matches, so the two cases can't be told apart.
        /// </summary>
        private double GetZ(AcadApplication g, List<Block> blockList, double startPointX, double startPointY, double endPointX, double endPointY, string DWG = "", string DWG2 = "")
        {

            double[] startPoint = { startPointX, startPointY };
            double[] endPoint = { endPointX, endPointY };
            double result = 0;

            foreach (Block blockRef in blockList)
            {


                if (((blockRef.DwgName == DWG) && (blockRef.DwgName == DWG2)) || ((DWG == "") && (DWG2 == "")))
                {


                    if (blockRef.EType == ElemetType.PipeTag)
                    {
                        double[] blockPoints = { blockRef.X, blockRef.Y };

                        if (IntersectWithPoint(startPoint, endPoint, blockPoints))
                        {
                            try
                            {
                                AcadBlockReference block = g.ActiveDocument.HandleToObject(blockRef.Handle) as AcadBlockReference;
                                Hashtable attribs = GetAllAttribs(block);

                                double.TryParse(GetAttribFromHashtable("ELEVATION", attribs), out result);
                                return result;
                            }
                            catch (Exception ex) { logger.Error(ex.Message); }

                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the first PipesDB entry for the current sprinkler standard whose NominalPipeSize
        /// equals DN exactly, e.g. "DN 25", and whose material matches once newlines are removed.
        /// An entry with a null ConnectionType matches any joint, so entry order decides between it
        /// and an exact match. Callers halve the result to get a radius. With no match, the message
        /// is printed, added to errorList and 0 is returned.
        /// </summary>
        private double GetInsidePipeDiameter(string DN, string material, string connectionType)
        {


            foreach (var item in LIFEcadDatabase.PipesDB.PipeList)
            {
                if ((item.Standard == Globals.CurrentSprinklerStandardString) && (item.NominalPipeSize == DN) && (item.TypeOfPipeMaterial.Replace("\n", "").Equals(material.Replace("\n", ""))))
                {
                   
                    if ((item.ConnectionType == connectionType || item.ConnectionType == null))
                    {
                        return ((double)item.InsideDiameter);
                    }
                }
            }
        
            var error = "BŁĄD, nie znaleziono definicji przewodu dla: " + DN + "->" + material + "->" + connectionType;
            Print(error);
            errorList.Add(error);
            return 0;

        }


        // Funkcja wyznaczenie rozmiaru DN rur
        private string CalculateDiameter(Gh gr, int i, int j, int sprinklerCount, string maxDN, string material1, string connType1, string material2, string connType2, string material3, string connType3, bool isColector, double totalKFactor = 0, double minPressureAtSprinkler = 0)
        {


            #region INIT VALUES
            // Zmienne obliczniowe
            double maxSpeed = 6;
            // CalculateDiameter chooses a nominal size for the edge from vertex i to its j-th
            // neighbour: a flow from calculateQt, a minimum bore from calculateD, then the closest
            // matching database pipe wider than that bore. It returns that pipe's NominalPipeSize,
            // or an empty string after adding an error. The K-factor is the mean
            // totalKFactor/sprinklerCount unless the edge ends on a vertex with sprinkler data.
            double KFactorOfSprinkler = 0;
            double minRequiredPressureAtSprinkler = minPressureAtSprinkler;
            string DN = string.Empty;
            if (isColector)
            {
                // Collectors take their speed limit from the sprinkler count and use the mean
                // K-factor. With a count of 0 the flow and bore are 0, so the search returns the
                // smallest pipe of the collector material.
                maxSpeed = Globals.GetMaximumWaterSpeedInCollectorsPipeliness(sprinklerCount);
                if (sprinklerCount > 0)
                {
                    KFactorOfSprinkler = totalKFactor / sprinklerCount;
                }

            }
            else
            {
                maxSpeed = Globals.GetMaximumWaterSpeedInDistributionPipelines(sprinklerCount);


                // When the edge ends on a vertex with sprinkler data, that sprinkler's own
                // K-factor and minimum pressure replace the mean. For an occupancy hazard
                // containing "OH" the pressure is raised to at least 0.50, e.g. 0.35 becomes 0.50.
                if (gr.PointList[gr.slistEl[i][j].ID].sSprinkler != null)
                {
                    KFactorOfSprinkler = gr.PointList[gr.slistEl[i][j].ID].sSprinkler.KFactor;
                    if (gr.PointList[gr.slistEl[i][j].ID].sSprinkler.OccupancyHazard.Contains("OH"))
                    {
                        minRequiredPressureAtSprinkler = Math.Max(0.50, gr.PointList[gr.slistEl[i][j].ID].sSprinkler.MinimumPressureAtSprinkler);
                    }
                    else
                    {
                        minRequiredPressureAtSprinkler = gr.PointList[gr.slistEl[i][j].ID].sSprinkler.MinimumPressureAtSprinkler;
                    }
                }
                else
                {
                    maxSpeed = Globals.GetMaximumWaterSpeedInDistributionPipelines(sprinklerCount);

                    if (sprinklerCount > 0)
                    {
                        KFactorOfSprinkler = totalKFactor / sprinklerCount;
                    }
                }

            }

            #endregion
            // e.g. K 80, pressure 0.5 and 3 sprinklers give 80·√0.5 + 80·√0.6 + 80·√0.7 ≈ 56.6 +
            // 62.0 + 66.9 = 185.5.
            double qT = calculateQt(KFactorOfSprinkler, minRequiredPressureAtSprinkler, sprinklerCount);


            double dT = calculateD(qT, maxSpeed);


            // dDiff keeps the smallest positive margin seen so far; the <= test lets a later entry
            // with the same margin replace an earlier one. e.g. with a bore of 46.1 and inside
            // diameters 42.5, 48.3 and 54.5, the first is skipped as negative, 48.3 is kept with
            // 2.2 and 54.5 does not beat it.
            double dDiff = double.MaxValue;
            int ID = -1;
            #region Search in pipe database

            string pipe_material;
            string conn_type;
            foreach (var pipe in LIFEcadDatabase.PipesDB.PipeList)
            {
                if (pipe.Standard == Globals.CurrentSprinklerStandardString)
                {
                    if (isColector)
                    {
                        pipe_material = "";
                        conn_type = "";

                        // Null material or joint text is treated as empty here, so it never
                        // matches a non-empty setting.
                        if (pipe.TypeOfPipeMaterial != null)
                        {
                            pipe_material = pipe.TypeOfPipeMaterial.Replace("\n", "");
                        }

                        if (pipe.ConnectionType != null)
                        {
                            conn_type = pipe.ConnectionType.Replace("\n", "");
                        }

                        if ((((double)pipe.InsideDiameter) - dT > 0) && (((double)pipe.InsideDiameter) - dT <= dDiff) && (material3 == pipe_material) && (connType3 == conn_type))
                        {
                            dDiff = ((double)pipe.InsideDiameter) - dT;
                            ID = pipe.Id;
                        }
                    }
                    else
                    {
                        string pipe_material2 = "";
                        string conn_type2 = "";
                        if (pipe.TypeOfPipeMaterial != null)
                        {
                            pipe_material2 = pipe.TypeOfPipeMaterial.Replace("\n", "");
                        }

                        if (pipe.ConnectionType != null)
                        {
                            conn_type2 = pipe.ConnectionType.Replace("\n", "");
                        }

                        // Pipes up to maxDN must match material1 and connType1, larger ones
                        // material2 and connType2. Both sizes are read by dropping the first three
                        // characters, so "DN 65" gives 65; maxDN and every NominalPipeSize must
                        // have that form for int.Parse to succeed.
                        if ((((double)pipe.InsideDiameter) - dT > 0) && (((double)pipe.InsideDiameter) - dT <= dDiff) && (material1 == pipe_material2) && (connType1 == conn_type2) && int.Parse(maxDN.Remove(0, 3)) >= int.Parse(pipe.NominalPipeSize.Remove(0, 3)))
                        {
                            dDiff = ((double)pipe.InsideDiameter) - dT;
                            ID = pipe.Id;
                        }
                        else if ((((double)pipe.InsideDiameter) - dT > 0) && (((double)pipe.InsideDiameter) - dT <= dDiff) && (material2 == pipe_material2) && (connType2 == conn_type2) && int.Parse(maxDN.Remove(0, 3)) < int.Parse(pipe.NominalPipeSize.Remove(0, 3)))
                        {
                            dDiff = ((double)pipe.InsideDiameter) - dT;
                            ID = pipe.Id;
                        }


                    }


                }
            }
            #endregion
            // ID starts at -1 and only a positive ID counts as found; the second pass takes the
            // NominalPipeSize of the entry with that Id, the last one if several share it.
            if (ID > 0)
            {
                #region Get DN
                foreach (var pipe in LIFEcadDatabase.PipesDB.PipeList)
                {
                    if (pipe.Id == ID)
                    {
                        DN = pipe.NominalPipeSize;
                    }
                }
                #endregion
            }
            else
            {
                // The message gives the rounded bore and the materials searched, and DN stays
                // empty.
                if (isColector)
                {
                    errorList.Add("Nie znaleziono wymaganej rury: d >= " + Math.Round(dT, 1) + " materiał " + material3);
                }
                else
                {
                    errorList.Add("Nie znaleziono wymaganej rury: d >= " + Math.Round(dT, 1) + " materiał " + material1 + "->" + material2);
                }


            }

            return DN;
        }

        /// <summary>
        /// Adds k·√Pt once per sprinkler, raising Pt by 0.1 after each of the first ten, so from
        /// the eleventh on Pt stays 1.0 above its start. Pt is a value parameter, so the caller's
        /// pressure is unchanged; a count of 0 or less returns 0.
        /// </summary>
        private static double calculateQt(double k, double Pt, int count)
        {
            double result = 0;
            for (int i = 0; i < count; i++)
            {

                result += k * Math.Sqrt(Pt);


                if (i < 10)
                {
                    Pt += 0.1;
                }

            }
            return result;
        }

        // Qt - całkowita ilość przepływu
        // v - prędkość przepływu
        // wynik - średnica rury


        private static double calculateD(double Qt, double v)
        {
            // Applies d = √(4A/π) with A = flow/speed and π taken as 3.14, dividing the flow by
            // 60000 first and multiplying by 1000 at the end; e.g. Qt 600 and v 6 give
            // √(0.01/18.84·4)·1000 ≈ 46.1.
            return Math.Sqrt((Qt / 60000) / (3.14 * v) * 4) * 1000;
        }
        #endregion

        #region AUXILIARIES

        /// <summary>
        /// Walks the graph breadth-first from startID over slistEl, counting every reachable
        /// sprinkler vertex and sorting those with sprinkler data into ESFR, CMSA and other groups,
        /// each with a cap. The ref totals first gain every sprinkler's K-factor and pressure, then
        /// are replaced by the sums of the group with the largest K-factor sum, whose count is
        /// returned; ties go to ESFR, then CMSA. occupancyHazard and sprinklerType keep the last
        /// visited sprinkler that has data.
        /// </summary>
        private int CountSprinklerByLine(int startID, Gh gr, ref double totalKFactor, ref double totalPressure, ref string occupancyHazard, ref string sprinklerType)
        {
            // Visited flags live on the shared vertices, so they must be cleared first or vertices
            // marked by an earlier walk would be skipped.
            gr.ClearVisited();
            int cESFR = 0;
            int cCMSA = 0;
            int cNotESFR = 0;

            double kFactorESFR = 0;
            double kFactorCMSA = 0;
            double kFactorNotESFR = 0;
            double pressureESFR = 0;
            double pressureCMSA = 0;
            double pressureNotESFR = 0;

            // Starting caps per group; sprinklers met during the walk replace them.
            int maxCCMSA = 35;
            int maxCNotESFR = 50;
            int maxCESFR = 15;
            int result = 0;
            string path = "";
            Queue<int> queue = new Queue<int>();

            Vertices ver = gr.PointList[startID];
            ver.Visited = true;
            queue.Enqueue(ver.ID);
            int ID = ver.ID;
            // The start vertex is counted without checking any cap, and its SprinklerCount
            // replaces the ESFR or CMSA cap even when it is 0.
            if (ver.EType == ElemetType.Sprinkler)
            {
                result++;

                if (ver.sSprinkler != null)
                {
                    totalKFactor += ver.sSprinkler.KFactor;
                    totalPressure += ver.sSprinkler.MinimumPressureAtSprinkler;
                    occupancyHazard = ver.sSprinkler.OccupancyHazard;
                    sprinklerType = ver.sSprinkler.SprinklerType;
                    if (ver.sSprinkler.SprinklerType == "ESFR")
                    {
                        cESFR++;
                        kFactorESFR += ver.sSprinkler.KFactor;
                        pressureESFR += ver.sSprinkler.MinimumPressureAtSprinkler;
                        maxCESFR = ver.sSprinkler.SprinklerCount;
                    }
                    else if (ver.sSprinkler.SprinklerType == "CMSA")
                    {
                        cCMSA++;
                        kFactorCMSA += ver.sSprinkler.KFactor;
                        pressureCMSA += ver.sSprinkler.MinimumPressureAtSprinkler;
                        maxCCMSA = ver.sSprinkler.SprinklerCount;
                    }
                    else if ((ver.sSprinkler.SprinklerType != "ESFR") && (ver.sSprinkler.SprinklerType != "CMSA"))
                    {
                        cNotESFR++;
                        kFactorNotESFR += ver.sSprinkler.KFactor;
                        pressureNotESFR += ver.sSprinkler.MinimumPressureAtSprinkler;
                        try
                        {
                            // The cap for other types is MinimumCalculateArea / 7.5 truncated,
                            // plus one; e.g. 72 gives 9.6, then 9, then 10.
                            maxCNotESFR = (int)(ver.sSprinkler.MinimumCalculateArea / 7.5) + 1;
                        }
                        catch (Exception)
                        {
                            maxCNotESFR = 55;
                        }
                    }

                }

            }

            while (queue.Count > 0)
            {
                ID = queue.Dequeue();
                path += "->" + ID.ToString();

                for (int k = 0; k < gr.slistEl[ID].Count; k++)
                {

                    // Each vertex is marked when first queued, so it enters the queue once even
                    // when several edges reach it.
                    if (gr.PointList[gr.slistEl[ID][k].ID].Visited == false)
                    {

                        gr.PointList[gr.slistEl[ID][k].ID].Visited = true;


                        if (gr.PointList[gr.slistEl[ID][k].ID].EType == ElemetType.Sprinkler)
                        {
                            result++;

                            if (gr.PointList[gr.slistEl[ID][k].ID].sSprinkler != null)
                            {
                                totalKFactor += gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.KFactor;
                                totalPressure += gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.MinimumPressureAtSprinkler;
                                occupancyHazard = gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.OccupancyHazard;
                                sprinklerType = gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.SprinklerType;
                                // A sprinkler past its group's cap still adds to result and to the
                                // ref totals but to no group. A later sprinkler with a positive
                                // SprinklerCount can raise or lower the cap for the rest of the
                                // walk.
                                if ((gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.SprinklerType == "ESFR") && (cESFR < maxCESFR))
                                {
                                    cESFR++;
                                    kFactorESFR += gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.KFactor;
                                    pressureESFR += gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.MinimumPressureAtSprinkler;
                                    if (gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.SprinklerCount > 0)
                                    {
                                        maxCESFR = gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.SprinklerCount;
                                    }


                                }
                                else if ((gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.SprinklerType == "CMSA") && (cCMSA < maxCCMSA))
                                {
                                    cCMSA++;
                                    kFactorCMSA += gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.KFactor;
                                    pressureCMSA += gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.MinimumPressureAtSprinkler;
                                    if (gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.SprinklerCount > 0)
                                    {
                                        maxCCMSA = gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.SprinklerCount;
                                    }
                                }

                                else if ((cNotESFR < maxCNotESFR) && ((gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.SprinklerType != "ESFR") && (gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.SprinklerType != "CMSA")))
                                {
                                    cNotESFR++;
                                    kFactorNotESFR += gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.KFactor;
                                    pressureNotESFR += gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.MinimumPressureAtSprinkler;
                                    try
                                    {
                                        maxCNotESFR = (int)(gr.PointList[gr.slistEl[ID][k].ID].sSprinkler.MinimumCalculateArea / 7.5) + 1;
                                    }
                                    catch (Exception)
                                    {
                                        maxCNotESFR = 55;
                                    }

                                }



                            }

                            

                        }
                        queue.Enqueue(gr.slistEl[ID][k].ID);
                    }

                }
            }

            // e.g. 4 ESFR with K 200 sum to 800 while 20 others with K 80 sum to 1600, so the
            // other group wins and 20 is returned.
            if ((kFactorESFR >= kFactorCMSA) && (kFactorESFR >= kFactorNotESFR))
            {
                totalKFactor = kFactorESFR;
                totalPressure = pressureESFR;
                return cESFR;
            }
            else if ((kFactorCMSA >= kFactorESFR) && (kFactorCMSA >= kFactorNotESFR))
            {
                totalKFactor = kFactorCMSA;
                totalPressure = pressureCMSA;
                return cCMSA;
            }
            else if ((kFactorNotESFR >= kFactorESFR) && (kFactorNotESFR >= kFactorCMSA))
            {
                totalKFactor = kFactorNotESFR;
                totalPressure = pressureNotESFR;
                return cNotESFR;
            }


            return result;
        }
        #endregion

        /// <summary>
        /// Draws one magenta polyline per edge of gr.dG on LIFEcad_spr_tmp, from the neighbour back
        /// to the vertex, passing three coordinates per point. The width is an int, so 20 becomes 2
        /// for millimetres, 0 for metres and stays 20 otherwise.
        /// </summary>
        private void MakePLine(AcadApplication g, Gh gr)
        {
            SetActiveLayer("LIFEcad_spr_tmp");
            int width = 20;
            if (Globals.DwgUnits == Units.mm) width = width / 10;
            if (Globals.DwgUnits == Units.m) width = width / 100;
            for (int i = 0; i < gr.dG.PointList.Count; i++)
            {
                double dx = gr.dG.PointList[i].X;
                double dy = gr.dG.PointList[i].Y;
                double dz = gr.dG.PointList[i].Z;
                if (gr.dG.slistEl[i].Count != 0)
                {
                    for (int k = 0; k < gr.dG.slistEl[i].Count; k++)
                    {
                        double xk = gr.dG.slistEl[i][k].X;
                        double yk = gr.dG.slistEl[i][k].Y;
                        double zk = gr.dG.slistEl[i][k].Z;
                        double[] points = { xk, yk, zk, dx, dy, dz };
                        AcadPolyline objPline = (AcadPolyline)g.ActiveDocument.ModelSpace.AddPolyline(points);
                        objPline.ConstantWidth = width;
                        objPline.color = ACAD_COLOR.acMagenta;
                    }
                }
            }

        }

        /// <summary>
        /// Marks the vertex at gr.maxID with a circle on LIFEcad_spr_tmp, radius 100 divided as an
        /// int to 10 for millimetres or 1 for metres. If that vertex belongs to another drawing,
        /// OpenFile is called first, and the circle goes to the drawing active after that call.
        /// </summary>
        private void DrawCircle(AcadApplication g, Gh gr)
        {
            SetActiveLayer("LIFEcad_spr_tmp");
            int radius = 100;
            if (Globals.DwgUnits == Units.mm) radius = radius / 10;
            if (Globals.DwgUnits == Units.m) radius = radius / 100;
            double[] center = { gr.PointList[gr.maxID].X, gr.PointList[gr.maxID].Y, gr.PointList[gr.maxID].Z };
            if (gr.PointList[gr.maxID].DWG != g.ActiveDocument.Name) OpenFile(gr.PointList[gr.maxID].DWG);
            g.ActiveDocument.ModelSpace.AddCircle(center, radius);

        }




        /// <summary>
        /// Erases every entity in the active drawing whose layer, DXF group code 8, is
        /// LIFEcad_spr_tmp, not only leaders. The set is deleted after use; this method and
        /// DeletePLine both add a set under the same name.
        /// </summary>
        private static void DeleteLeader(AcadApplication g)
        {
            string layerName = "LIFEcad_spr_tmp";

            short[] type = new short[1] { 8 };
            object[] value = new object[1] { layerName };

            IAcadSelectionSet ss = (IAcadSelectionSet)g.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetLeader");
            ss.Clear();
            ss.Select(AcSelect.acSelectionSetAll, null, null, type, value);
            ss.Erase();
            ss.Clear();
            ss.Delete();
        }

        /// <summary>
        /// Erases only POLYLINE entities, group code 0, on LIFEcad_spr_tmp; the -4 codes wrap each
        /// test in &lt;AND and AND&gt;, and every test in the list must hold. AddPolyline in
        /// MakePLine adds entities of this type.
        /// </summary>
        private static void DeletePLine(AcadApplication g)
        {
            string layerName = "LIFEcad_spr_tmp";

            short[] type = new short[6] { -4, 0, -4, -4, 8, -4 };
            object[] value = new object[6] { "<AND", "POLYLINE", "AND>", "<AND", layerName, "AND>" };

            IAcadSelectionSet ss = (IAcadSelectionSet)g.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetLeader");
            ss.Clear();
            ss.Select(AcSelect.acSelectionSetAll, null, null, type, value);
            ss.Erase();
            ss.Clear();
            ss.Delete();
        }

        /// <summary>
        /// For each floor, sets Globals.H to the floor's default pipeline ordinate, opens the
        /// floor's drawing when one is set, erases LIFEcad_spr_tmp and clears
        /// LIFEcad_spr_calculate. A floor with an empty DwgFile works on whichever drawing is
        /// active at that moment.
        /// </summary>
        public void DeletePath()
        {
            // Attaches to a running instance registered under CAD_COM_LIBRARY; the as cast gives
            // null if that object is not an AcadApplication.
            AcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

            foreach (Floor f in Globals.FloorItems.FloorList)
            {
                Globals.H = f.DefaultPipelineOrdinate;
                if (f.DwgFile != string.Empty)
                    OpenFile(f.DwgFile);
                DeleteLeader(g);
                DeleteDataFromLayer("LIFEcad_spr_calculate");
            }
        }
    }
}
