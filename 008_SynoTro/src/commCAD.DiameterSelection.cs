/*
 * Chooses a nominal pipe diameter (DN) for every edge of the current section's pipe graph. It
 * writes each DN into the drawing as a rotated tag block at the pipe's midpoint, and later onto
 * multileader bends. AdjustDiameter checks the source and section state and picks up the hazard
 * class and minimum pressure of the first sprinkler it finds. It then runs GetMaxDNFromLoop as a
 * pre-pass, so that every loop collector pipe starts from the largest loop DN. Next it walks every
 * point–neighbour edge, sizing each through CalculateDiameter with the section's materials and
 * joins. Results are shared through Globals (MaxDN, H, totals) and the graph's DN fields, so
 * SetBendsDN has to run after that walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GcadVbaLib;
using System.Collections;
using NLog;
using System.Runtime.InteropServices;
using System.IO;
using DataStructure;

namespace SynoTro
{
    public partial class commCAD : Bridge.IBridgeCAD
    {
        /// <summary>
        /// Sizes and tags every pipe reachable in the graph for Globals.CurrentSectionID. It always
        /// returns 0, including on the two early error exits, so callers learn of failures only
        /// through errorList and the printed messages. Each edge is visited from point i
        /// (gr.PointList[i]) to neighbour j (gr.slistEl[i][j]). A loop edge is one where both ends
        /// are flagged IsLoop; every other edge is sized on its own.
        /// </summary>
        public double AdjustDiameter(int startID, DataStructure.Gh gr, Sections s, List<Block> bl)
        {
            // Clears earlier pipe tags from the current section's description layer before new
            // tags are inserted further down.
            DeletePipeTag(s.SectionList[Globals.CurrentSectionID].DescriptionsLayer);
            // Only warns when there is more than one source block; processing still continues.
            GetSourceCount(bl);

            DataStructure.Sprinkler sprinkler;
            // The tag block file depends on the drawing scale, which is appended to the configured
            // path; for example, a DwgScale of 50 gives "<path>50.dwg".
            string pipeTagDwg = configData.GetDWGPath("RentaVio_spr_pipe_tag") + Globals.DwgScale + ".dwg";


            string ohTmp = "";
            sprinkler = new DataStructure.Sprinkler();
            double hTmp = 0;

            // Block insertion scale: 1 for centimetre drawings, 10 for millimetres and 0.01 for
            // metres. It is applied to all three axes of every tag inserted below.
            double sc = 1;
            int maxLoopDN = 0;
            bool useDwg = false;

            if (Globals.DwgUnits == Units.mm)
                sc = 10;
            if (Globals.DwgUnits == Units.m)
                sc = 0.01;

            // Loop detection must run before the IsLoop flags are read, both in the pre-pass and
            // in the main walk.
            gr.DetectLoops();


            // Attaches to the CAD application that is already running through COM; tags are
            // inserted into its active document.
            GcadApplication cadApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;



            // Section 0 is the source section. Its tags show the overall maximum DN, so diameters
            // from the other sections must already have been chosen.
            if (Globals.CurrentSectionID == 0)
            {
                OpenFile(Globals.SourceDWG);
                int tmpMaxDN = GetMaxDN();



                // Globals.MaxDN only ever grows here and further down; it is never lowered.
                if (tmpMaxDN > Globals.MaxDN)
                    Globals.MaxDN = tmpMaxDN;

                // A MaxDN of zero means no other section has been sized yet, so the source section
                // cannot be sized either.
                if (Globals.MaxDN == 0)
                {
                    Print("Brak danych o średnicach dla pozostałych sekcji. Przed wykonanień doboru dla sekcji 'Source' dobierz średnice dla pozostałych sekcji.");
                    errorList.Add("BŁĄD: Brak danych o średnicach dla pozostałych sekcji. Przed wykonanień doboru dla sekcji 'Source' dobierz średnice dla pozostałych sekcji.");
                    return 0;
                }
            }

            // Without a known source there is nothing to size from, so the method stops before
            // touching the graph.
            if (Globals.SourceID == -1)
            {
                Print("BŁĄD: nie znaleziono źródła w projekcie");
                errorList.Add("BŁĄD: nie znaleziono źródła w projekcie");
                return 0;
            }
            Print("MaxDN->" + Globals.MaxDN);
            gr.ClearVisited();
            gr.B(startID);

            



            // Finds the first point that has at least one neighbour and whose sprinkler has both a
            // hazard class and a minimum pressure. That sprinkler's type, hazard and pressure
            // become the defaults for the rest of the method; if none qualifies, sprinkler stays a
            // new empty object and hTmp stays 0.
            for (int i = 0; i < gr.slistEl.Count; i++)
            {
                for (int j = 0; j < gr.slistEl[i].Count; j++)
                {
                    if (ohTmp == "" && gr.PointList[i].sSprinkler != null && gr.PointList[i].sSprinkler.OccupancyHazard != "" && gr.PointList[i].sSprinkler.MinimumPressureAtSprinkler != 0)
                    {
                        ohTmp = gr.PointList[i].sSprinkler.OccupancyHazard;
                        hTmp = gr.PointList[i].sSprinkler.MinimumPressureAtSprinkler;
                        if (ohTmp.Contains("OH")) // Ordinary hazard (OH) - dla OH1 i OH2 : minimalne ciśnienie dyszy 0,5bar
                        {
                            hTmp = Math.Max(0.5, hTmp);
                        }
                        // The break leaves only the inner loop. The ohTmp == "" test stops any
                        // later point from overwriting the values taken here.
                        sprinkler = gr.PointList[i].sSprinkler;
                        break;
                    }
                }
            }

            // The pre-pass starts from 0 and returns the largest DN among loop collector pipes.
            // That value is the floor for the loop collector tags below.
            maxLoopDN = GetMaxDNFromLoop(gr, s, ohTmp, sprinkler.SprinklerType, hTmp, maxLoopDN);

            


            // Each point's edges run inside their own try. An exception skips that point's
            // remaining neighbours, prints the point index and moves on to the next point.
            for (int i = 0; i < gr.slistEl.Count; i++)
            {
                try
                {
                    for (int j = 0; j < gr.slistEl[i].Count; j++)
                    {
                        // Globals.H is set per edge from the point's drawing; the ELEVATION
                        // attribute below reads it.
                        SetH(gr, i);

                        gr.slistEl[i][j].Marked = true;
                        gr.PointList[i].Marked = true;

                        #region Dlugosc
                        double x1 = gr.PointList[i].X;
                        double x2 = gr.slistEl[i][j].X;

                        double y1 = gr.PointList[i].Y;
                        double y2 = gr.slistEl[i][j].Y;

                        // The tag is inserted at the midpoint of the pipe, with z fixed at 0.
                        double x = (x1 + x2) / 2;
                        double y = (y1 + y2) / 2;



                        double[] p1 = { x1, y1, 0 };
                        double[] p2 = { x2, y2, 0 };

                        // The rotation is kept within about (-90°, 90°] so tag text never reads
                        // upside down. For example, a pipe from (10,0) to (0,0) gives π, which
                        // becomes 0; a pipe pointing straight down gives -π/2, which becomes π/2.
                        // The 1e-7 tolerance catches values just above -π/2.
                        double alfa = Math.Atan2((y2 - y1), (x2 - x1));

                        if (alfa > Math.PI / 2)
                            alfa -= Math.PI;
                        if (alfa <= -(Math.PI / 2.0) + 0.0000001)
                            alfa += Math.PI;

                        #endregion

                        // Marks whether this pipe lies on a source layer. Together with the
                        // section ID, this decides further down whether a tag is inserted.
                        if (gr.GetPipeLayer(gr.slistEl[i][j].X, gr.slistEl[i][j].Y, gr.PointList[i].X, gr.PointList[i].Y).Contains("_Source_"))
                        {
                            useDwg = true;
                        }
                        else
                        {
                            useDwg = false;
                        }


                        if (gr.slistEl[i][j].IsLoop && gr.PointList[i].IsLoop)
                        {
                            #region section

                            Hashtable ht = new Hashtable();


                            // The length is converted to millimetres and rounded to a whole
                            // number, so that int.Parse can read it back in the check below. The
                            // key spelling "LENGHT" must stay as written because it is read back
                            // later.
                            ht["LENGHT"] = Math.Round(ConvertLengthByUnit(GetDistance3D(p1, p2)), 0);

                            if (gr.GetPipeType(gr.slistEl[i][j].X, gr.slistEl[i][j].Y, gr.PointList[i].X, gr.PointList[i].Y, null) == PipeType.Collectors)
                            {
                                double pressureAtSprinkler = 0;
                                double totalPressure = 0;
                                string occupancyHazard = string.Empty;
                                string sprinklerType = string.Empty;
                                // Returns the number of sprinklers on the line and fills the
                                // pressure sums and type through its ref parameters.
                                int sCount = CountSprinklerByLine(gr.slistEl[i][j].ID, gr, ref pressureAtSprinkler, ref totalPressure, ref occupancyHazard, ref sprinklerType);
                                if (Double.IsNaN(totalPressure))
                                {
                                    Print("totalPressure is nan");
                                    logger.Error("totalPressure is NaN");
                                }


                                // The average pressure per sprinkler overwrites hTmp, which the
                                // non-collector branches reuse later. A zero sCount gives Infinity
                                // or NaN here rather than an exception.
                                hTmp = totalPressure / sCount;
                                

                                // For main-walk loop collectors, the count and the pressure are
                                // both halved with integer division, so 7 sprinklers become 3. The
                                // pre-pass instead rounds 7 up to 4 and divides the pressure by
                                // 1.75.
                                sCount = sCount / 2;
                                pressureAtSprinkler = pressureAtSprinkler / 2;
                                int dn = 0;
                                int bdn = 0;
                                try
                                {
                                    // CalculateDiameter returns a string whose first three
                                    // characters are dropped before the rest is parsed as the DN
                                    // number. Any parse failure falls into the catch below.
                                    dn = int.Parse(CalculateDiameter(gr, i, j, sCount,
                                        s.SectionList[Globals.CurrentSectionID].MaxDN,
                                        s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial,
                                        s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin,
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial,
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin,
                                        s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial,
                                        s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin,
                                        true, pressureAtSprinkler, hTmp).Remove(0, 3));
                                    // The result is raised to the minimum DN for the sprinkler
                                    // type. For example, a calculated 25 with a minimum of 32
                                    // gives 32.
                                    bdn = Math.Max(dn, Globals.GetMinDN(sprinkler.SprinklerType, false, true));

                                    // Every loop collector shares one size: the tag always shows
                                    // maxLoopDN, which only grows as larger pipes are found. Pipes
                                    // sized early therefore keep their earlier, possibly smaller,
                                    // maxLoopDN label.
                                    if (bdn > maxLoopDN)
                                    {
                                        Print("MaxDN->DN: " + maxLoopDN + "->" + bdn);
                                        maxLoopDN = bdn;
                                        if (Globals.MaxDN < bdn)
                                            Globals.MaxDN = bdn;
                                    }
                                    ht["PIPE_SIZE"] = "DN" + maxLoopDN;
                                    if (Globals.CurrentSectionID == 0)
                                        ht["PIPE_SIZE"] = "DN" + Globals.MaxDN;
                                }
                                catch (Exception ex)
                                {
                                    logger.Error(ex.Message);
                                    Print("DN - error (pk)");
                                    ht["PIPE_SIZE"] = "DN" + Globals.GetMinDN(sprinkler.SprinklerType, false, true);
                                }

                            }
                            else
                            {
                                // A loop pipe that is not a collector counts sprinklers by the
                                // neighbour's handle, then halves the count with integer division.
                                int sCount = gr.CountSpOnLine(gr.PointList[gr.slistEl[i][j].ID].Handle);
                                double hTmp3 = 0;
                                sCount = sCount / 2;
                                if (gr.PointList[gr.slistEl[i][j].ID].sSprinkler != null)
                                {
                                    // An ESFR sprinkler at the neighbour caps the count at 2 for
                                    // loop branches; non-loop branches use a cap of 4.
                                    if (gr.PointList[gr.slistEl[i][j].ID].sSprinkler.SprinklerType.Contains("ESFR") && sCount > 2)
                                    {
                                        sCount = 2;
                                    }
                                    int dnn = 0;
                                    try
                                    {
                                        // No pressure inputs are passed here, and the minimum DN
                                        // comes from the neighbour's own sprinkler type.
                                        dnn = Math.Max(int.Parse(CalculateDiameter(gr, i, j, sCount,
                                        s.SectionList[Globals.CurrentSectionID].MaxDN,
                                        s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial,
                                        s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin,
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial,
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin,
                                        s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial,
                                        s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin,
                                        false, 0, 0).Remove(0, 3)), Globals.GetMinDN(gr.PointList[gr.slistEl[i][j].ID].sSprinkler.SprinklerType, true, false));
                                        ht["PIPE_SIZE"] = "DN" + dnn;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error(ex.Message);
                                        Print("DN - error");
                                        ht["PIPE_SIZE"] = "DN" + Globals.GetMinDN(gr.PointList[gr.slistEl[i][j].ID].sSprinkler.SprinklerType, true, false);
                                    }
                                }
                                else
                                {
                                    int dn = 0;
                                    try
                                    {
                                        // A neighbour without a sprinkler is sized with
                                        // pressureAtSprinkler 0 and whatever hTmp last held,
                                        // either the first sprinkler's pressure or an earlier
                                        // collector average.
                                        dn = Math.Max(int.Parse(CalculateDiameter(gr, i, j, sCount,
                                        s.SectionList[Globals.CurrentSectionID].MaxDN,
                                        s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial,
                                        s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin,
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial,
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin,
                                        s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial,
                                        s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin,
                                        false, hTmp3, hTmp).Remove(0, 3)), Globals.GetMinDN(sprinkler.SprinklerType, false, true));
                                        ht["PIPE_SIZE"] = "DN" + dn;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error(ex.Message);
                                        Print("DN - error (pb)");
                                        ht["PIPE_SIZE"] = "DN" + Globals.GetMinDN(sprinkler.SprinklerType, true, false);
                                    }
                                }
                            }
                            #endregion
                            


                            // Globals.H is already turned into a two-decimal string before
                            // formatting, so the N2 format leaves that string unchanged.
                            ht["ELEVATION"] = string.Format("{0:N2}", Globals.H.ToString("F2"));

                            // LENGHT was rounded above, so its string form parses as an integer;
                            // sc is positive in every unit case.
                            if ((int.Parse(ht["LENGHT"].ToString()) / sc) >= 0)
                            {
                                // The source section (0) tags only pipes on source layers, and
                                // every other section tags only non-source pipes. Pipes that fail
                                // this test keep the DN already on their element.
                                if ((!useDwg && Globals.CurrentSectionID != 0) || (useDwg && Globals.CurrentSectionID == 0))
                                {
                                    // Tags go into the drawing that holds point i, so that file is
                                    // opened when it is not the active one.
                                    if (gr.PointList[i].DWG != cadApp.ActiveDocument.Name)
                                    {
                                        OpenFile(gr.PointList[i].DWG);
                                    }
                                    GcadBlockReference br = cadApp.ActiveDocument.ModelSpace.InsertBlock(new double[] { x, y, 0 }, pipeTagDwg, sc, sc, sc, alfa);
                                    SetupAttribs(br, ht);
                                    try
                                    {
                                        // The DN written to the tag is stored on the neighbour
                                        // element; SetBendsDN later reads the graph's DNs. A label
                                        // that does not parse stores 0.
                                        gr.slistEl[i][j].DN = int.Parse(ht["PIPE_SIZE"].ToString().Replace("DN", ""));
                                    }
                                    catch (Exception)
                                    {
                                        gr.slistEl[i][j].DN = 0;
                                    }
                                }
                            }

                            // Called after every edge, tagged or not, with the neighbour's ID
                            // first and then this point's ID.
                            gr.RemoveElementFromList(gr.slistEl[i][j].ID, gr.PointList[i].ID);
                        }
                        else
                        {
                            // Non-loop edges are each sized on their own, with no halving and no
                            // shared maximum.
                            Hashtable ht = new Hashtable();

                            ht["LENGHT"] = Math.Round(ConvertLengthByUnit(GetDistance3D(p1, p2)), 0);

                            if (gr.GetPipeType(gr.slistEl[i][j].X, gr.slistEl[i][j].Y, gr.PointList[i].X, gr.PointList[i].Y, null) == PipeType.Collectors)
                            {
                                double pressureAtSprinkler = 0;
                                double totalPressure = 0;
                                string occupancyHazard = string.Empty;
                                string sprinklerType = string.Empty;
                                int sCount = CountSprinklerByLine(gr.slistEl[i][j].ID, gr, ref pressureAtSprinkler, ref totalPressure, ref occupancyHazard, ref sprinklerType);
                                // Average pressure per sprinkler on the collector line; it also
                                // overwrites the shared hTmp.
                                hTmp = totalPressure / sCount;
                                int dn = 0;
                                try
                                {
                                    dn = Math.Max(int.Parse(CalculateDiameter(gr, i, j, sCount,
                                        s.SectionList[Globals.CurrentSectionID].MaxDN,
                                        s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial,
                                        s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin,
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial,
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin,
                                        s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial,
                                        s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin,
                                        true, pressureAtSprinkler, hTmp).Remove(0, 3)), Globals.GetMinDN(sprinkler.SprinklerType, false, true));
                                    ht["PIPE_SIZE"] = "DN" + dn;
                                    // Non-loop collectors also raise Globals.MaxDN, which later
                                    // runs of section 0 use for their tags.
                                    if (Globals.MaxDN < dn)
                                        Globals.MaxDN = dn;
                                    if (Globals.CurrentSectionID == 0)
                                        ht["PIPE_SIZE"] = "DN" + Globals.MaxDN;
                                    // The DN is stored at once, even when the tag is not inserted;
                                    // it is overwritten below if the tag is placed.
                                    gr.slistEl[i][j].DN = dn;
                                }
                                catch (Exception ex)
                                {
                                    logger.Error(ex.Message);
                                    Print("DN - error (k)" + ex.Message);
                                    ht["PIPE_SIZE"] = "DN" + Globals.GetMinDN(sprinkler.SprinklerType, false, true);
                                }
                            }
                            else
                            {
                                double pressureAtSprinkler2 = 0;
                                double totalPressure2 = 0;
                                string occupancyHazard2 = string.Empty;
                                string sprinklerType2 = string.Empty;
                                // Branch pipes take their count, pressures, hazard and type from
                                // the line of the neighbour point.
                                int sCount2 = CountSprinklerByLine(gr.slistEl[i][j].ID, gr, ref pressureAtSprinkler2, ref totalPressure2, ref occupancyHazard2, ref sprinklerType2);

                                if (gr.PointList[gr.slistEl[i][j].ID].sSprinkler != null)
                                {
                                    // For ESFR sprinklers the count is capped at 4; for example, a
                                    // line with 6 sprinklers is sized as if it had 4.
                                    if (gr.PointList[gr.slistEl[i][j].ID].sSprinkler.SprinklerType.Contains("ESFR") && sCount2 > 4)
                                    {
                                        sCount2 = 4;
                                    }
                                    int dnn = 0;
                                    try
                                    {
                                        dnn = Math.Max(int.Parse(CalculateDiameter(gr, i, j, sCount2,
                                            s.SectionList[Globals.CurrentSectionID].MaxDN,
                                            s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial,
                                            s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin,
                                            s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial,
                                            s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin,
                                            s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial,
                                            s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin,
                                            false, 0, 0).Remove(0, 3)), Globals.GetMinDN(gr.PointList[gr.slistEl[i][j].ID].sSprinkler.SprinklerType, false, false));
                                        ht["PIPE_SIZE"] = "DN" + dnn;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error(ex.Message);
                                        Print("DN - error (b)");
                                        ht["PIPE_SIZE"] = "DN" + Globals.GetMinDN(gr.PointList[gr.slistEl[i][j].ID].sSprinkler.SprinklerType, false, false);
                                    }
                                }
                                else
                                {
                                    int bdn = 0;
                                    try
                                    {
                                        // Ordinary hazard lines use at least 0.5 for the average
                                        // pressure, as in the scan at the top. An average of 0.3
                                        // becomes 0.5, while 0.7 stays 0.7.
                                        if (occupancyHazard2.Contains("OH"))
                                        {
                                            hTmp = Math.Max(0.5, totalPressure2 / sCount2);
                                        }
                                        else
                                        {
                                            hTmp = totalPressure2 / sCount2;
                                        }
                                        // The minimum DN comes from the sprinkler type reported
                                        // for the line, not from the default sprinkler found at
                                        // the top.
                                        bdn = Math.Max(int.Parse(CalculateDiameter(gr, i, j, sCount2,
                                                s.SectionList[Globals.CurrentSectionID].MaxDN,
                                                s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial,
                                                s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin,
                                                s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial,
                                                s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin,
                                                s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial,
                                                s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin,
                                                false, pressureAtSprinkler2, hTmp).Remove(0, 3)), Globals.GetMinDN(sprinklerType2, false, false));
                                        ht["PIPE_SIZE"] = "DN" + bdn;
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error(ex.Message);
                                        Print("DN - error (bb)");
                                        ht["PIPE_SIZE"] = "DN" + Globals.GetMinDN(sprinklerType2, false, true);
                                    }
                                }
                            }


                            ht["ELEVATION"] = string.Format("{0:N2}", Globals.H.ToString("F2"));

                            if ((int.Parse(ht["LENGHT"].ToString()) / sc) >= 0)
                            {
                                if ((!useDwg && Globals.CurrentSectionID != 0) || (useDwg && Globals.CurrentSectionID == 0))
                                {
                                    if (gr.PointList[i].DWG != cadApp.ActiveDocument.Name)
                                    {
                                        OpenFile(gr.PointList[i].DWG);
                                    }
                                    // A tag is inserted only when both ends lie in the same
                                    // drawing. A pipe joining two drawings gets no tag, only a
                                    // printed message, but its DN is still stored.
                                    if (gr.PointList[i].DWG == gr.slistEl[i][j].DWG)
                                    {
                                        GcadBlockReference br = cadApp.ActiveDocument.ModelSpace.InsertBlock(new double[] { x, y, 0 }, pipeTagDwg, sc, sc, sc, alfa);
                                        SetupAttribs(br, ht);
                                    }
                                    else
                                    {
                                        Print("Pion->Pion");
                                    }
                                    try
                                    {
                                        gr.slistEl[i][j].DN = int.Parse(ht["PIPE_SIZE"].ToString().Replace("DN", ""));
                                    }
                                    catch (Exception)
                                    {
                                        gr.slistEl[i][j].DN = 0;
                                    }
                                }
                            }

                            gr.RemoveElementFromList(gr.slistEl[i][j].ID, gr.PointList[i].ID);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reports which point index failed; the outer loop then carries on with the
                    // next point.
                    Print(ex.Message + " i" + i);
                }
            }

            // Both totals are fixed multiples of Globals.TotalV; for example, a TotalV of 2 gives
            // TotalH 480 and TotalQ 22220.
            Globals.TotalH = Globals.TotalV * 240;
            Globals.TotalQ = Globals.TotalV * 11110;

            // Runs after the edge walk, so that the bend leaders pick up the DNs just stored on
            // the graph.
            SetBendsDN(gr, s, cadApp);

            return 0;
        }

        /// <summary>
        /// Sets Globals.H to the default pipeline ordinate of the first floor whose drawing file
        /// name matches point i's drawing. When no floor matches, H keeps its previous value.
        /// </summary>
        private static void SetH(Gh gr, int i)
        {
            foreach (Floor floor in Globals.FloorItems.FloorList)
            {
                if (Path.GetFileName(floor.DwgFile) == (gr.PointList[i]).DWG)
                {
                    Globals.H = floor.DefaultPipelineOrdinate;
                    break;
                }
            }
        }

        /// <summary>
        /// Counts the source blocks that are still in use and only warns when there is more than
        /// one. A null list is ignored.
        /// </summary>
        private void GetSourceCount(List<Block> bl)
        {
            if (bl == null)
            {
                return;
            }
            int sourceCount = 0;
            foreach (Block block in bl)
            {
                // A block counts as a source only when its name contains the configured source
                // name, its layer contains "Source" and its scale is above 0.001; near-zero-scaled
                // copies do not count.
                if (block.Name.Contains(configData.GetSourceBlockName()) && block.LayerName.Contains("Source") && block.Scale > 0.001)
                {
                    sourceCount++;
                }
            }
            if (sourceCount > 1)
            {
                Print("Uwaga: Wykryto wiele źródeł w projekcie!. Przenieś źródło na warstwę tymczasową");
                errorList.Add("Wykryto wiele źródeł w projekcie!. Przenieś źródło na warstwę tymczasową");
            }
        }

        /// <summary>
        /// Opens every floor drawing that has a path and then switches back to the document named
        /// "Rysunek1.dwg". The returned DN is never changed from 0.
        /// </summary>
        private int GetSourceDN(GcadApplication cadApp)
        {
            int sourceDN = 0;
            foreach (Floor floor in Globals.FloorItems.FloorList)
            {
                if (floor.DwgFile != string.Empty)
                {
                    cadApp.ActiveDocument.Application.Documents.Open(floor.DwgFile);
                }
            }

            foreach (GcadDocument document in cadApp.ActiveDocument.Application.Documents)
            {
                Print(document.Name);
                // All document names are printed. If several documents carry this name, the last
                // one visited stays active.
                if (document.Name == "Rysunek1.dwg")
                {
                    document.Activate();
                }
            }

            return sourceDN;
        }

        

        /// <summary>
        /// Returns the path of the first floor drawing that contains a source block reference, or
        /// an empty string. Only drawings that are already open are searched, and each one searched
        /// is activated along the way.
        /// </summary>
        private string FindSourceFile()
        {
            GcadApplication cadApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;

            foreach (Floor floor in Globals.FloorItems.FloorList)
            {
                if (floor.DwgFile != string.Empty)
                {
                    foreach (GcadDocument document in cadApp.ActiveDocument.Application.Documents)
                    {
                        if (document.Name != Path.GetFileName(floor.DwgFile))
                            continue;
                        document.Activate();

                        // DXF group code 0 filters on entity type, so only block references
                        // (INSERT) are selected.
                        short[] selectBlockFilterType = { 0 };
                        object[] selectBlockFilterData = { "INSERT" };
                        GcadSelectionSet selBlockSet = null;
                        // The named selection set is created on the active document and deleted on
                        // both exits from each document, so the next document can create it again
                        // under the same name.
                        selBlockSet = cadApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetBlockSource");
                        selBlockSet.Clear();

                        selBlockSet.Select(GcSelect.gcSelectionSetAll, null, null, selectBlockFilterType, selectBlockFilterData);

                        

                        for (int i = 0; i < selBlockSet.Count; i++)
                        {

                            var br = selBlockSet.Item(i) as GcadBlockReference;
                            if (br.Name.Contains(configData.GetSourceBlockName()))
                            {
                                // The set is deleted before the early return as well, so no named
                                // set is left behind.
                                selBlockSet.Delete();
                                Print("Source in file: " + floor.DwgFile);
                                return floor.DwgFile;

                                
                            }
                        }
                        selBlockSet.Delete();

                    }


                }

            }
            return "";

        }
        /// <summary>
        /// Activates the open document whose name matches fileName exactly and records it in
        /// Globals.DwgName. Returns false and changes nothing when no document matches.
        /// </summary>
        public bool ActivateFile(string fileName)
        {
            GcadApplication cadApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            foreach (GcadDocument document in cadApp.ActiveDocument.Application.Documents)
            {
                Print(document.Name);
                if (document.Name == fileName)
                {
                    document.Activate();
                    Globals.DwgName = cadApp.ActiveDocument.Name;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites the PIPE_SIZE attribute of every bend multileader in the current section. The
        /// new value is the graph's DN at the leader's insertion point, so it depends on the DNs
        /// AdjustDiameter stored just before. Leaders are looked up by handle in the active
        /// document.
        /// </summary>
        private void SetBendsDN(Gh gr, Sections s, GcadApplication cadApp)
        {
            List<Bend> bendList = GetBends(s.SectionList[Globals.CurrentSectionID].Name);
            foreach (Bend b in bendList)
            {
                int dn = 0;
                int.TryParse(b.Diameter.Replace("DN", "").Trim(), out dn);
                GcadEntity entity = cadApp.ActiveDocument.HandleToObject(b.Handle);
                GcadMLeader mLeader = entity as GcadMLeader;
                double[] leaderInsertPoint = GetLeaderInsertPoint(cadApp, mLeader);
                // Only the x and y of the insertion point are used to find the pipe's DN in the
                // graph.
                string newDN = "DN" + gr.GetDN(leaderInsertPoint[0], leaderInsertPoint[1], "");
                SetLeaderAttrib(cadApp, mLeader, "PIPE_SIZE", newDN);
            }
        }

        /// <summary>
        /// Pre-pass that finds the largest DN among loop collector pipes, starting from the
        /// maxLoopDN passed in. It marks every visited edge, as the main walk does, but inserts no
        /// tags and changes no other graph data. The minPressureAtSprinkler argument is overwritten
        /// per pipe by the line's average pressure.
        /// </summary>
        private int GetMaxDNFromLoop(DataStructure.Gh gr, Sections s, string occupancyHazard, string sprinklerType, double minPressureAtSprinkler, int maxLoopDN)
        {
            for (int i = 0; i < gr.slistEl.Count; i++)
            {
                try
                {
                    for (int j = 0; j < gr.slistEl[i].Count; j++)
                    {

                        gr.slistEl[i][j].Marked = true;
                        gr.PointList[i].Marked = true;

                        if (gr.slistEl[i][j].IsLoop && gr.PointList[i].IsLoop)
                        {
                            if (gr.GetPipeType(gr.slistEl[i][j].X, gr.slistEl[i][j].Y, gr.PointList[i].X, gr.PointList[i].Y, null) == PipeType.Collectors)
                            {
                                double pressureAtSprinkler = 0;
                                double totalPressure = 0;
                                string lineOccupancyHazard = string.Empty;
                                string lineSprinklerType = string.Empty;
                                int sCount = CountSprinklerByLine(gr.slistEl[i][j].ID, gr, ref pressureAtSprinkler, ref totalPressure, ref lineOccupancyHazard, ref lineSprinklerType);
                                // Average pressure per sprinkler on the line; a zero count gives
                                // Infinity or NaN rather than an exception.
                                minPressureAtSprinkler = totalPressure / sCount;

                                // The count is halved and rounded up: 4 becomes 2 and 5 becomes 3.
                                if (sCount % 2 == 0)
                                {
                                    sCount = sCount / 2;
                                }
                                else
                                {
                                    sCount = ((sCount - 1) / 2) + 1;
                                }
                                // The pressure is divided by 1.75 here, whereas the main walk
                                // halves it for the same pipes.
                                pressureAtSprinkler = pressureAtSprinkler / 1.75;
                                int dn = 0;
                                try
                                {
                                    // The result is raised to the minimum loop DN for the line's
                                    // sprinkler type before it is compared with the running
                                    // maximum.
                                    dn = Math.Max(int.Parse(CalculateDiameter(gr, i, j, sCount,
                                        s.SectionList[Globals.CurrentSectionID].MaxDN,
                                        s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial,
                                        s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin,
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial,
                                        s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin,
                                        s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial,
                                        s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin,
                                        true, pressureAtSprinkler, minPressureAtSprinkler).Remove(0, 3)), Globals.GetMinDN(lineSprinklerType, false, true));
                                    // Keeps only the largest result, so the order in which pipes
                                    // are visited does not change the value returned.
                                    if (dn > maxLoopDN)
                                    {
                                        maxLoopDN = dn;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A pipe that fails to size is skipped; it does not lower or
                                    // reset the maximum.
                                    logger.Error(ex.Message);
                                    Print("DN - error: " + ex.Message);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Print(ex.Message + " i" + i);
                }
            }
            return maxLoopDN;
        }

        /// <summary>
        /// Converts a drawing length to millimetres: centimetres are multiplied by 10, metres by
        /// 1000, and millimetre values pass through unchanged. For example, 2.5 in a metre drawing
        /// becomes 2500.
        /// </summary>
        private static double ConvertLengthByUnit(double inValue)
        {
            if (Globals.DwgUnits == Units.cm)
                inValue *= 10;
            if (Globals.DwgUnits == Units.m)
                inValue *= 1000;
            return inValue;
        }
    }
}
