/*
 * Collects LINE entities on the given pipeline layers from the active CAD document over COM and
 * turns their endpoints and pairwise intersection points into a deduplicated vertex list. It then
 * copies, for each line, the vertices lying on it into a Gh graph. AddBlocks adds to that list and
 * returns a count, which is stored as Globals.SourceID and passed to the graph's SP or SP_old. In
 * modes 1 and 2, INSERT blocks are scanned into a Block list that gives each graph edge a DN and Z
 * value. The mode then chooses the analysis, whether circles are drawn and whether leaders are
 * drawn, in a colour picked from substrings of sprinklerType.
 */
using System;
using Bridge;
using GcadVbaLib;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using NLog;
using System.Linq;
using System.Collections.Generic;
using DataStructure;
using Globals = DataStructure.Globals;

namespace SynoTro
{
    public partial class commCAD : IBridgeCAD
    {
        /// <summary>
        /// Mode 0 runs SP_old, then draws circles and leaders. Mode 1 assigns DN and Z to edges and
        /// runs SP without drawing. Mode 2 assigns DN and Z, runs SP, and draws circles and
        /// leaders. Any other mode value still builds the graph but skips every analysis and
        /// drawing branch.
        /// </summary>
        public void GPD_2(List<string> pipelineLayers, List<string> sprinklersLayers, string sprinklerType, int mode = 0)
        {
            Print("GPD..." + DateTime.Now.ToString());

            List<Vertices> tmpListVertices = new List<Vertices>();
            List<Line> tmpListLines = new List<Line>();

            // The as-cast yields null if the active object is not a GcadApplication, which routes
            // to the exception in the else branch.
            GcadApplication acaApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            GcadSelectionSet oSSet = null;

            // The filter is one "<OR" and one "OR>" wrapper around four entries per layer. For
            // example, 2 layers give 2*4+2 = 10 entries: index 0 is "<OR", 1–4 are the first AND
            // group, 5–8 the second, and 9 is "OR>". The group codes are DXF codes: -4 for
            // operators, 0 for entity type, 8 for layer.
            int filterCount = pipelineLayers.Count * 4 + 2;
            short[] fltrValues = new short[filterCount];
            object[] fltrArray = new object[filterCount];
            fltrValues[0] = -4;
            fltrArray[0] = "<OR";
            fltrValues[filterCount - 1] = -4;
            fltrArray[filterCount - 1] = "OR>";

            int id = 0;
            // Each step fills one "<AND", LINE, layer, "AND>" group, so only LINE entities on one
            // of the listed layers match. An empty layer list leaves just the OR wrapper.
            for (int i = 1; i < filterCount - 1; i = i + 4)
            {
                fltrValues[i] = -4;
                fltrArray[i] = "<AND";
                fltrValues[i + 1] = 0;
                fltrArray[i + 1] = "LINE";
                fltrValues[i + 2] = 8;
                fltrArray[i + 2] = pipelineLayers[id];
                fltrValues[i + 3] = -4;
                fltrArray[i + 3] = "AND>";
                id++;
            }

            int AP101_sprinklers_count = 0;
            if (acaApp != null && acaApp.ActiveDocument != null)
            {
                Globals.DwgName = acaApp.ActiveDocument.Name;
                try
                {
                    Interaction.AppActivate(acaApp.Caption);
                    // The set has a fixed name, so it is deleted before each return to let the
                    // next call add it again.
                    oSSet = acaApp.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetLine");
                    oSSet.Clear();
                    oSSet.Select(GcSelect.gcSelectionSetAll, null, null, fltrValues, fltrArray);
                    // An empty selection deletes the set and returns here without printing the END
                    // message.
                    if (oSSet.Count == 0)
                    {
                        oSSet.Delete();
                        return;
                    }

                    int lines_count = oSSet.Count;
                    // Holds the start and end XY of each line, indexed like the selection set. The
                    // Z slots stay 0. It is reused for the 2D intersection test and the on-line
                    // point search.
                    double[,,] line_paramters = new double[lines_count, 2, 3];
                    Print("Liczba przewodów: " + lines_count.ToString());
                    GcadLine gcLine = null;
                    for (int i = 0; i < lines_count; i++)
                    {
                        gcLine = oSSet.Item(i) as GcadLine;

                        // A vertex's ID is the list count when it is created, so IDs equal list
                        // positions. A candidate that CheckPointExist reports as already present
                        // is discarded, and its ID is reused by the next candidate.
                        Vertices startPoint = new Vertices(tmpListVertices.Count, gcLine.StartPoint[0], gcLine.StartPoint[1], gcLine.StartPoint[2], acaApp.ActiveDocument.Name);
                        startPoint.Handle = gcLine.Handle;

                        // A Line is recorded for every selected entity, whether or not its
                        // endpoints were new.
                        tmpListLines.Add(new Line(gcLine.StartPoint[0], gcLine.StartPoint[1], gcLine.EndPoint[0], gcLine.EndPoint[1], gcLine.Layer, gcLine.Handle, acaApp.ActiveDocument.Name));

                        if (!CheckPointExist(tmpListVertices, startPoint))
                            tmpListVertices.Add(startPoint);

                        Vertices endPoint = new Vertices(tmpListVertices.Count, gcLine.EndPoint[0], gcLine.EndPoint[1], gcLine.EndPoint[2], acaApp.ActiveDocument.Name);
                        endPoint.Handle = gcLine.Handle;
                        if (!CheckPointExist(tmpListVertices, endPoint))
                            tmpListVertices.Add(endPoint);

                        line_paramters[i, 0, 0] = gcLine.StartPoint[0];
                        line_paramters[i, 0, 1] = gcLine.StartPoint[1];
                        line_paramters[i, 1, 0] = gcLine.EndPoint[0];
                        line_paramters[i, 1, 1] = gcLine.EndPoint[1];
                    }
                    int sum = 0;
                    // Starting j at i and skipping i == j tests each unordered pair once. For
                    // example, 4 lines give 6 tests.
                    for (int i = 0; i < lines_count; i++)
                    {
                        for (int j = i; j < lines_count; j++)
                        {
                            if (i != j)
                            {
                                double[] prosta1_p0 = new double[] { line_paramters[i, 0, 0], line_paramters[i, 0, 1] };
                                double[] prosta1_k0 = new double[] { line_paramters[i, 1, 0], line_paramters[i, 1, 1] };
                                double[] prosta2_p0 = new double[] { line_paramters[j, 0, 0], line_paramters[j, 0, 1] };
                                double[] prosta2_k0 = new double[] { line_paramters[j, 1, 0], line_paramters[j, 1, 1] };

                                // Intersect is a 2D prefilter on the stored XY segments.
                                // IntersectWithLine then asks the CAD for the actual point and may
                                // return null. sum also counts points that were already vertices,
                                // such as shared endpoints.
                                if (Intersect(prosta1_p0, prosta1_k0, prosta2_p0, prosta2_k0))
                                {
                                    double[] pt = IntersectWithLine(acaApp, oSSet.Item(i) as GcadLine, oSSet.Item(j) as GcadLine);
                                    if (pt != null)
                                    {
                                        sum++;
                                        Vertices pktPrzeciecia = new Vertices(tmpListVertices.Count, pt[0], pt[1], pt[2], acaApp.ActiveDocument.Name, ElemetType.Other);
                                        if (!CheckPointExist(tmpListVertices, pktPrzeciecia))
                                        {
                                            tmpListVertices.Add(pktPrzeciecia);
                                        }
                                        Print("Punkt przecięcia: " + sum.ToString() + " - " + pt[0].ToString() + ";" + pt[1].ToString());
                                    }
                                }
                            }
                        }
                    }

                    // The vertex list is passed in, and the returned count becomes both
                    // Globals.SourceID and the first argument of SP or SP_old.
                    AP101_sprinklers_count = AddBlocks(tmpListVertices, acaApp, sprinklersLayers, 0);
                    Globals.SourceID = AP101_sprinklers_count;
                    Print("sourceID " + AP101_sprinklers_count.ToString());
                    // Both graphs are built from the same list instance, and only gh gets the
                    // LineList.
                    Gh gh = new Gh(tmpListVertices);
                    Gh gh2 = new Gh(tmpListVertices);

                    gh.LineList = tmpListLines;

                    // Every vertex lying on a line's segment takes that line's handle. A vertex on
                    // several lines ends with the handle of the last such line in selection order.
                    // An item that fails to load is logged and skipped.
                    for (int i = 0; i < lines_count; i++)
                    {
                        try
                        {
                            gcLine = oSSet.Item(i) as GcadLine;
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex.Message);
                            continue;
                        }
                        double[] p1 = gcLine.StartPoint;
                        double[] p2 = gcLine.EndPoint;

                        // Przypisanie handle do punktów startowego i końcowego każdego odcinka
                        foreach (Vertices v in tmpListVertices)
                        {
                            double[] check_pt = new double[] { v.X, v.Y, v.Z };
                            if (IntersectWithPoint(p1, p2, check_pt))
                            {
                                v.Handle = gcLine.Handle;
                            }
                        }
                    }

                    //Przypisanie do każdego odcinka niezerowych punktów na nim leżących, a do nich handle'a
                    for (int i = 0; i < lines_count; i++)
                    {
                        // The line ends get Z = 0 while check_pt keeps the vertex Z. So
                        // LocalDistance is the 3D distance from the line start: a start of (0,0)
                        // and a vertex at (3,4,0) give 5.
                        double[] prosta1_p0 = new double[] { line_paramters[i, 0, 0], line_paramters[i, 0, 1], 0 };
                        double[] prosta1_k0 = new double[] { line_paramters[i, 1, 0], line_paramters[i, 1, 1], 0 };
                        List<Vertices> points_on_line = new List<Vertices>();
                        foreach (Vertices v in tmpListVertices)
                        {
                            double[] check_pt = new double[] { v.X, v.Y, v.Z };
                            if (IntersectWithPoint(prosta1_p0, prosta1_k0, check_pt))
                            {
                                // A copy is used rather than the shared vertex, so handle and
                                // LocalDistance can differ per line. Keeping the ID ties every
                                // copy back to one vertex.
                                Vertices newPoint = new Vertices(v.ID, v.X, v.Y, v.Z, acaApp.ActiveDocument.Name, ElemetType.Other);
                                newPoint.Type = v.Type;
                                newPoint.W = v.W;
                                // Each copy gets the handle of line i.
                                newPoint.Handle = (oSSet.Item(i) as GcadLine).Handle;
                                newPoint.LocalDistance = GetDistance3D(prosta1_p0, check_pt);
                                points_on_line.Add(newPoint);
                                Print("Punkt na prostej " + i.ToString() + " -> " + check_pt[0].ToString() + "; " + check_pt[1].ToString());
                            }
                        }
                        // points_on_line is in vertex-list order. Position along the line is
                        // carried only by LocalDistance.
                        AddPointsToGh(gh, points_on_line);
                    }
                    double x1 = 0;
                    double y1 = 0;
                    double x2 = 0;
                    double y2 = 0;

                    List<Block> blockList = new List<Block>();

                    GcadSelectionSet oBlockSet = null;
                    // The single filter entry uses group code 0, the default of the short array,
                    // with "INSERT". This selects every block reference in the drawing, whatever
                    // its layer.
                    short[] fltrValues_block = new short[1];
                    object[] fltrArray_block = new object[] { "INSERT" };
                    oBlockSet = acaApp.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetBlockList");
                    oBlockSet.Clear();
                    oBlockSet.Select(GcSelect.gcSelectionSetAll, null, null, fltrValues_block, fltrArray_block);

                    // Fills blockList, which GetDN and GetZ read below.
                    AnalizeBlock(null, oBlockSet, blockList, acaApp.ActiveDocument.Name);

                    // The block set is deleted right after it is read. A failure here is only
                    // logged.
                    try
                    { 
                        if (oBlockSet != null)
                            oBlockSet.Delete();
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex.Message);
                    }

                    // Each pair of PointList[i] and an entry of slistEl[i] is treated as one edge.
                    // An exception logs and moves on to the next i, dropping that point's
                    // remaining edges.
                    for (int i = 0; i < gh.PointList.Count; i++)
                    {
                        try
                        {
                            for (int j = 0; j < gh.slistEl[i].Count; j++)
                            {
                                x1 = gh.PointList[i].X;
                                y1 = gh.PointList[i].Y;
                                x2 = gh.slistEl[i][j].X;
                                y2 = gh.slistEl[i][j].Y;

                                if (mode == 1 || mode == 2)
                                {
                                    double dn = GetDN(acaApp, blockList, x1, y1, x2, y2, "", "");
                                    double z = GetZ(acaApp, blockList, x1, y1, x2, y2, "", "");

                                    // A DN of 0 leaves the edge out of PipeList and keeps its
                                    // existing DN.
                                    if (dn != 0)
                                    {
                                        gh.slistEl[i][j].DN = dn;
                                        gh.PipeList.Add(new Line(x1, y1, x2, y2, dn, acaApp.ActiveDocument.Name, z));
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex.Message);
                        }
                    }
                    if (mode == 0)
                    {
                        gh.SP_old(AP101_sprinklers_count, sprinklerType);
                        DrawCircle(acaApp, gh);
                    }
                    if (mode == 1 || mode == 2)
                    {
                        gh.SP(AP101_sprinklers_count, sprinklerType);
                        if (mode == 2)
                            DrawCircle(acaApp, gh);
                    }
                    if (mode == 0 || mode == 2)
                    {
                        // The checks are case-sensitive and independent, so a type matching
                        // several substrings gets several leaders, and one matching none gets
                        // none.
                        if (sprinklerType.Contains("ESFR"))
                            MakeLeader(acaApp, gh, GCAD_COLOR.gcGreen);
                        if (sprinklerType.Contains("CMSA"))
                            MakeLeader(acaApp, gh, GCAD_COLOR.gcCyan);
                        if (sprinklerType.Contains("rozp"))
                            MakeLeader(acaApp, gh, GCAD_COLOR.gcRed);
                    }

                    // On success the named set is cleared and removed before the END message.
                    oSSet.Clear();
                    oSSet.Delete();
                }
                catch (Exception er)
                {
                    logger.Error(er.Message);
                    try
                    { 
                        if (oSSet != null)
                            oSSet.Delete();
                    }
                    catch(Exception ex)
                    {
                        logger.Error(ex.Message);
                    }
                    return;
                }
            }
            else
            {
                // Reached only when no CAD application or active document is available.
                throw new Exception(Translator.Trans.T("Nie odnaleziono środowiska CAD"));
            }
            // Printed only when the whole analysis completes, not on an empty selection or an
            // error.
            Print("GPD...END " + DateTime.Now.ToString());
        }
  }
}
