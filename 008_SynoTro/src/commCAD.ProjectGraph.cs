/*
 * Reads each floor's drawing through the running CAD application's COM object. It selects pipe
 * lines on the given layers and all block inserts, and turns line end points and line crossings
 * into a vertex list. A Gh object is built from that list per floor, with edges added line by line
 * through AddPointsToGh, and riser positions then tag the matching vertices. ConnectDWG joins the
 * per-floor results, and the mode argument picks the next step: per-floor CalculateV (10), a path
 * length per floor (20), AdjustDiameter (5), an iterative pressure and flow pass over
 * Globals.CalculationData (6), or SP_old/SP with circles and leaders (0, 1, 2). State is shared
 * through static Globals fields, the errorList field and whichever drawing OpenFile left active.
 */
using Bridge;
using DataStructure;
using Globals = DataStructure.Globals;
using GcadVbaLib;
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Translator;

namespace SynoTro
{
    public partial class commCAD : IBridgeCAD
    {
        /// <summary>
        /// Nothing is returned; results go to Globals fields, errorList, entities drawn in the
        /// drawings and the lists held by the Gh objects. A failure inside a floor's try block is
        /// logged and stored in errorList, and then the whole call ends. Later floors, the joining
        /// step and every mode-specific step are then skipped. pd must hold floor and section lists
        /// that can be indexed by the floor and section IDs used below.
        /// </summary>
        public void GPDNew(List<string> pipelineLayers, List<string> sprinklersLayers, ProjectData pd, Sections s = null, int mode = 0, string sprinklerType = "")
        {
            // SourceID starts at -1 so that the first floor whose AddBlocks result is non-negative
            // claims it; later floors are not allowed to overwrite it.
            Globals.TotalV = 0.0;
            Globals.SourceID = -1;
            // suctionDwg holds the full path of the drawing where mode 20 found a positive length;
            // the empty string means no such drawing yet.
            string suctionDwg = "";
            string msg = "GPD...";
            DateTime now = DateTime.Now;
            Print(msg + now.ToString());
            // errorList is emptied at the start of each call, so it holds only this run's
            // messages.
            errorList.Clear();
            // floorGraphs and risersList each get one entry per floor that has pipe lines, in the
            // same floor order, and are handed to ConnectDWG together.
            List<Gh> floorGraphs = new List<Gh>();
            List<List<Riser>> risersList = new List<List<Riser>>();
            // The same blocks list is passed to AnalizeBlock for every floor and later to GetDN,
            // GetZ, CalculateV and AdjustDiameter, so it spans all floors processed so far.
            List<Block> blocks = new List<Block>();
            // The as cast gives null when the active object is of another type; that null is
            // checked inside the floor loop's try block.
            GcadApplication cadApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            foreach (Floor floor in Globals.FloorItems.FloorList)
            {
                // Globals.H is set from the floor's DefaultPipelineOrdinate before anything else
                // runs for that floor, so calls made during this floor read this floor's value.
                Globals.H = floor.DefaultPipelineOrdinate;
                GcadSelectionSet lineSelectionSet = null;
                GcadSelectionSet blockSelectionSet = null;
                // A floor with an empty DwgFile keeps whichever drawing is currently active.
                if (floor.DwgFile != string.Empty)
                    OpenFile(floor.DwgFile);
                // When mode 20 has recorded a drawing path in suctionDwg, the method reopens that file
                // and ends early. The 3 s pause comes before the switch.
                if (suctionDwg != "" && mode == 20)
                {
                    Thread.Sleep(3000);
                    OpenFile(suctionDwg);
                    return;
                }
                try
                {
                    // The section's description layer from configData is made active before any
                    // selection or block analysis on this floor.
                    SetActiveLayer(configData.GetDescriptionLayer(Globals.CurrentSectionName));
                    List<Vertices> vertexList = new List<Vertices>();
                    List<Vertices> loopSymbolList = new List<Vertices>();
                    List<DataStructure.Line> lines = new List<DataStructure.Line>();
                    // The single type entry keeps its default of 0, the entity type group code, so
                    // with the value INSERT only block references are selected.
                    short[] blockFilterType = new short[1];
                    object[] blockFilterData = { "INSERT" };
                    // Each layer gets a four-entry <AND group (operator, entity type LINE, layer
                    // name via code 8, AND>), all inside one <OR pair. That makes 4 per layer plus
                    // 2 entries. Example: two layers give length 10, with OR open at 0, the groups
                    // at 1-4 and 5-8, and OR close at 9.
                    int length = pipelineLayers.Count * 4 + 2;
                    short[] lineFilterType = new short[length];
                    object[] lineFilterData = new object[length];
                    lineFilterType[0] = -4;
                    lineFilterData[0] = "<OR";
                    lineFilterType[length - 1] = -4;
                    lineFilterData[length - 1] = "OR>";
                    int layerIndex = 0;
                    // index starts at 1 and steps by 4, so each group fills index to index+3 while
                    // layerIndex advances once per group. With no layers the length is 2 and the
                    // loop does not run.
                    for (int index = 1; index < length - 1; index += 4)
                    {
                        lineFilterType[index] = -4;
                        lineFilterData[index] = "<AND";
                        lineFilterType[index + 1] = 0;
                        lineFilterData[index + 1] = "LINE";
                        lineFilterType[index + 2] = 8;
                        lineFilterData[index + 2] = pipelineLayers[layerIndex];
                        lineFilterType[index + 3] = -4;
                        lineFilterData[index + 3] = "AND>";
                        ++layerIndex;
                    }
                    // The check sits inside the try block, so a missing CAD application or
                    // document is logged, added to errorList and ends the call through the catch
                    // below.
                    if (cadApp == null || cadApp.ActiveDocument == null)
                        throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
                    // AppActivate brings the CAD window, found by its caption, to the front before
                    // the selections are made.
                    Interaction.AppActivate(cadApp.Caption);
                    // Both named sets are created for each floor and deleted before that floor's
                    // pass ends, whether it ends normally, with no lines, or in the catch.
                    lineSelectionSet = cadApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetLine");
                    blockSelectionSet = cadApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetBlockLoop");
                    lineSelectionSet.Clear();
                    blockSelectionSet.Clear();
                    // gcSelectionSetAll selects across the whole drawing without user picking,
                    // restricted only by the filter arrays built above.
                    lineSelectionSet.Select(GcSelect.gcSelectionSetAll, null, null, lineFilterType, lineFilterData);
                    blockSelectionSet.Select(GcSelect.gcSelectionSetAll, null, null, blockFilterType, blockFilterData);
                    // AnalizeBlock receives loopSymbolList and blocks. loopSymbolList is read
                    // later when crossings are filtered, and blocks goes on to the later calls for
                    // this and other floors.
                    AnalizeBlock(loopSymbolList, blockSelectionSet, blocks, Globals.DwgName);
                    // AnalizeBlock has already deleted the set.
                    blockSelectionSet = null;
                    // With no pipe lines on this floor, the set is removed and the first floor's
                    // drawing is reopened. The floor then adds nothing to floorGraphs.
                    if (lineSelectionSet.Count == 0)
                    {
                        lineSelectionSet.Clear();
                        lineSelectionSet.Delete();
                        lineSelectionSet = null;
                        // Reopening the first floor's drawing leaves it active for the next
                        // iteration or for the joining step.
                        OpenFile(pd.FloorItems.FloorList[0].DwgFile);
                    }
                    else
                    {
                        int count = lineSelectionSet.Count;
                        // arPt1Pt2Ro keeps each line's start at [i,0,*] and end at [i,1,*]. Only
                        // slots 0 and 1 (X and Y) are written, so slot 2 stays 0. The crossing
                        // test and the edge pass read their coordinates from here.
                        double[,,] arPt1Pt2Ro = new double[count, 2, 3];
                        Print("Liczba przewodów: " + count);
                        GcadLine gcadLine = null;
                        for (int index = 0; index < count; ++index)
                        {
                            gcadLine = lineSelectionSet.Item(index) as GcadLine;
                            Vertices startVertex = new Vertices(vertexList.Count, gcadLine.StartPoint[0], gcadLine.StartPoint[1], gcadLine.StartPoint[2], Globals.DwgName);
                            startVertex.Handle = gcadLine.Handle;
                            // Only the start vertex is given a pipe type: a layer name containing
                            // _kolektory gives Collectors and any other gives Distribution. The
                            // end vertex keeps whatever PType the Vertices constructor sets.
                            if (gcadLine.Layer.Contains("_kolektory"))
                                startVertex.PType = PipeType.Collectors;
                            else
                                startVertex.PType = PipeType.Distribution;
                            // Each line is also kept in 2D with its layer, handle and drawing
                            // name; this list becomes the floor Gh's LineList.
                            lines.Add(new DataStructure.Line(gcadLine.StartPoint[0], gcadLine.StartPoint[1], gcadLine.EndPoint[0], gcadLine.EndPoint[1], gcadLine.Layer, gcadLine.Handle, Globals.DwgName));
                            // End points are added only once, so lines that share an end point
                            // share one vertex. Each new vertex takes the next index
                            // (vertexList.Count) as its ID.
                            if (!CheckPointExist(vertexList, startVertex))
                                vertexList.Add(startVertex);
                            // The end vertex's ID is read after the start vertex may have been
                            // added, so when both are new they get consecutive IDs. Example: with
                            // 7 vertices stored, a new start gets 7 and a new end gets 8.
                            Vertices endVertex = new Vertices(vertexList.Count, gcadLine.EndPoint[0], gcadLine.EndPoint[1], gcadLine.EndPoint[2], Globals.DwgName);
                            endVertex.Handle = gcadLine.Handle;
                            if (!CheckPointExist(vertexList, endVertex))
                                vertexList.Add(endVertex);
                            arPt1Pt2Ro[index, 0, 0] = (double)gcadLine.StartPoint[0];
                            arPt1Pt2Ro[index, 0, 1] = (double)gcadLine.StartPoint[1];
                            arPt1Pt2Ro[index, 1, 0] = (double)gcadLine.EndPoint[0];
                            arPt1Pt2Ro[index, 1, 1] = (double)gcadLine.EndPoint[1];
                        }
                        // secondIndex starts at firstIndex and the equal case is skipped inside,
                        // so each unordered pair is tested once. n lines give n(n-1)/2 tests; 4
                        // lines give 6.
                        int crossingCount = 0;
                        for (int firstIndex = 0; firstIndex < count; ++firstIndex)
                        {
                            for (int secondIndex = firstIndex; secondIndex < count; ++secondIndex)
                            {
                                try
                                {
                                    if (firstIndex != secondIndex)
                                    {
                                        double[] firstStart = { arPt1Pt2Ro[firstIndex, 0, 0], arPt1Pt2Ro[firstIndex, 0, 1] };
                                        double[] firstEnd = { arPt1Pt2Ro[firstIndex, 1, 0], arPt1Pt2Ro[firstIndex, 1, 1] };
                                        double[] secondStart = { arPt1Pt2Ro[secondIndex, 0, 0], arPt1Pt2Ro[secondIndex, 0, 1] };
                                        double[] secondEnd = { arPt1Pt2Ro[secondIndex, 1, 0], arPt1Pt2Ro[secondIndex, 1, 1] };
                                        // Intersect receives only X and Y values. Only the pairs
                                        // it accepts go on to IntersectWithLine, which works on
                                        // the live CAD line objects to get the point.
                                        if (Intersect(firstStart, firstEnd, secondStart, secondEnd))
                                        {
                                            double[] crossingPoint = IntersectWithLine(cadApp, lineSelectionSet.Item(firstIndex) as GcadLine, lineSelectionSet.Item(secondIndex) as GcadLine);
                                            // A null or too-short result is treated as no
                                            // crossing, and the pair adds nothing.
                                            if (crossingPoint != null && crossingPoint.Length >= 2)
                                            {
                                                ++crossingCount;
                                                // Crossing vertices are typed ElemetType.Other and
                                                // take the next free index as their ID.
                                                Vertices crossingVertex = new Vertices(vertexList.Count, crossingPoint[0], crossingPoint[1], crossingPoint[2], Globals.DwgName, ElemetType.Other);
                                                // A crossing is dropped when it lies on a loop
                                                // symbol collected by AnalizeBlock, or when a vertex
                                                // already exists at that point, such as where two
                                                // lines share an end point.
                                                bool onLoopSymbol = CheckPointInLoopList(ref loopSymbolList, crossingVertex.X, crossingVertex.Y);
                                                if (!CheckPointExist(vertexList, crossingVertex) && !onLoopSymbol)
                                                    vertexList.Add(crossingVertex);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure on one pair is logged and printed, and the loop
                                    // moves on to the next pair, so a single bad pair does not end
                                    // the floor.
                                    logger.Error("Punkt przecięcia:" + ex.Message);
                                    Print(ex.Message);
                                }
                            }
                        }
                        // AddBlocks gets the vertex list, the sprinkler layers and the mode, and
                        // its result is used as this floor's source vertex ID; the checks below
                        // treat a negative value as no source.
                        int floorSourceId = AddBlocks(vertexList, cadApp, sprinklersLayers, mode);
                        // Only the first floor with a source sets SourceID and SourceDWG. The path
                        // is taken from the active document, which is this floor's drawing at this
                        // point.
                        if (floorSourceId >= 0 && Globals.SourceID < 0)
                        {
                            Globals.SourceID = floorSourceId;
                            Globals.SourceDWG = cadApp.ActiveDocument.FullName;
                            Print("sourceID " + floorSourceId);
                        }
                        // The floor's Gh is built only after the end points, crossings and
                        // AddBlocks have all added their vertices, so every vertex the edge pass
                        // needs already exists.
                        Gh baseGh = new Gh(vertexList);
                        baseGh.LineList = lines;
                        // Each vertex lying on a line has its Handle overwritten with that line's
                        // handle. A vertex on several lines ends with the handle of the last such
                        // line in selection order.
                        for (int index = 0; index < count; ++index)
                        {
                            gcadLine = lineSelectionSet.Item(index) as GcadLine;
                            double[] lineStart = gcadLine.StartPoint;
                            double[] lineEnd = gcadLine.EndPoint;
                            foreach (Vertices vertex in vertexList)
                            {
                                double[] vertexPoint = { vertex.X, vertex.Y, vertex.Z };
                                if (IntersectWithPoint(lineStart, lineEnd, vertexPoint))
                                    vertex.Handle = gcadLine.Handle;
                            }
                        }
                        // For each line, the vertices lying on it are collected, each with its
                        // distance from the line start, and passed to AddPointsToGh to build the
                        // edges. Each copy gets the handle of its line.
                        for (int index = 0; index < count; ++index)
                        {
                            // The line ends use Z 0 here, while the previous pass used the CAD
                            // points with their own Z.
                            double[] lineStart = { arPt1Pt2Ro[index, 0, 0], arPt1Pt2Ro[index, 0, 1], 0.0 };
                            double[] lineEnd = { arPt1Pt2Ro[index, 1, 0], arPt1Pt2Ro[index, 1, 1], 0.0 };
                            List<Vertices> pointsOnLine = new List<Vertices>();
                            foreach (Vertices vertex in vertexList)
                            {
                                double[] vertexPoint = { vertex.X, vertex.Y, vertex.Z };
                                if (IntersectWithPoint(lineStart, lineEnd, vertexPoint))
                                {
                                    // A separate copy is made per line so the same vertex can
                                    // carry a different Handle and LocalDistance on each line it
                                    // lies on. ID, Type and W are copied from the original.
                                    Vertices lineVertex = new Vertices(vertex.ID, vertex.X, vertex.Y, vertex.Z, Globals.DwgName, ElemetType.Other);
                                    lineVertex.Type = vertex.Type;
                                    lineVertex.W = vertex.W;
                                    lineVertex.Handle = (lineSelectionSet.Item(index) as GcadLine).Handle;
                                    // Example: a line from (0,0) to (10,0) with vertices at x 0, 4
                                    // and 10 gives LocalDistance values 0, 4 and 10, which is what
                                    // AddPointsToGh receives.
                                    lineVertex.LocalDistance = GetDistance3D(lineStart, vertexPoint);
                                    pointsOnLine.Add(lineVertex);
                                }
                            }
                            AddPointsToGh(baseGh, pointsOnLine);
                        }
                        // The line set is cleared and deleted only now, because both passes above
                        // still read lines from it by index.
                        lineSelectionSet.Clear();
                        lineSelectionSet.Delete();
                        lineSelectionSet = null;
                        // GetRisers is called once per floor that has lines. Its list is appended
                        // in step with floorGraphs, so the two stay aligned by position.
                        risersList.Add(GetRisers());
                        // Every riser list gathered so far, including those of earlier floors, is
                        // checked against this floor's points. The DWG comparison keeps risers
                        // from other drawings from tagging these vertices.
                        foreach (List<Riser> riserList in risersList)
                        {
                            foreach (Riser riser in riserList)
                            {
                                foreach (Vertices vertex in baseGh.PointList)
                                {
                                    // X and Y must match within 1E-05; Z is not compared.
                                    if (vertex.DWG == riser.Dwg && Math.Abs(vertex.X - riser.X) < 1E-05 && Math.Abs(vertex.Y - riser.Y) < 1E-05)
                                    {
                                        vertex.EType = riser.EType;
                                        vertex.DN = riser.Dn;
                                        // The floor is looked up by the vertex's drawing name, and
                                        // its HeightFloor is passed to GetRisersH, whose result is
                                        // stored in vertex.H.
                                        int floorIdByDwg = pd.GetFloorIDByDwg(vertex.DWG);
                                        double floorHeight = pd.FloorItems.FloorList[floorIdByDwg].HeightFloor;
                                        double risersH = GetRisersH(pd, vertex.DWG, floorHeight);
                                        vertex.H = risersH;
                                    }
                                }
                            }
                        }
                        floorGraphs.Add(baseGh);
                        // Mode 10 runs CalculateV on this floor's Gh with this floor's source ID,
                        // then makes the first floor's drawing active again.
                        if (mode == 10)
                        {
                            CalculateV(cadApp, baseGh, blocks, floorSourceId, s, pd);
                            OpenFile(pd.FloorItems.FloorList[0].DwgFile);
                        }
                        if (mode == 20)
                        {
                            int pumpId = -1;
                            // Mode 20 asks the user to pick the pump block. GetPointID then
                            // matches the picked insert point to a vertex ID, with a negative
                            // result when nothing matches.
                            double[] blockInsertPoint = GetBlockInsertPoint("Wskaż pompę do której prowadzi przewód ssawny.");
                            // The picked point is tagged with the active document's Name, whereas
                            // suctionDwg uses FullName.
                            Vertices pointToCheck = new Vertices(-1, blockInsertPoint[0], blockInsertPoint[1], blockInsertPoint[2], cadApp.ActiveDocument.Name, ElemetType.Other);
                            pumpId = GetPointID(vertexList, pointToCheck);
                            GetSourceCount(blocks);
                            // The missing-source and missing-pump checks are independent, so both
                            // messages can be added, and either one sets LengthSuctionPipe to 0.
                            if (floorSourceId < 0)
                            {
                                errorList.Add("Nie znaleziono źródła");
                                Print("Nie znaleziono źródła");
                                Globals.LengthSuctionPipe = 0.0;
                            }
                            if (pumpId < 0)
                            {
                                errorList.Add("Nie znaleziono pompy lub połączenia z pompą");
                                Print("Nie znaleziono pompy lub połączenia z pompą");
                                Globals.LengthSuctionPipe = 0.0;
                                if (suctionDwg != "")
                                    OpenFile(suctionDwg);
                            }
                            else if (floorSourceId >= 0)
                            {
                                logger.Info("ShortestPathsLengthPointToPoint");
                                // The order is B(pumpId) first and then SPLengthPointToPoint from
                                // the pump vertex to the floor's source vertex.
                                baseGh.B(pumpId);
                                string pipeType = "";
                                // The returned length is divided by 1000 before storing; for
                                // example, 12500 becomes 12.5.
                                Globals.LengthSuctionPipe = baseGh.SPLengthPointToPoint(pumpId, floorSourceId, ref pipeType, true, Globals.DNSuctionPipe) / 1000.0;
                                // A positive length records this drawing in suctionDwg. On the
                                // next floor's iteration, after that floor's own drawing is
                                // opened, the method reopens this drawing and returns.
                                if (Globals.LengthSuctionPipe > 0.0)
                                {
                                    suctionDwg = cadApp.ActiveDocument.FullName;
                                    OpenFile(suctionDwg);
                                }
                                else if (suctionDwg != "")
                                    OpenFile(suctionDwg);
                            }
                        }
                        // For modes 1, 2 and 6, GetDN and GetZ are read for the 2D end points of
                        // every edge of this floor's Gh. Edges with a non-zero GetDN result store
                        // it on the edge and add a pipe entry to PipeList under the active
                        // drawing's name.
                        double startX = 0.0;
                        double startY = 0.0;
                        double endX = 0.0;
                        double endY = 0.0;
                        for (int pointIndex = 0; pointIndex < baseGh.PointList.Count; ++pointIndex)
                        {
                            try
                            {
                                // slistEl is indexed by point position, and each entry is a
                                // Vertices giving the far end of one edge from that point.
                                for (int edgeIndex = 0; edgeIndex < baseGh.slistEl[pointIndex].Count; ++edgeIndex)
                                {
                                    startX = baseGh.PointList[pointIndex].X;
                                    startY = baseGh.PointList[pointIndex].Y;
                                    endX = baseGh.slistEl[pointIndex][edgeIndex].X;
                                    endY = baseGh.slistEl[pointIndex][edgeIndex].Y;
                                    if (mode == 1 || mode == 2 || mode == 6)
                                    {
                                        double dn = GetDN(cadApp, blocks, startX, startY, endX, endY);
                                        double z = GetZ(cadApp, blocks, startX, startY, endX, endY);
                                        if (dn != 0.0)
                                        {
                                            baseGh.slistEl[pointIndex][edgeIndex].DN = dn;
                                            baseGh.PipeList.Add(new DataStructure.Line(startX, startY, endX, endY, dn, cadApp.ActiveDocument.Name, z));
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An error on one point is logged, and the loop continues with the
                                // next point.
                                logger.Error(ex.Message);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the floor pass is logged, stored in errorList and printed.
                    // The selection sets still open are deleted (null ones are skipped through
                    // ?.), and the return skips ConnectDWG and all mode steps.
                    logger.Error(ex.Message);
                    errorList.Add(ex.Message);
                    Print(ex.Message);
                    lineSelectionSet?.Delete();
                    blockSelectionSet?.Delete();
                    return;
                }
            }
            // ConnectDWG joins the per-floor objects using the riser lists gathered in the same
            // floor order. A null PointList in the result ends the call.
            Gh connectGh = ConnectDWG(floorGraphs, risersList);
            if (connectGh.PointList == null)
                return;
            // ghNoDuplicates shares the joined point list and copies each adjacency entry into its
            // own lists. This needs the constructor to have created one list per point; the
            // Vertices objects themselves are shared.
            Gh ghNoDuplicates = new Gh(connectGh.PointList);
            for (int pointIndex = 0; pointIndex < connectGh.slistEl.Count; ++pointIndex)
            {
                for (int edgeIndex = 0; edgeIndex < connectGh.slistEl[pointIndex].Count; ++edgeIndex)
                    ghNoDuplicates.slistEl[pointIndex].Add(connectGh.slistEl[pointIndex][edgeIndex]);
            }
            // When no floor produced lines, a message box is shown and the call ends before any
            // mode-specific step.
            if (floorGraphs.Count == 0)
            {
                MessageBox.Show("Brak danych rysunkowych, sprawdź konfigurację projektu (Struktura budynku - > Kondygnacje)", "RentaVio", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            else
            {
                if (mode == 5)
                {
                    // Mode 5 runs AdjustDiameter from the global source ID. It then removes blocks
                    // outside the installation on the section's sprinkler layer, whose name is
                    // built from the current section name.
                    AdjustDiameter(Globals.SourceID, connectGh, s, blocks);
                    RemoveBlockOutsideOfInstallation(connectGh, cadApp, "RentaVio_spr_" + Globals.CurrentSectionName + "_tryskacze");
                }
                if (mode == 6)
                {
                    // Mode 6 first finds each sprinkler chosen for calculation among the joined
                    // points. The sprinkler's ID is replaced with the found position, and every
                    // adjacency entry with that ID gets W set to 2.
                    foreach (Vertices sprinkler in Globals.SprinklersToCalculate)
                    {
                        int pointId = GetPointID(connectGh.PointList, sprinkler);
                        if (pointId < 0)
                        {
                            Print("Nie znaleźiono tryskacza w polu obliczeniowym");
                        }
                        else
                        {
                            sprinkler.ID = pointId;
                            for (int index = 0; index < connectGh.slistEl.Count; ++index)
                            {
                                foreach (Vertices adjacent in connectGh.slistEl[index])
                                {
                                    if (adjacent.ID == pointId)
                                        adjacent.W = 2;
                                }
                            }
                        }
                    }
                    // A second pass calls SPPointToPoint from the source to each sprinkler. The
                    // lookup is repeated, so a sprinkler missing in the first pass is reported
                    // again.
                    foreach (Vertices sprinkler in Globals.SprinklersToCalculate)
                    {
                        int pointId = GetPointID(connectGh.PointList, sprinkler);
                        if (pointId < 0)
                            Print("Nie znaleźiono tryskacza w polu obliczeniowym");
                        else
                            connectGh.SPPointToPoint(Globals.SourceID, pointId);
                    }
                    // The order is BforDiameter from the source, then DiGhConvert. connectGh.dG
                    // then supplies the points and adjacency of the Gh used for the calculation,
                    // and LineList and PipeList are taken over from connectGh.
                    connectGh.BforDiameter(Globals.SourceID);
                    connectGh.DiGhConvert();
                    connectGh.pointListToCheck.Reverse();
                    Gh gh = new Gh(connectGh.dG.PointList);
                    gh.slistEl = connectGh.dG.slistEl;
                    gh.LineList = connectGh.LineList;
                    gh.PipeList = connectGh.PipeList;
                    // ghNoDuplicates is prepared first because gh.BforDiameter receives it,
                    // together with pd.
                    ghNoDuplicates.RemoveDuplicatesFromList();
                    ghNoDuplicates.BforDiameter(Globals.SourceID);
                    gh.RemoveDuplicatesFromList();
                    gh.BforDiameter(Globals.SourceID, true, ghNoDuplicates, pd);
                    // The numbering block path is the configured path with the drawing scale
                    // appended, followed by .dwg; a scale of 50 adds 50.dwg.
                    string numberBlockPath = configData.GetDWGPath("RentaVio_number_s") + Globals.DwgScale.ToString() + ".dwg";
                    Gh Gh = gh;
                    SetActiveLayer("RentaVio_spr_calculate");
                    int maxDn = 0;
                    // MaxDN has the form "DN<number>". If parsing fails, maxDn stays 0 before
                    // being passed to SetPipeMaterial.
                    int.TryParse(pd.SectionItems.SectionList[Globals.CurrentSectionID].MaxDN.Replace("DN", ""), out maxDn);
                    // Points whose sprinkler matches a sprinkler chosen for calculation by X and Y
                    // are reset through SetDefaultQtAndPressure. The break stops the search after
                    // the first match.
                    foreach (Vertices point in Gh.PointList)
                    {
                        if (point.sSprinkler != null)
                        {
                            foreach (Vertices sprinkler in Globals.SprinklersToCalculate)
                            {
                                if (Globals.ComparePoints(point.X, point.Y, sprinkler.X, sprinkler.Y))
                                {
                                    point.sSprinkler.SetDefaultQtAndPressure();
                                    break;
                                }
                            }
                        }
                    }
                    // Each calculation row is completed from the points it references. StartID and
                    // EndID must be valid positions in Gh.PointList and the row's DWG must resolve
                    // to a floor, or the loop throws outside any try.
                    foreach (CalcData calculationDatum in Globals.CalculationData)
                    {
                        calculationDatum.StartNumber = Gh.PointList[calculationDatum.StartID].Number;
                        PipeType pipeType = connectGh.GetPipeType(Gh.PointList[calculationDatum.EndID].X, Gh.PointList[calculationDatum.EndID].Y, Gh.PointList[calculationDatum.StartID].X, Gh.PointList[calculationDatum.StartID].Y, calculationDatum.DWG);
                        // A Bend row with positive H, for which no pipe type is found, is treated
                        // as a collector pipe on both the local value and the row.
                        if (pipeType == PipeType.Other && calculationDatum.H > 0.0 && calculationDatum.ElemetType == ElemetType.Bend)
                        {
                            pipeType = PipeType.Collectors;
                            calculationDatum.PType = PipeType.Collectors;
                        }
                        // The short block name is appended to BlockName; if the result is still
                        // empty, EL is set to 0.
                        calculationDatum.BlockName += calculationDatum.GetBlockShortName(Gh.PointList[calculationDatum.StartID].BlockName);
                        if (calculationDatum.BlockName == "")
                            calculationDatum.EL = 0.0;
                        int floorIdByDwg = pd.GetFloorIDByDwg(calculationDatum.DWG);
                        // H is raised by the floor's OrdinateFloor; for example, 2.5 on a floor
                        // with OrdinateFloor 6.0 becomes 8.5.
                        calculationDatum.H += pd.FloorItems.FloorList[floorIdByDwg].OrdinateFloor;
                        try
                        {
                            if (pd.FloorItems.FloorList.Count >= floorIdByDwg)
                            {
                                // For a row that crosses to another drawing, EndH takes the
                                // ordinate of the next floor (floorIdByDwg + 1). When there are
                                // more than two rows, H continues from EndH of the row ending at
                                // this start node. Any exception falls back to adding the row's
                                // own floor ordinate.
                                if (calculationDatum.EndH > 0.0 && Gh.PointList[calculationDatum.StartID].DWG != Gh.PointList[calculationDatum.EndID].DWG)
                                {
                                    // Except for Riser_UP_DOWN rows, H is replaced with the
                                    // floor's DefaultPipelineOrdinate, which discards the ordinate
                                    // just added.
                                    if (calculationDatum.ElemetType != ElemetType.Riser_UP_DOWN)
                                        calculationDatum.H = pd.FloorItems.FloorList[floorIdByDwg].DefaultPipelineOrdinate;
                                    // Example: EndH 3.0, with the next floor at OrdinateFloor 4.0,
                                    // becomes 7.0.
                                    calculationDatum.EndH += pd.FloorItems.FloorList[floorIdByDwg + 1].OrdinateFloor;
                                    calculationDatum.BendOrRiserH = calculationDatum.L;
                                    if (Globals.CalculationData.Count > 2)
                                    {
                                        CalcData calcDataByEndId = null;
                                        // The earlier row is looked up only when the end node has
                                        // adjacency entries. Example: a previous EndH of 7.0 and
                                        // an L of 3.0 give H 7.0 and EndH 10.0.
                                        if (Gh.slistEl[calculationDatum.EndID].Count > 0)
                                            calcDataByEndId = Globals.GetCalcDataByEndID(calculationDatum.StartID);
                                        if (calcDataByEndId != null)
                                        {
                                            calculationDatum.H = calcDataByEndId.EndH;
                                            calculationDatum.EndH = calculationDatum.H + calculationDatum.L;
                                        }
                                    }
                                }
                                else
                                    calculationDatum.EndH += pd.FloorItems.FloorList[floorIdByDwg].OrdinateFloor;
                            }
                            else
                                calculationDatum.EndH += pd.FloorItems.FloorList[floorIdByDwg].OrdinateFloor;
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex.Message);
                            calculationDatum.EndH += pd.FloorItems.FloorList[floorIdByDwg].OrdinateFloor;
                        }
                        // GetCFactor reads PType, which the Bend case above may have changed.
                        // PMaterial is replaced by its short name only after GetInsidePipeDiameter
                        // has been given the full value.
                        SetPipeMaterial(pd, maxDn, calculationDatum, pipeType);
                        calculationDatum.CFactor = Globals.GetCFactor(pd, calculationDatum.PType, calculationDatum.DN);
                        // The inner diameter lookup is skipped when DN is 0 or less, which leaves
                        // DNin as it was. The lookup key is "DN " followed by the value, for
                        // example "DN 50".
                        if (calculationDatum.DN > 0.0)
                            calculationDatum.DNin = GetInsidePipeDiameter("DN " + calculationDatum.DN, calculationDatum.PMaterial, calculationDatum.PConnType);
                        calculationDatum.PMaterial = calculationDatum.GetPipeMaterialShortName(calculationDatum.PMaterial);
                        if (calculationDatum.Sprinkler != null)
                            calculationDatum.Sprinkler.SetDefaultQtAndPressure();
                    }
                    // BforPath returns a two-column array of node pairs from the source. Its row
                    // count is Length / 2, because Length counts every cell.
                    int[,] pathPairs = Gh.BforPath(Globals.SourceID);
                    foreach (Vertices point in Gh.PointList)
                    {
                        if (point.IsBend)
                            Print("BID = " + point.ID);
                    }
                    Gh.RemoveDuplicatesFromList();
                    // Sweeps repeat until one full backward pass makes no pressure adjustment at a
                    // branch node. Each adjustment sets repeatSweep and breaks out, so the next
                    // sweep starts again from the last pair.
                    bool repeatSweep = true;
                    while (repeatSweep)
                    {
                        repeatSweep = false;
                        // SetIsCalculatedAll is called at the start of every sweep, before any row
                        // is recomputed.
                        Globals.SetIsCalculatedAll();
                        // Pairs are walked from the last row back to row 0. A row's PpEnd is taken
                        // from the PpStart of the row leaving its end node, so that row gives a
                        // fresh value only if it was computed earlier in the same sweep.
                        for (int index = pathPairs.Length / 2 - 1; index >= 0; --index)
                        {
                            // Rows of pathPairs are pairs. Column 0 holds the start node and column
                            // 1 the end node, so GetCalcDataById takes them as (end, start). A
                            // pair with no matching row is skipped.
                            CalcData calcData = Globals.GetCalcDataById(pathPairs[index, 1], pathPairs[index, 0]);
                            if (calcData != null)
                            {
                                // Rows without a sprinkler take TotalQ from BforFlow at their end
                                // node; sprinkler rows use the sprinkler's Qt.
                                if (calcData.Sprinkler == null)
                                {
                                    calcData.TotalQ = Gh.BforFlow(calcData.EndID);
                                }
                                else
                                {
                                    calcData.TotalQ = calcData.Sprinkler.Qt;
                                }
                                // When a sprinkler row ends at this row's end node, the end
                                // pressure comes from that sprinkler node's calculated pressure.
                                CalcData calcDataByEndId = Globals.GetSprinklerByEndID(calcData.EndID);
                                if (calcDataByEndId != null)
                                {
                                    double nodePressure = calcDataByEndId.CalculatePInSprinklerNode(Globals.FactorC);
                                    // With no adjacency beyond the end node, start pressure is end
                                    // pressure plus PpLost, and the row is marked calculated.
                                    if (Gh.slistEl[calcData.EndID].Count == 0)
                                    {
                                        calcData.PpEnd = nodePressure;
                                        calcData.CalculatePpLost(Globals.FactorC);
                                        calcData.PpStart = calcData.PpEnd + calcData.PpLost;
                                        calcData.IsCalculated = true;
                                    }
                                    else
                                    {
                                        calcData.PpEnd = nodePressure;
                                        calcData.CalculatePpLost(Globals.FactorC);
                                        calcData.PpStart = calcData.PpEnd + calcData.PpLost;
                                        CalcData downstreamCalcData = Globals.GetCalcDataById(Gh.slistEl[calcData.EndID][0].ID, calcData.EndID);
                                        // If the row leaving the end node (first adjacency entry)
                                        // starts more than 0.001 away from this row's end, the
                                        // node takes that row's start pressure. The sprinkler's Qt
                                        // and this row's flow are recomputed, and the end pressure
                                        // is read back from the node.
                                        if (downstreamCalcData != null && Math.Abs(calcData.PpEnd - downstreamCalcData.PpStart) > 0.001)
                                        {
                                            calcDataByEndId.SetPInSprinklerNode(downstreamCalcData.PpStart, Globals.FactorC);
                                            calcDataByEndId.Sprinkler.SetQt();
                                            calcData.TotalQ = Gh.BforFlow(calcData.EndID);
                                            calcData.PpEnd = calcDataByEndId.PInSprinklerNode;
                                        }
                                        calcData.CalculatePpLost(Globals.FactorC);
                                        calcData.PpStart = calcData.PpEnd + calcData.PpLost;
                                        calcData.IsCalculated = true;
                                    }
                                }
                                else
                                {
                                    // Rows with no sprinkler at their end take PpEnd from the
                                    // PpStart of the row leaving the end node through its first
                                    // adjacency entry, and add Ps to PpLost. Example: PpEnd 1.20,
                                    // PpLost 0.05 and Ps 0.02 give PpStart 1.27.
                                    CalcData downstreamCalcData = null;
                                    if (Gh.slistEl[calcData.EndID].Count > 0)
                                        downstreamCalcData = Globals.GetCalcDataById(Gh.slistEl[calcData.EndID][0].ID, calcData.EndID);
                                    if (downstreamCalcData != null)
                                    {
                                        calcData.PpEnd = downstreamCalcData.PpStart;
                                        calcData.TotalQ = Gh.BforFlow(calcData.EndID);
                                        calcData.CalculatePpLost(Globals.FactorC);
                                        calcData.CalculatePs();
                                        calcData.PpStart = calcData.PpEnd + calcData.PpLost + calcData.Ps;
                                        calcData.IsCalculated = true;
                                    }
                                    // pressureStep is the amount added to one sprinkler's pressure
                                    // per adjustment. A gap above 0.0009 between branch start
                                    // pressures triggers an adjustment, and a smaller gap counts
                                    // as balanced.
                                    double pressureStep = 0.0005;
                                    // Balancing applies only at a node whose number VerifyNode
                                    // accepts and which has more than one adjacency entry.
                                    if (Globals.VerifyNode(calcData.StartNumber) && Gh.slistEl[calcData.StartID].Count > 1)
                                    {
                                        List<CalcData> calcDataByStartId = Globals.GetCalcDataByStartId(calcData.StartID);
                                        // With two rows leaving the node, the side with the lower
                                        // PpStart is raised. FindSprinklerToChangeValue runs on
                                        // that row's end, and the sprinkler given by
                                        // Globals.MaxSprinklerID then gets one step added and its
                                        // Qt recomputed. Example: 1.300 against 1.296 is a gap of
                                        // 0.004, so the second side is raised.
                                        if (calcDataByStartId.Count == 2)
                                        {
                                            double pressureGap = Math.Abs(calcDataByStartId[0].PpStart - calcDataByStartId[1].PpStart);
                                            if (pressureGap > 0.0009)
                                            {
                                                if (calcDataByStartId[0].PpStart > calcDataByStartId[1].PpStart)
                                                {
                                                    Gh.FindSprinklerToChangeValue(calcDataByStartId[1].EndID);
                                                    int secondSprinklerId = Globals.MaxSprinklerID;
                                                    Gh.PointList[secondSprinklerId].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[secondSprinklerId].sSprinkler.CalculatedPressureAtSprinkler + pressureStep;
                                                    Gh.PointList[secondSprinklerId].sSprinkler.SetQt();
                                                    // On this side, only gaps below 0.05 are printed.
                                                    if (pressureGap < 0.05)
                                                        Print("R " + secondSprinklerId + " d= " + pressureGap);
                                                    repeatSweep = true;
                                                    break;
                                                }
                                                // This is reached when the first row's PpStart is
                                                // lower; equal values cannot reach it because the
                                                // gap already exceeds 0.0009.
                                                Gh.FindSprinklerToChangeValue(calcDataByStartId[0].EndID);
                                                int firstSprinklerId = Globals.MaxSprinklerID;
                                                Gh.PointList[firstSprinklerId].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[firstSprinklerId].sSprinkler.CalculatedPressureAtSprinkler + pressureStep;
                                                Gh.PointList[firstSprinklerId].sSprinkler.SetQt();
                                                Print("R1 " + firstSprinklerId + " d= " + Math.Abs(calcDataByStartId[0].PpStart - calcDataByStartId[1].PpStart));
                                                repeatSweep = true;
                                                break;
                                            }
                                        }
                                        // With three rows, rows 0 and 1 are compared first. Rows 1
                                        // and 2 are compared only when the first pair is within
                                        // 0.0009.
                                        if (calcDataByStartId.Count == 3)
                                        {
                                            if (Math.Abs(calcDataByStartId[0].PpStart - calcDataByStartId[1].PpStart) > 0.0009)
                                            {
                                                if (calcDataByStartId[0].PpStart > calcDataByStartId[1].PpStart)
                                                {
                                                    Gh.FindSprinklerToChangeValue(calcDataByStartId[1].EndID);
                                                    int secondSprinklerId = Globals.MaxSprinklerID;
                                                    Gh.PointList[secondSprinklerId].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[secondSprinklerId].sSprinkler.CalculatedPressureAtSprinkler + pressureStep;
                                                    Gh.PointList[secondSprinklerId].sSprinkler.SetQt();
                                                    Print("R3 " + secondSprinklerId + " d= " + Math.Abs(calcDataByStartId[0].PpStart - calcDataByStartId[1].PpStart));
                                                    repeatSweep = true;
                                                    break;
                                                }
                                                Gh.FindSprinklerToChangeValue(calcDataByStartId[0].EndID);
                                                int firstSprinklerId = Globals.MaxSprinklerID;
                                                Gh.PointList[firstSprinklerId].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[firstSprinklerId].sSprinkler.CalculatedPressureAtSprinkler + pressureStep;
                                                Gh.PointList[firstSprinklerId].sSprinkler.SetQt();
                                                Print("R4 " + firstSprinklerId + " d= " + Math.Abs(calcDataByStartId[0].PpStart - calcDataByStartId[1].PpStart));
                                                repeatSweep = true;
                                                break;
                                            }
                                            if (Math.Abs(calcDataByStartId[1].PpStart - calcDataByStartId[2].PpStart) > 0.0009)
                                            {
                                                // This branch decides which side to raise by
                                                // comparing branches 1 and 2, the pair whose gap
                                                // triggered it.
                                                if (calcDataByStartId[1].PpStart > calcDataByStartId[2].PpStart)
                                                {
                                                    Gh.FindSprinklerToChangeValue(calcDataByStartId[2].EndID);
                                                    int secondSprinklerId = Globals.MaxSprinklerID;
                                                    Gh.PointList[secondSprinklerId].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[secondSprinklerId].sSprinkler.CalculatedPressureAtSprinkler + pressureStep;
                                                    Gh.PointList[secondSprinklerId].sSprinkler.SetQt();
                                                    Print("R5 " + secondSprinklerId + " d= " + Math.Abs(calcDataByStartId[1].PpStart - calcDataByStartId[2].PpStart));
                                                    repeatSweep = true;
                                                    break;
                                                }
                                                Gh.FindSprinklerToChangeValue(calcDataByStartId[1].EndID);
                                                int firstSprinklerId = Globals.MaxSprinklerID;
                                                Gh.PointList[firstSprinklerId].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[firstSprinklerId].sSprinkler.CalculatedPressureAtSprinkler + pressureStep;
                                                Gh.PointList[firstSprinklerId].sSprinkler.SetQt();
                                                Print("R6 " + firstSprinklerId + " d= " + Math.Abs(calcDataByStartId[1].PpStart - calcDataByStartId[2].PpStart));
                                                repeatSweep = true;
                                                break;
                                            }
                                        }
                                        if (calcDataByStartId.Count == 3)
                                            Print("Zbyt duża ilość połaczeń w jesnym węźle");
                                    }
                                }
                            }
                        }
                    }
                    // After the sweeps, each sprinkler row is rewritten from its sprinkler: PpEnd
                    // from its pressure, Ps as 0.098 times its elevation, PpStart as PpEnd plus
                    // PpLost plus Ps, and TotalQ from Qt. CalculateV then runs on every row.
                    // Example: an elevation of 2.0 gives Ps 0.196.
                    foreach (CalcData calculationDatum in Globals.CalculationData)
                    {
                        if (calculationDatum.Sprinkler != null)
                        {
                            calculationDatum.PpEnd = calculationDatum.Sprinkler.CalculatedPressureAtSprinkler;
                            calculationDatum.Ps = 0.098 * calculationDatum.Sprinkler.Elevation;
                            calculationDatum.PpStart = calculationDatum.PpEnd + calculationDatum.PpLost + calculationDatum.Ps;
                            calculationDatum.TotalQ = calculationDatum.Sprinkler.Qt;
                        }
                        calculationDatum.CalculateV();
                    }
                    // Node numbers are drawn only when DrawNodeNumber is set. When a point's
                    // drawing differs from the active one, that drawing is opened and the
                    // calculation layer is made active there.
                    if (Globals.DrawNodeNumber)
                    {
                        for (int index = 0; index < Gh.PointList.Count; ++index)
                        {
                            if (Gh.PointList[index].DWG != cadApp.ActiveDocument.Name)
                            {
                                OpenFile(Gh.PointList[index].DWG);
                                SetActiveLayer("RentaVio_spr_calculate");
                            }
                            // Only points with a Number above 0 get a numbering block; SUB_NO is
                            // filled only when SubNumber is also above 0.
                            if (Gh.PointList[index].Number > 0)
                            {
                                Hashtable attribs = new Hashtable();
                                attribs["NO"] = Gh.PointList[index].Number.ToString();
                                if (Gh.PointList[index].SubNumber > 0)
                                    attribs["SUB_NO"] = Gh.PointList[index].SubNumber.ToString();
                                // The block is scaled by 0.8 by default, 8.0 for metre drawings
                                // and 0.007 for millimetre drawings.
                                double scaleFactor = 0.8;
                                if (Globals.DwgUnits == Units.m)
                                    scaleFactor = 8.0;
                                if (Globals.DwgUnits == Units.mm)
                                    scaleFactor = 0.007;
                                GcadBlockReference blockReference = InsertBlock(cadApp, numberBlockPath, new double[3]
                                {
                  Gh.PointList[index].X,
                  Gh.PointList[index].Y,
                  Gh.PointList[index].Z
                                }, 0.0);
                                if (blockReference != null)
                                    blockReference.ScaleEntity(blockReference.InsertionPoint, scaleFactor);
                                SetupAttribs(blockReference, attribs);
                            }
                        }
                    }
                    // Totals come from the row after the last Source row found among rows 1 to
                    // Count-2, or from row 2 when none is found. Example: with 6 rows and a Source
                    // at row 3, TotalQ and TotalP are read from row 4.
                    if (Globals.CalculationData.Count > 2)
                    {
                        int sourceRowIndex = 1;
                        for (int i = 1; i < Globals.CalculationData.Count - 1; ++i)
                        {
                            if (Globals.CalculationData[i].ElemetType == ElemetType.Source)
                                sourceRowIndex = i;
                        }
                        Globals.TotalQ = Globals.CalculationData[sourceRowIndex + 1].TotalQ;
                        Globals.TotalP = Globals.CalculationData[sourceRowIndex + 1].PpStart;
                    }
                }
            }
            // PipeList on the joined object is filled here only if it is still empty, using the
            // same non-zero GetDN rule as the per-floor pass. Entries are added only for modes 1
            // and 2.
            if (mode == 0 || mode == 1 || mode == 2)
            {
                if (connectGh.PipeList.Count == 0)
                {
                    double startX = 0.0;
                    double startY = 0.0;
                    double endX = 0.0;
                    double endY = 0.0;
                    for (int pointIndex = 0; pointIndex < connectGh.PointList.Count; ++pointIndex)
                    {
                        try
                        {
                            for (int edgeIndex = 0; edgeIndex < connectGh.slistEl[pointIndex].Count; ++edgeIndex)
                            {
                                startX = connectGh.PointList[pointIndex].X;
                                startY = connectGh.PointList[pointIndex].Y;
                                endX = connectGh.slistEl[pointIndex][edgeIndex].X;
                                endY = connectGh.slistEl[pointIndex][edgeIndex].Y;
                                if (mode == 1 || mode == 2)
                                {
                                    double dn = GetDN(cadApp, blocks, startX, startY, endX, endY);
                                    double z = GetZ(cadApp, blocks, startX, startY, endX, endY);
                                    if (dn != 0.0)
                                    {
                                        connectGh.slistEl[pointIndex][edgeIndex].DN = dn;
                                        connectGh.PipeList.Add(new DataStructure.Line(startX, startY, endX, endY, dn, cadApp.ActiveDocument.Name, z));
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex.Message);
                        }
                    }
                }
                // Mode 0 uses SP_old and draws circles every time. Modes 1 and 2 use SP, and only
                // mode 2 draws circles.
                if (mode == 0)
                {
                    connectGh.SP_old(Globals.SourceID, sprinklerType);
                    DrawCircle(cadApp, connectGh);
                }
                if (mode == 1 || mode == 2)
                {
                    connectGh.SP(Globals.SourceID, sprinklerType);
                    if (mode == 2)
                        DrawCircle(cadApp, connectGh);
                }
                // Modes 0 and 2 add leaders coloured by substrings of sprinklerType: ESFR green,
                // CMSA cyan, rozp red. The checks are independent, so a type containing several
                // substrings gets several leader passes.
                if (mode == 0 || mode == 2)
                {
                    if (sprinklerType.Contains("ESFR"))
                        MakeLeader(cadApp, connectGh, GCAD_COLOR.gcGreen);
                    if (sprinklerType.Contains("CMSA"))
                        MakeLeader(cadApp, connectGh, GCAD_COLOR.gcCyan);
                    if (sprinklerType.Contains("rozp"))
                        MakeLeader(cadApp, connectGh, GCAD_COLOR.gcRed);
                }
            }
            // The end time is printed to pair with the start message written at the top of the
            // call.
            string endMsg = "GPD...END ";
            now = DateTime.Now;
            Print(endMsg + now.ToString());
        }
    }
}
