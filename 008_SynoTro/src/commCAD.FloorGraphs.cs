/*
 * For each floor in the global floor list, opens the floor's drawing and reads pipeline LINE
 * entities from the given layers and all block inserts through the running CAD application's COM
 * interface. Line endpoints and pairwise crossings become a deduplicated vertex list, which is
 * handed to a new Gh object together with, for each line, the vertices lying on it. The mode
 * argument then chooses the follow-up: 0 adjusts diameters and removes blocks, 1 runs CalculateV,
 * 2 asks for a pump and stores a suction-pipe length, 3 writes pipe, riser, bend, fitting and
 * block rows into the global BOM list. Results are shared through Globals (TotalV, H, SourceID,
 * LengthSuctionPipe, BomList) and errorList. Any exception while handling a floor is logged, both
 * selection sets are deleted and the whole method returns, so later floors are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Bridge;

using Microsoft.VisualBasic;

using DataStructure;
using Globals = DataStructure.Globals;
using System.Threading;
using Translator;

namespace SynoTro
{
    public partial class commCAD : IBridgeCAD
    {
        /// <summary>
        /// pipelineLayers drives the LINE filter, sprinklersLayers goes only to AddBlocks, and s
        /// goes to AdjustDiameter and CalculateV. For a mode outside 0 to 3 each floor is read and
        /// processed up to the riser matching, and nothing further is done with it.
        /// </summary>
        public void GPD(List<string> pipelineLayers, List<string> sprinklersLayers, ProjectData pd, Sections s = null, int mode = 0)
        {
            // Cleared at the start of every run. Nothing in this method adds to it, so any value
            // it holds afterwards comes from the routines called below.
            DataStructure.Globals.TotalV = 0;
            // Set only in mode 2, once a positive suction length is found. From then on, the check
            // at the top of the next floor iteration stops the whole run.
            string FirstOpenedDwg = "";
            Print("GPD..." + DateTime.Now.ToString());
            // Cleared so that the messages added in mode 2 refer only to this run.
            errorList.Clear();

            List<Gh> ghList = new List<Gh>();


            foreach (var floor in Globals.FloorItems.FloorList)
            {
                GcadVbaLib.GcadSelectionSet sSet = null;
                GcadVbaLib.GcadSelectionSet selSetBlocks = null;

                List<List<Riser>> riserList = new List<List<Riser>>();

                // Assigned per floor before any drawing is opened or read, so every call made for
                // this floor sees that floor's DefaultPipelineOrdinate.
                Globals.H = floor.DefaultPipelineOrdinate;

                // A floor with an empty DwgFile is processed in whichever document is currently
                // active.
                if (floor.DwgFile != string.Empty)
                {
                    OpenFile(floor.DwgFile);
                }

                // Mode 2 handles floors only until one yields a positive suction length. On the
                // following iteration it pauses 3000 ms, reopens the remembered drawing and leaves
                // the method without printing the end message.
                if (FirstOpenedDwg != "" && mode == 2)
                {
                    System.Threading.Thread.Sleep(3000);
                    OpenFile(FirstOpenedDwg);
                    return;
                }

                try
                {
                    // Marshal.GetActiveObject throws when no running object is registered under
                    // CAD_COM_LIBRARY, which lands in the outer catch. The null check further down
                    // covers a failed cast or a missing active document.
                    GcadVbaLib.GcadApplication cad = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;

                    var risers = GetRisers();
                    var armatures = GetBlocksList(false);

                    bool isSourceArmature = false;
                    // If any block's Dwg contains this substring, the drawing is taken to already
                    // hold a source block and none is inserted.
                    foreach (var armature in armatures)
                    {
                        if (armature.Dwg.Contains("ource"))
                        {
                            isSourceArmature = true;
                            break;
                        }
                    }

                    // The insertion happens only when the drawing has at least one riser. It goes
                    // at the first riser's X,Y with Z 0, scaled by 0.00001 in X and Y, on its own
                    // layer.
                    if (!isSourceArmature && risers.Count > 0)
                    {
                        // The path is the configured DWG directory for the source block name
                        // followed by "100.dwg".
                        string source_path = DataStructure.configData.GetDWGPath(DataStructure.configData.GetSourceBlockName()) + "100" + ".dwg";

                        double[] plPointRiser = { risers[0].X, risers[0].Y, 0 };

                        SetActiveLayer("LIFEcad_spr_Source_armatura");
                        cad.ActiveDocument.ModelSpace.InsertBlock(plPointRiser, source_path, 0.00001, 0.00001, 1, 0);
                    }

                    // Sets the active layer to the description layer of the current section.
                    SetActiveLayer(DataStructure.configData.GetDescriptionLayer(DataStructure.Globals.CurrentSectionName));

                    List<Vertices> pointList = new List<Vertices>();
                    List<Vertices> loopPoints = new List<Vertices>();
                    List<Block> blockList = new List<Block>();
                    List<Line> lineList = new List<Line>();

                    // The block filter is a single pair, group code 0 (entity type) equal to
                    // "INSERT", so every block reference in the drawing is selected.
                    short[] entTypes1 = new short[1];
                    object[] entData1 = new object[1];
                    entTypes1[0] = 0; entData1[0] = "INSERT";

                    // The line filter is "<OR", then four entries per layer, then "OR>". For two
                    // layers, size = 2*4+2 = 10, and j takes the values 1 and 5. Each group of
                    // four is [-4 "<AND"][0 "LINE"][8 layer][-4 "AND>"], and k walks
                    // pipelineLayers in step with j.
                    int size = pipelineLayers.Count * 4 + 2;

                    //typ obiektu, przycisk i nazwa warstwy musi byc wielokrotnoscia "size"
                    short[] entTypes = new short[size];
                    object[] entData = new object[size];

                    entTypes[0] = -4;
                    entData[0] = "<OR";

                    entTypes[size - 1] = -4;
                    entData[size - 1] = "OR>";

                    int k = 0;
                    for (int j = 1; j < size - 1; j += 4)
                    {
                        entTypes[j] = -4;
                        entData[j] = "<AND";

                        entTypes[j + 1] = 0;
                        entData[j + 1] = "LINE";

                        entTypes[j + 2] = 8;
                        entData[j + 2] = pipelineLayers[k];

                        entTypes[j + 3] = -4;
                        entData[j + 3] = "AND>";

                        k++;
                    }

                    // Checked only after the filter arrays are built and before the document is
                    // first used.
                    if (cad == null || cad.ActiveDocument == null)
                    {
                        throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
                    }

                    // Brings the CAD window to the foreground by its caption.
                    Microsoft.VisualBasic.Interaction.AppActivate(cad.Caption);

                    sSet = cad.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetLine");
                    selSetBlocks = cad.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetBlockLoop");

                    // Cleared before Select so each set holds only this floor's selection.
                    sSet.Clear();
                    selSetBlocks.Clear();

                    // gcSelectionSetAll takes entities from the whole drawing, so the two point
                    // arguments are null. Only the type and layer filters limit the result.
                    sSet.Select(GcadVbaLib.GcSelect.gcSelectionSetAll, null, null, entTypes, entData);
                    selSetBlocks.Select(GcadVbaLib.GcSelect.gcSelectionSetAll, null, null, entTypes1, entData1);

                    // Receives the empty loopPoints and blockList together with the block
                    // selection. The later crossing check reads loopPoints, and the diameter, V
                    // and BOM steps read blockList.
                    AnalizeBlock(loopPoints, selSetBlocks, blockList, Globals.DwgName);

                    // A drawing with no pipeline lines ends the whole method at this point. The
                    // line set is deleted and the project's first floor drawing is reopened, so
                    // remaining floors are not read.
                    if (sSet.Count == 0)
                    {
                        sSet.Clear();
                        sSet.Delete();

                        OpenFile(pd.FloorItems.FloorList[0].DwgFile);

                        return;
                    }

                    int selSetCount = sSet.Count;

                    // Holds only X and Y of each line's start ([i,0]) and end ([i,1]). The Z slots
                    // stay 0, which the second vertex pass below relies on.
                    double[,,] line = new double[selSetCount, 2, 3];

                    Print("Liczba przewodów: " + selSetCount);

                    GcadVbaLib.GcadLine ent = null;

                    // Each vertex is created with ID = pointList.Count and added only when
                    // CheckPointExist finds no match, so every stored vertex's ID equals its index
                    // in pointList. Example: line (0,0)-(10,0) adds IDs 0 and 1. Line
                    // (10,0)-(10,5) then builds a start vertex with ID 2, which is dropped as a
                    // duplicate, and an end vertex with ID 2, which is stored at index 2.
                    for (int i = 0; i < selSetCount; i++)
                    {
                        ent = sSet.Item(i) as GcadVbaLib.GcadLine;

                        Vertices tmpPointV = new Vertices(pointList.Count, ent.StartPoint[0], ent.StartPoint[1], ent.StartPoint[2], Globals.DwgName);
                        tmpPointV.Handle = ent.Handle;

                        // Only the start vertex gets a pipe type here, and any layer without
                        // "_kolektory" counts as distribution.
                        if (ent.Layer.Contains("_kolektory"))
                        {
                            tmpPointV.PType = PipeType.Collectors;
                        }
                        else
                        {
                            tmpPointV.PType = PipeType.Distribution;
                        }
                        

                        // Keeps a 2D record of every line with its layer, handle and drawing name,
                        // in selection order.
                        lineList.Add(new Line(ent.StartPoint[0], ent.StartPoint[1], ent.EndPoint[0], ent.EndPoint[1], ent.Layer, ent.Handle, Globals.DwgName));

                        if (!CheckPointExist(pointList, tmpPointV))
                        {
                            pointList.Add(tmpPointV);
                        }

                        Vertices tmpPoint = new Vertices(pointList.Count, ent.EndPoint[0], ent.EndPoint[1], ent.EndPoint[2], Globals.DwgName);
                        tmpPoint.Handle = ent.Handle;

                        if (!CheckPointExist(pointList, tmpPoint))
                        {
                            pointList.Add(tmpPoint);
                        }

                        line[i, 0, 0] = ent.StartPoint[0];
                        line[i, 0, 1] = ent.StartPoint[1];

                        line[i, 1, 0] = ent.EndPoint[0];
                        line[i, 1, 1] = ent.EndPoint[1];
                    }

                    // j starts at i and i == j is skipped, so each unordered pair of lines is
                    // tested once. l only counts pairs for which CAD returned a point.
                    int l = 0;
                    for (int i = 0; i < selSetCount; i++)
                    {
                        for (int j = i; j < selSetCount; j++)
                        {
                            try
                            {
                                if (i == j)
                                    continue;

                                double[] startLine = { line[i, 0, 0], line[i, 0, 1] };
                                double[] endLine = { line[i, 1, 0], line[i, 1, 1] };

                                double[] startLine2 = { line[j, 0, 0], line[j, 0, 1] };
                                double[] endLine2 = { line[j, 1, 0], line[j, 1, 1] };

                                // The cheap 2D Intersect test runs first, and only pairs that pass
                                // it ask CAD for the exact crossing point.
                                if (Intersect(startLine, endLine, startLine2, endLine2))
                                {
                                    double[] IP = IntersectWithLine(cad, (sSet.Item(i) as GcadVbaLib.GcadLine), (sSet.Item(j) as GcadVbaLib.GcadLine));
                                    if (IP != null && IP.Length > 1)
                                    {
                                        l++;

                                        // The crossing vertex gets ID pointList.Count, which keeps
                                        // ID equal to index when it is stored, and is typed Other.
                                        Vertices newPoint = new Vertices(pointList.Count, IP[0], IP[1], IP[2], Globals.DwgName, ElemetType.Other);

                                        // punkt nie istnieje oraz nie jest częścią pętli
                                        bool isInLoop = CheckPointInLoopList(ref loopPoints, newPoint.X, newPoint.Y);

                                        // A crossing that coincides with an existing vertex or
                                        // with a loop point collected from the blocks adds no new
                                        // vertex.
                                        if (!CheckPointExist(pointList, newPoint) && !isInLoop)
                                        {
                                            pointList.Add(newPoint);
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                logger.Error("Punkt przecięcia:" + e.Message);
                                Print(e.Message);
                            }
                        }
                    }
                    // AddBlocks sees the complete vertex list, including crossings. Its returned
                    // ID is kept as Globals.SourceID, and mode 2 treats a negative value as no
                    // source found.
                    int ID = AddBlocks(pointList, cad, sprinklersLayers, mode);

                    Globals.SourceID = ID;
                    Print("sourceID " + ID);

                    Gh gh = new Gh(pointList);
                    gh.LineList = lineList;

                    // First pass. Every vertex lying on a line, tested with the line's full 3D
                    // endpoints from CAD, takes that line's handle. A vertex on several lines
                    // keeps the handle of the last one in selection order.
                    for (int i = 0; i < selSetCount; i++)
                    {
                        ent = sSet.Item(i) as GcadVbaLib.GcadLine;

                        double[] start = ent.StartPoint;
                        double[] end = ent.EndPoint;

                        foreach (Vertices p in pointList)
                        {

                            double[] vertex = { p.X, p.Y, p.Z };
                            if (IntersectWithPoint(start, end, vertex))
                            {
                                p.Handle = ent.Handle;
                            }
                        }
                    }

                    // Second pass, with line endpoints at Z 0. For each line, copies of the
                    // vertices lying on it are collected with LocalDistance measured from the line
                    // start. Example: a vertex at (4,0,0) on line (0,0)-(10,0) gets LocalDistance
                    // 4. The copies of each line are then passed to AddPointsToGh.
                    for (int i = 0; i < selSetCount; i++)
                    {
                        ent = sSet.Item(i) as GcadVbaLib.GcadLine;
                        double[] start = { line[i, 0, 0], line[i, 0, 1], 0 };
                        double[] end = { line[i, 1, 0], line[i, 1, 1], 0 };

                        List<Vertices> points = new List<Vertices>();

                        foreach (Vertices p in pointList)
                        {
                            double[] vertex = { p.X, p.Y, p.Z };
                            if (IntersectWithPoint(start, end, vertex))
                            {
                                // The copy keeps the original ID, so it still points to the same
                                // pointList entry. Type and W are carried over, and the handle and
                                // pipe type come from this line.
                                Vertices v = new Vertices(p.ID, p.X, p.Y, p.Z, Globals.DwgName, ElemetType.Other);

                                v.Type = p.Type;
                                v.W = p.W;
                                v.Handle = ent.Handle;
                                v.LocalDistance = GetDistance3D(start, vertex);

                                // The two checks are independent. A layer containing neither
                                // substring leaves the PType set by the constructor, and one
                                // containing both ends as Distribution.
                                if (ent.Layer.Contains("_kolektory"))
                                {
                                    v.PType = PipeType.Collectors;
                                }
                                if (ent.Layer.Contains("_rozdzielcze"))
                                {
                                    v.PType = PipeType.Distribution;
                                }

                                points.Add(v);
                            }
                        }
                        AddPointsToGh(gh, points);
                    }
                   
                    // Only the line selection set is deleted here. The block set stays until mode
                    // 3 or the catch removes it.
                    DeleteLeader(cad);
                    sSet.Clear();
                    sSet.Delete();

                    // Risers are read again after the edits above. riserList is created fresh for
                    // each floor, so it holds only this floor's list.
                    riserList.Add(GetRisers());

                    foreach (var riserList2 in riserList)
                    {
                        foreach (var risers2 in riserList2)
                        {
                            foreach (var point in gh.PointList)
                            {
                                // A vertex takes a riser's EType when both come from the same
                                // drawing and their X and Y each differ by less than 0.00001.
                                if (point.DWG == risers2.Dwg && Math.Abs(point.X - risers2.X) < 0.00001 && Math.Abs(point.Y - risers2.Y) < 0.00001)
                                {
                                    point.EType = risers2.EType;
                                }
                            }
                        }
                    }

                    ghList.Add(gh);


                    if (mode == 0)
                    {
                        AdjustDiameter(ID, gh, s, blockList);
                        RemoveBlockOutsideOfInstallation(gh, cad, "LIFEcad_spr_" + DataStructure.Globals.CurrentSectionName + "_tryskacze");
                    }

                    // After CalculateV the first floor's drawing is reopened. The loop then goes
                    // on, and the next floor opens its own DwgFile.
                    if (mode == 1)
                    {
                        CalculateV(cad, gh, blockList, ID, s, pd);
                        OpenFile(pd.FloorItems.FloorList[0].DwgFile);
                    }

                    if (mode == 2)
                    {
                        // The user picks the pump. Its insert point is matched against pointList
                        // by GetPointID, and -1 means no vertex matched.
                        int selectedPointID = -1;

                        double[] pump = GetBlockInsertPoint("Wskaż pompę do której prowadzi przewód ssawny.");

                        Vertices p = new Vertices(-1, pump[0], pump[1], pump[2], cad.ActiveDocument.Name, ElemetType.Other);
                        selectedPointID = GetPointID(pointList, p);

                        GetSourceCount(blockList);

                        // A missing source is reported and the length zeroed, but the pump branch
                        // below still runs when the pump vertex was found.
                        if (ID < 0)
                        {
                            errorList.Add("Nie znaleziono źródła");
                            Print("Nie znaleziono źródła");
                            DataStructure.Globals.LengthSuctionPipe = 0;
                        }

                        if (selectedPointID < 0)
                        {
                            errorList.Add("Nie znaleziono pompy lub połączenia z pompą");
                            Print("Nie znaleziono pompy lub połączenia z pompą");

                            DataStructure.Globals.LengthSuctionPipe = 0;

                            if (FirstOpenedDwg != "")
                            {
                                OpenFile(FirstOpenedDwg);
                            }
                        }
                        else
                        {
                            logger.Info("ShortestPathsLengthPointToPoint");
                            // gh.B is called with the pump vertex before the length query.
                            gh.B(selectedPointID);
                            string pipeType = "";
                            // The length from the pump vertex to the source ID is divided by 1000
                            // before it is stored. pipeType is passed by reference, along with
                            // Globals.DNSuctionPipe.
                            DataStructure.Globals.LengthSuctionPipe = gh.SPLengthPointToPoint(selectedPointID, ID, ref pipeType, true, Globals.DNSuctionPipe) / 1000;

                            // A positive length records this drawing's full name and reopens it.
                            // With mode 2, that record makes the next floor iteration end the
                            // method.
                            if (DataStructure.Globals.LengthSuctionPipe > 0)
                            {
                                FirstOpenedDwg = cad.ActiveDocument.FullName;
                                OpenFile(FirstOpenedDwg);
                            }
                            else
                            {
                                if (FirstOpenedDwg != "")
                                {
                                    OpenFile(FirstOpenedDwg);
                                }
                            }
                        }
                    }

                    if (mode == 3)
                    {
                        Print("GetBOM");

                        /*
                         *HEADER
                         *NO.	Type	Material	Connection	Size	Unit	Count
                         */

                        double x1 = 0;
                        double y1 = 0;

                        double x2 = 0;
                        double y2 = 0;

                        int sourceCount = 0;

                        try
                        {
                            // The block set is deleted before the rows are built. From here on,
                            // block data comes from blockList.
                            if (selSetBlocks != null)
                                selSetBlocks.Delete();
                        }
                        catch (Exception e)
                        {
                            logger.Error(e.Message);
                        }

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
                                        double DN = GetDN(cad, blockList, x1, y1, x2, y2, gh.PointList[i].DWG);
                                        double Z = GetZ(cad, blockList, x1, y1, x2, y2, gh.PointList[i].DWG);

                                        if (DN != 0)
                                        {
                                            gh.slistEl[i][j].DN = DN;
                                            gh.PipeList.Add(new Line(x1, y1, x2, y2, DN, cad.ActiveDocument.Name, Z));
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                logger.Error(e.Message);
                            }
                        }

                        // CalculateV runs before any rows are written, with the same arguments as
                        // in mode 1.
                        CalculateV(cad, gh, blockList, ID, s, pd);

                        // For each vertex v, every entry p in gh.slistEl[v.ID] from the same
                        // drawing produces one pipe row. Indexing by v.ID and p.ID relies on IDs
                        // matching pointList positions.
                        foreach (Vertices v in gh.PointList)
                        {
                            int pCount = 0;
                            string PInfo = "DN ";
                            Print("Proszę czekać...");
                            foreach (Vertices p in gh.slistEl[v.ID])
                            {
                                bool next = true;

                                if (p.DWG != v.DWG)
                                {
                                    next = false;
                                }

                                if (next)
                                {
                                    // The diameter comes from blockList between the two points. A
                                    // zero result is printed and still written as "DN0".
                                    double DN = GetDN(cad, blockList, v.X, v.Y, p.X, p.Y);

                                    if (DN == 0)
                                    {
                                        Print("DN = 0");
                                    }

                                    pCount++;

                                    List<string> egSub = new List<string>();

                                    egSub.Add((Globals.BomList.Count + 1).ToString());
                                    egSub.Add(" Rura");

                                    // Fixed at 0, so every pipe row in this loop uses the first
                                    // section's materials and MaxDN.
                                    int sections = 0;
                                    
                                    int temp_val = 0;
                                    // MaxDN has "DN" removed before parsing, so "DN50" gives 50. A
                                    // value that doesn't parse leaves temp_val at 0, so any
                                    // positive DN takes the "next" material.
                                    int.TryParse(pd.SectionItems.SectionList[sections].MaxDN.Replace("DN", ""), out temp_val);

                                    // Distribution pipes use the standard material only up to
                                    // MaxDN. For example, with MaxDN "DN50", DN 40 gets
                                    // DistributionPipesMaterial and DN 65 gets
                                    // NextTypeOfPipelineMaterial. Collector pipes ignore the
                                    // threshold, and missing settings fall back to the literal
                                    // "-Stal" and "-Schedule 10".
                                    if (gh.GetPipeType(v.X, v.Y, p.X, p.Y) == PipeType.Distribution)
                                    {
                                        if (pd.SectionItems.SectionList[sections].DistributionPipesMaterial != null && 
                                            pd.SectionItems.SectionList[sections].TypeOfPipelineJoin != null && 
                                            temp_val >= DN)
                                        {
                                            egSub.Add(pd.SectionItems.SectionList[sections].DistributionPipesMaterial);
                                            egSub.Add(pd.SectionItems.SectionList[sections].TypeOfPipelineJoin);
                                        }
                                        else if (pd.SectionItems.SectionList[sections].DistributionPipesMaterial != null &&
                                                pd.SectionItems.SectionList[sections].TypeOfPipelineJoin != null)
                                        {
                                            egSub.Add(pd.SectionItems.SectionList[sections].NextTypeOfPipelineMaterial);
                                            egSub.Add(pd.SectionItems.SectionList[sections].NextTypeOfPipelineJoin);
                                        }
                                        else
                                        {
                                            egSub.Add("-Stal");
                                            egSub.Add("-Schedule 10");
                                        }
                                    }
                                    else
                                    {
                                        if (pd.SectionItems.SectionList[sections].CollectorsPipesMaterial != null && pd.SectionItems.SectionList[sections].TypeOfPipelineColectorsJoin != null)
                                        {
                                            egSub.Add(pd.SectionItems.SectionList[sections].CollectorsPipesMaterial);
                                            egSub.Add(pd.SectionItems.SectionList[sections].TypeOfPipelineColectorsJoin);
                                        }
                                        else
                                        {
                                            egSub.Add("-Stal");
                                            egSub.Add("-Schedule 10");
                                        }
                                    }
                                    
                                    if (egSub.Count < 3)
                                    {
                                        egSub.Add("Stal");
                                    }
                                    if (egSub.Count < 4)
                                    {
                                        egSub.Add("Schedule 10");
                                    }

                                    egSub.Add("DN" + DN);
                                    PInfo += DN + "/";
                                    
                                    egSub.Add("m");

                                    if (PInfo == "0")
                                    {
                                        Print("DN0");
                                    }

                                    // The length is measured between the two pointList entries
                                    // with Z forced to 0, passed through ConvertLengthByUnit and
                                    // divided by 1000. Example: vertices (0,0) and (3000,4000) are
                                    // 5000 apart, which becomes "5.00" when the conversion leaves
                                    // it unchanged.
                                    double[] point1 = { gh.PointList[p.ID].X, gh.PointList[p.ID].Y, 0 };
                                    double[] point2 = { gh.PointList[v.ID].X, gh.PointList[v.ID].Y, 0 };

                                    double distance = GetDistance3D(point1, point2);

                                    egSub.Add(String.Format("{0:N2}",(ConvertLengthByUnit(distance) / 1000).ToString("F2")));

                                    // Pipe rows are added with true. The piece-count rows further
                                    // down use false.
                                    Globals.AddToBOMLis(egSub, true);
                                }
                            }
                        }

                        GetFittingsBOM(cad, blockList, gh);

                        foreach (var block in blockList)
                        {
                            // Only LIFEcad_spr blocks are counted, excluding pipe tags, source
                            // blocks and long-turn blocks.
                            if (block.Name.Contains("LIFEcad_spr") && !block.Name.Contains("LIFEcad_spr_pipe_tag") && !block.Name.Contains("LIFEcad_spr_source") && !block.Name.Contains("LIFEcad_spr_long_turn"))
                            {
                                int sectionsID = 0;
                                // sectionsID becomes the first section whose name appears in the
                                // block's layer, or the first section. FloorItemIndex becomes the first floor whose
                                // DwgFile contains the block's DWG name.
                                for (sectionsID = 0; sectionsID < pd.SectionItems.SectionList.Count; sectionsID++)
                                {
                                    if (block.LayerName.Contains(pd.SectionItems.SectionList[sectionsID].Name))
                                        break;
                                }
                                if (sectionsID == pd.SectionItems.SectionList.Count)
                                    sectionsID = 0;

                                int FloorItemIndex = 0;
                                for (FloorItemIndex = 0; FloorItemIndex < pd.FloorItems.FloorList.Count; FloorItemIndex++)
                                {
                                    // When no floor's DwgFile contains the block's drawing name,
                                    // FloorItemIndex ends equal to the floor count, and the height
                                    // lookup below is skipped.
                                    if (pd.FloorItems.FloorList[FloorItemIndex].DwgFile.Contains(block.DwgName))
                                        break;
                                }
                                //riser i bend
                                if (block.Name.Contains("riser_up") || block.Name.Contains("LIFEcad_spr_bend"))
                                {

                                    // Risers and bends get an extra pipe row whose quantity is a
                                    // height H rather than a planar length.
                                    List<string> egSub = new List<string>();

                                    egSub.Add((Globals.BomList.Count + 1).ToString());
                                    egSub.Add(" Rura");

                                    // The pipe type starts from gh at the block point and may be
                                    // switched to Distribution by the neighbour check below. The
                                    // DN from gh is replaced when a matching riser or bend is
                                    // found.
                                    PipeType pipeType = gh.GetPipeType(block.X, block.Y, block.X, block.Y);
                                    double H = 0;
                                    double DN = Math.Abs(gh.GetDN(block.X, block.Y));
                                    int temp_val = 0;
                                    int.TryParse(pd.SectionItems.SectionList[sectionsID].MaxDN.Replace("DN", ""), out temp_val);
                                    
                                    //riser
                                    if (block.Name.Contains("riser_up"))
                                    {
                                        //trzeba znale┼║┼ø wysoko┼ø─ç arkusza
                                        if (FloorItemIndex < pd.FloorItems.FloorList.Count)
                                        {
                                            // Starts from the floor's HeightFloor, which
                                            // GetRisersH may then replace for this drawing.
                                            H = pd.FloorItems.FloorList[FloorItemIndex].HeightFloor;
                                            H = GetRisersH(pd, block.DwgName, H);
                                        }
                                        // Risers are re-read for every riser block, and the last
                                        // one within 0.001 of the block sets DN. A Diameter that
                                        // doesn't parse after removing "DN" sets DN to 0, because
                                        // TryParse zeroes its out argument on failure.
                                        List<Riser> riserList2 = GetRisers();
                                        foreach (var riser in riserList2)
                                        {
                                            if (Globals.ComparePoints(riser.X, riser.Y, block.X, block.Y, 0.001))
                                            {
                                                double.TryParse(riser.Diameter.Replace("DN", ""), out DN);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //bend
                                        List<Bend> bendList = GetBends("LIFEcad");
                                        foreach (var bend in bendList)
                                        {
                                            if (block.Name.Contains("LIFEcad_spr_bend"))
                                            {
                                                // A bend matches on the same drawing and X,Y within
                                                // 0.001. Its absolute elevation divided by 1000
                                                // becomes H, and its Diameter becomes DN.
                                                if (block.DwgName == bend.Dwg && Globals.ComparePoints(block.X, block.Y, bend.X, bend.Y, 0.001))
                                                {
                                                    H = Math.Abs(bend.Elevation) / 1000;
                                                    double.TryParse(bend.Diameter.Replace("DN", ""), out DN);
                                                }
                                            }
                                        }
                                    }

                                    // A block with no matching vertex (negative ID) keeps the pipe
                                    // type from gh.
                                    int point_id = GetPointID(gh.PointList, block.X, block.Y, 0, cad.ActiveDocument.Name);

                                    
                                    if (point_id >=0 )
                                    {
                                        // Distribution wins at the first neighbour that is
                                        // Distribution itself, or whose own first neighbour is
                                        // Distribution or lies on a "_rozdzielcze" pipe layer.
                                        foreach (var cur in gh.slistEl[point_id])
                                        {
                                            if (cur.PType == PipeType.Distribution)
                                            {
                                                pipeType = PipeType.Distribution;
                                                break;
                                            }
                                            else if (gh.slistEl[cur.ID].Count > 0)
                                            {
                                                if (gh.slistEl[cur.ID][0].PType == PipeType.Distribution || gh.GetPipeLayer(block.X, block.Y, gh.slistEl[cur.ID][0].X, gh.slistEl[cur.ID][0].Y).Contains("_rozdzielcze"))
                                                {
                                                    pipeType = PipeType.Distribution;
                                                    break;
                                                }
                                            }    
                                        }
                                    }

                                    // Collector risers and bends take the collector material
                                    // directly. Distribution ones use the same MaxDN threshold as
                                    // the pipe rows above.
                                    if (pipeType == PipeType.Collectors)
                                    {
                                        egSub.Add(pd.SectionItems.SectionList[sectionsID].CollectorsPipesMaterial);
                                        egSub.Add(pd.SectionItems.SectionList[sectionsID].TypeOfPipelineColectorsJoin);
                                    }
                                    else
                                    {
                                        if (pd.SectionItems.SectionList[sectionsID].DistributionPipesMaterial != null &&
                                            pd.SectionItems.SectionList[sectionsID].TypeOfPipelineJoin != null &&
                                            temp_val >= DN)
                                        {
                                            egSub.Add(pd.SectionItems.SectionList[sectionsID].DistributionPipesMaterial);
                                            egSub.Add(pd.SectionItems.SectionList[sectionsID].TypeOfPipelineJoin);
                                        }
                                        else
                                        {
                                            egSub.Add(pd.SectionItems.SectionList[sectionsID].NextTypeOfPipelineMaterial);
                                            egSub.Add(pd.SectionItems.SectionList[sectionsID].NextTypeOfPipelineJoin);
                                        }
                                    }

                                    egSub.Add("DN" + Math.Abs(DN).ToString());
                                    egSub.Add("m");

                                    // H is written unformatted, unlike the two-decimal lengths of
                                    // the planar pipe rows.
                                    egSub.Add(H.ToString());

                                    Globals.AddToBOMLis(egSub, true);
                                }

                                {

                                    // Runs for every counted block, risers and bends included. The
                                    // block reference is fetched by its stored handle and all its
                                    // attributes are read into a table.
                                    GcadVbaLib.GcadBlockReference br = cad.ActiveDocument.HandleToObject(block.Handle) as GcadVbaLib.GcadBlockReference;

                                    Hashtable ht = GetAllAttribs(br);

                                    string blockType = GetAttribFromHashtable("BLOCK_TYPE", ht);

                                    string lifecadReport = GetAttribFromHashtable("LIFECAD_REPORT", ht);

                                    // LIFECAD_REPORT falls back to BLOCK_TYPE, and when both are
                                    // empty no piece row is written for the block.
                                    if (lifecadReport == "")
                                    {
                                        lifecadReport = blockType;
                                    }

                                    string dn1 = GetAttribFromHashtable("DN1", ht);
                                    string dn2 = GetAttribFromHashtable("DN2", ht);

                                    string sizes = GetAttribFromHashtable("DN", ht);

                                    // Example: DN "50", DN1 "DN40" and DN2 "DN25" give "50/40",
                                    // then "50/40/25", and finally "DN40/25", because the last
                                    // check replaces the string whenever DN1 and DN2 are both set.
                                    // With only DN1 set, the result is "50/40".
                                    if (dn1 != "" && sizes != "")
                                    {
                                        sizes = sizes + "/" + dn1.Replace("DN", "");
                                    }
                                    if (dn2 != "" && sizes != "")
                                    {
                                        sizes = sizes + "/" + dn2.Replace("DN", "");
                                    }
                                    if (dn1 != "" && dn2 != "")
                                    {
                                        sizes = dn1 + "/" + dn2.Replace("DN", "");
                                    }

                                    string sprinklerType = "";

                                    // Each sprinkler also gets a drop pipe row using the first
                                    // section's distribution material. A K-factor of 160 or more
                                    // gives DN32; lower or unparsable values give DN25. The length
                                    // is the absolute ELEVATION, or 0 when it doesn't parse.
                                    if (blockType == "Sprinkler")
                                    {
                                        sprinklerType = GetAttribFromHashtable("SPRINKLER_TYPE", ht) + " " + GetAttribFromHashtable("RTI", ht)
                                                       + " K" + GetAttribFromHashtable("K-FACTOR_OFF", ht);
                                        sourceCount++;


                                        string k_string = GetAttribFromHashtable("K-FACTOR_OFF", ht);
                                        double k_value = 0;

                                        string pipe_dn = "DN25";
                                        if (Double.TryParse(k_string, out k_value) && k_value >= 160)
                                        {
                                            pipe_dn = "DN32";
                                        }

                                        string elevation_string = GetAttribFromHashtable("ELEVATION", ht);
                                        double elevation_value = 0;

                                        Double.TryParse(elevation_string, out elevation_value);
                                        elevation_value = Math.Abs(elevation_value);


                                        Globals.AddToBOMLis(new List<string>() { (Globals.BomList.Count + 1).ToString(),
                                                                " Rura",
                                                                pd.SectionItems.SectionList[0].DistributionPipesMaterial,
                                                                pd.SectionItems.SectionList[0].TypeOfPipelineJoin,
                                                                pipe_dn,
                                                                "m",
                                                                elevation_value.ToString() }, true);
                                    }


                                    if (lifecadReport != string.Empty)
                                    {
                                        // Piece row: running number, report name, an empty column,
                                        // the sprinkler description (empty for other blocks), the
                                        // size string, the unit "szt." and a count of 1.
                                        Globals.AddToBOMLis(new List<string>() { (Globals.BomList.Count + 1).ToString(),
                                                                lifecadReport, "",
                                                                sprinklerType,
                                                                sizes,
                                                                "szt.",
                                                                "1" }, false);

                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // The error is logged and both selection sets are deleted when they exist. The
                    // return then ends the whole method, so the end message is not printed.
                    logger.Error(e.Message);

                    try
                    {
                        if (sSet != null)
                            sSet.Delete();

                        if (selSetBlocks != null)
                            selSetBlocks.Delete();
                    }
                    catch (Exception e2)
                    {
                        logger.Error(e2.Message);
                    }
                    return;
                }
            }

            // Printed only when every floor is processed without an early return.
            Print("GPD...END " + DateTime.Now.ToString());
        }
    }
}
