/*
 * Builds a pipe network graph from AutoCAD drawings one floor at a time, then runs a calculation
 * on the joined graph that depends on mode. For each floor it opens the floor's drawing and
 * selects LINE entities on the given pipeline layers and all block inserts. Line ends and line
 * crossings become vertices, AddBlocks attaches block data, and the points lying on each line are
 * linked into a per-floor Gh. ConnectDWG joins the floor graphs using the risers gathered per
 * floor. The mode then picks the work: suction pipe length (20), flow (10), diameter adjustment
 * (5), hydraulic calculation with node numbering (6), or path drawing (0, 1, 2), with results left
 * in Globals, errorList and the drawings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Bridge;
using AutoCAD;
using DataStructure;
using Microsoft.CSharp.RuntimeBinder;
using NLog;
using Translator;
using Convert = System.Convert;
using Exception = System.Exception;
namespace TallaRio
{
  public partial class commCAD : IBridgeCAD
  {
    /// <summary>
    /// pipelineLayers builds the line selection filter, sprinklersLayers and mode go to AddBlocks,
    /// s and pd feed the later calculations, and sprinklerType is read only in modes 0, 1 and 2,
    /// for the path search and the leader colours.
    /// </summary>
    public void GPDNew(List<string> pipelineLayers, List<string> sprinklersLayers, ProjectData pd, Sections s = null, int mode = 0, string sprinklerType = "")
    {
      Globals.TotalV = 0.0;
      // SourceID starts at -1 so that the first floor on which AddBlocks finds a source can claim
      // it; later floors do not overwrite it.
      Globals.SourceID = -1;
      int sourceId = -1;
      // Stays empty until mode 20 finds a positive suction length; once set, the next floor's
      // iteration reopens it and returns.
      string suctionDwgPath = "";
      string msg = "GPD...";
      DateTime now = DateTime.Now;
      Print(msg + now.ToString());
      errorList.Clear();
      List<Gh> floorGraphs = new List<Gh>();
      List<List<Riser>> risersList = new List<List<Riser>>();
      List<Block> blocks = new List<Block>();
      // The null check on this object is made inside the floor loop's try block, so a missing CAD
      // instance is reported through errorList like any other floor error.
      AcadApplication cADApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
      foreach (Floor floorItem in Globals.FloorItems.FloorList)
      {
        // Set per floor before the block and line analysis below, so it holds the current floor's
        // default pipeline ordinate.
        Globals.H = floorItem.DefaultPipelineOrdinate;
        AcadSelectionSet lineSelectionSet = null;
        AcadSelectionSet blockSelectionSet = null;
        // An empty DwgFile leaves the currently active drawing in use for this floor.
        if (floorItem.DwgFile != "")
          OpenFile(floorItem.DwgFile);
        // In mode 20, once a suction path was found on an earlier floor, the loop stops at the
        // next floor: it waits, reopens that drawing and leaves the method without joining graphs.
        if (suctionDwgPath != "" && mode == 20)
        {
          Thread.Sleep(3000);
          OpenFile(suctionDwgPath);
          return;
        }
        try
        {
          SetActiveLayer(configData.GetDescriptionLayer(Globals.CurrentSectionName));
          List<Vertices> vertList = new List<Vertices>();
          List<Vertices> loopPoints = new List<Vertices>();
          List<Line> lines = new List<Line>();
          // DXF group code 0 filters on entity type, so this set holds every block reference
          // (INSERT) in the drawing.
          short[] blockFilterType = new short[1]
          {
            0
          };
          object[] blockFilterData = new object[1]
          {
            "INSERT"
          };
          // Each layer takes four filter entries (<AND, entity type LINE, layer name, AND>), plus
          // the opening <OR and closing OR>. Two layers give 10 entries: index 0 "<OR", 1–4 and
          // 5–8 for the layers, 9 "OR>". With no layers only the two OR markers remain.
          int filterLength = pipelineLayers.Count * 4 + 2;
          short[] lineFilterType = new short[filterLength];
          object[] lineFilterData = new object[filterLength];
          lineFilterType[0] = -4;
          lineFilterData[0] = "<OR";
          lineFilterType[filterLength - 1] = -4;
          lineFilterData[filterLength - 1] = "OR>";
          int layerIndex = 0;
          for (int i = 1; i < filterLength - 1; i += 4)
          {
            lineFilterType[i] = -4;
            lineFilterData[i] = "<AND";
            lineFilterType[i + 1] = 0;
            lineFilterData[i + 1] = "LINE";
            lineFilterType[i + 2] = 8;
            lineFilterData[i + 2] = pipelineLayers[layerIndex];
            lineFilterType[i + 3] = -4;
            lineFilterData[i + 3] = "AND>";
            layerIndex++;
          }
          if (cADApp == null || cADApp.ActiveDocument == null)
            throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
          // Brings the CAD window to the front before the selection sets are created and filled.
          global::Microsoft.VisualBasic.Interaction.AppActivate(cADApp.Caption);
          // The sets are added under fixed names on every floor, so every exit from this try block
          // deletes them: the empty-floor branch, the normal end of the floor and the catch
          // handler.
          lineSelectionSet = cADApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetLine");
          blockSelectionSet = cADApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetBlockLoop");
          lineSelectionSet.Clear();
          blockSelectionSet.Clear();
          // acSelectionSetAll searches the whole drawing without user picking, limited only by the
          // filter arrays.
          lineSelectionSet.Select(AcSelect.acSelectionSetAll, null, null, lineFilterType, lineFilterData);
          blockSelectionSet.Select(AcSelect.acSelectionSetAll, null, null, blockFilterType, blockFilterData);
          // Blocks are read before the lines because loopPoints filters intersection points below and
          // blocks is used later for DN, Z and source lookups.
          AnalizeBlock(loopPoints, blockSelectionSet, blocks, Globals.DwgName);
          // AnalizeBlock has already deleted the set.
          blockSelectionSet = null;
          // A floor with no pipe lines adds nothing to floorGraphs or risersList. The first floor's drawing is
          // reopened before moving on.
          if (lineSelectionSet.Count == 0)
          {
            lineSelectionSet.Clear();
            lineSelectionSet.Delete();
            lineSelectionSet = null;
            OpenFile(pd.FloorItems.FloorList[0].DwgFile);
            continue;
          }
          int count = lineSelectionSet.Count;
          // Caches the X and Y of each line's ends under the same index j as
          // lineSelectionSet.Item(j), so later loops can pair cached ends with the COM line
          // object. Z is not stored.
          double[,,] lineEndPoints = new double[count, 2, 3];
          Print("Liczba przewodów: " + count);
          AcadLine acadLine = null;
          for (int j = 0; j < count; j++)
          {
            acadLine = (lineSelectionSet.Item(j) as AcadLine);
            // The ID is taken as vertList.Count before the point is appended, so an ID equals the
            // list index only while duplicates are rejected by CheckPointExist.
            Vertices startVertex = new Vertices(vertList.Count, acadLine.StartPoint[0], acadLine.StartPoint[1], acadLine.StartPoint[2], Globals.DwgName);
            // The handle set here is overwritten later by the loop that matches vertices to every
            // line passing through them.
            startVertex.Handle = acadLine.Handle;
            // Lines on a layer containing "_kolektory" count as collectors. Only the start
            // vertex is given a type here.
            startVertex.PType = ((!acadLine.Layer.Contains("_kolektory")) ? PipeType.Distribution : PipeType.Collectors);
            // lines keeps one entry per selected line, even when its ends merge with existing
            // vertices.
            lines.Add(new Line(acadLine.StartPoint[0], acadLine.StartPoint[1], acadLine.EndPoint[0], acadLine.EndPoint[1], acadLine.Layer, acadLine.Handle, Globals.DwgName));
            // CheckPointExist merges shared ends, so two lines meeting at a corner contribute one
            // vertex there.
            if (!CheckPointExist(vertList, startVertex))
              vertList.Add(startVertex);
            Vertices endVertex = new Vertices(vertList.Count, acadLine.EndPoint[0], acadLine.EndPoint[1], acadLine.EndPoint[2], Globals.DwgName)
            {
              Handle = acadLine.Handle
            };
            if (!CheckPointExist(vertList, endVertex))
              vertList.Add(endVertex);
            lineEndPoints[j, 0, 0] = acadLine.StartPoint[0];
            lineEndPoints[j, 0, 1] = acadLine.StartPoint[1];
            lineEndPoints[j, 1, 0] = acadLine.EndPoint[0];
            lineEndPoints[j, 1, 1] = acadLine.EndPoint[1];
          }
          // Visits each unordered pair of lines once: l starts at k and k == l is skipped. 100
          // lines give 4950 pairs.
          for (int k = 0; k < count; k++)
          {
            for (int l = k; l < count; l++)
            {
              try
              {
                if (k != l)
                {
                  double[] firstStart = new double[2]
                  {
                    lineEndPoints[k, 0, 0],
                    lineEndPoints[k, 0, 1]
                  };
                  double[] firstEnd = new double[2]
                  {
                    lineEndPoints[k, 1, 0],
                    lineEndPoints[k, 1, 1]
                  };
                  double[] secondStart = new double[2]
                  {
                    lineEndPoints[l, 0, 0],
                    lineEndPoints[l, 0, 1]
                  };
                  double[] secondEnd = new double[2]
                  {
                    lineEndPoints[l, 1, 0],
                    lineEndPoints[l, 1, 1]
                  };
                  // Intersect is a cheap 2D test on the cached ends. Only pairs that pass it call
                  // IntersectWithLine on the CAD objects for the exact point.
                  if (Intersect(firstStart, firstEnd, secondStart, secondEnd))
                  {
                    double[] intersection = IntersectWithLine(cADApp, lineSelectionSet.Item(k) as AcadLine, lineSelectionSet.Item(l) as AcadLine);
                    if (intersection != null && intersection.Length > 1)
                    {
                      // Same ID rule as the line ends: the ID is vertList.Count before the point
                      // is appended.
                      Vertices crossingVertex = new Vertices(vertList.Count, intersection[0], intersection[1], intersection[2], Globals.DwgName);
                      // Crossings that CheckPointInLoopList finds in loopPoints are not added as
                      // network points.
                      bool onBlockLoop = CheckPointInLoopList(ref loopPoints, crossingVertex.X, crossingVertex.Y);
                      if (!CheckPointExist(vertList, crossingVertex) && !onBlockLoop)
                        vertList.Add(crossingVertex);
                    }
                  }
                }
              }
              catch (Exception ex)
              {
                logger.Error("Punkt przecięcia:" + ex.Message);
                Print(ex.Message);
              }
            }
          }
          // AddBlocks works on vertList and returns a source vertex ID, or a negative value when
          // this floor has none.
          sourceId = AddBlocks(vertList, cADApp, sprinklersLayers, mode);
          if (sourceId >= 0 && Globals.SourceID < 0)
          {
            Globals.SourceID = sourceId;
            // The drawing path is kept with the ID, because vertex IDs are only meaningful within
            // this floor's vertList.
            Globals.SourceDWG = cADApp.ActiveDocument.FullName;
            Print("sourceID " + sourceId);
          }
          // The graph is built on the complete vertex list: ends, crossings and whatever AddBlocks
          // added.
          Gh floorGh = new Gh(vertList);
          floorGh.LineList = lines;
          // Each vertex ends up with the handle of the last line, in selection order, whose
          // segment contains it.
          for (int m = 0; m < count; m++)
          {
            acadLine = (lineSelectionSet.Item(m) as AcadLine);
            double[] cadPointStart = acadLine.StartPoint;
            double[] cadPointEnd = acadLine.EndPoint;
            foreach (Vertices vertex in vertList)
            {
              double[] vertexPoint = new double[3]
              {
                vertex.X,
                vertex.Y,
                vertex.Z
              };
              if (IntersectWithPoint(cadPointStart, cadPointEnd, vertexPoint))
                vertex.Handle = acadLine.Handle;
            }
          }
          // For each line, every vertex lying on it is copied with its ID, Type and W, this line's
          // handle, and LocalDistance from the line start. AddPointsToGh then links them into
          // floorGh. For a line from (0,0) with vertices at (0,0), (300,0) and (1000,0), the
          // distances are 0, 300 and 1000.
          for (int n = 0; n < count; n++)
          {
            double[] lineStart = new double[3]
            {
              lineEndPoints[n, 0, 0],
              lineEndPoints[n, 0, 1],
              0.0
            };
            double[] lineEnd = new double[3]
            {
              lineEndPoints[n, 1, 0],
              lineEndPoints[n, 1, 1],
              0.0
            };
            List<Vertices> linePoints = new List<Vertices>();
            foreach (Vertices vertex in vertList)
            {
              double[] vertexPoint = new double[3]
              {
                vertex.X,
                vertex.Y,
                vertex.Z
              };
              if (IntersectWithPoint(lineStart, lineEnd, vertexPoint))
              {
                Vertices lineVertex = new Vertices(vertex.ID, vertex.X, vertex.Y, vertex.Z, Globals.DwgName);
                lineVertex.Type = vertex.Type;
                lineVertex.W = vertex.W;
                lineVertex.Handle = (lineSelectionSet.Item(n) as AcadLine).Handle;
                lineVertex.LocalDistance = GetDistance3D(lineStart, vertexPoint);
                linePoints.Add(lineVertex);
              }
            }
            AddPointsToGh(floorGh, linePoints);
          }
          // The line set is deleted here, before risers are read and before any mode-specific
          // work, because later steps switch drawings.
          lineSelectionSet.Clear();
          lineSelectionSet.Delete();
          lineSelectionSet = null;
          // GetRisers is called once per floor and its result is kept in risersList. ConnectDWG
          // takes risersList as well.
          risersList.Add(GetRisers());
          // risersList holds the risers of every floor read so far, but a riser only matches a vertex
          // in the same drawing within 1E-05 in X and Y.
          foreach (List<Riser> riserList in risersList)
          {
            foreach (Riser riser in riserList)
            {
              foreach (Vertices v in floorGh.PointList)
              {
                if (v.DWG == riser.Dwg && Math.Abs(v.X - riser.X) < 1E-05 && Math.Abs(v.Y - riser.Y) < 1E-05)
                {
                  v.EType = riser.EType;
                  v.DN = riser.Dn;
                  // The vertex height starts from its floor's HeightFloor, and GetRisersH may
                  // replace it for that drawing.
                  int floorIDByDwg = pd.GetFloorIDByDwg(v.DWG);
                  double h = pd.FloorItems.FloorList[floorIDByDwg].HeightFloor;
                  h = GetRisersH(pd, v.DWG, h);
                  v.H = h;
                }
              }
            }
          }
          floorGraphs.Add(floorGh);
          // Mode 10 calculates on this floor's graph alone, then returns to the first floor's
          // drawing before the next floor.
          if (mode == 10)
          {
            CalculateV(cADApp, floorGh, blocks, sourceId, s, pd);
            OpenFile(pd.FloorItems.FloorList[0].DwgFile);
          }
          if (mode == 20)
          {
            int pumpId = -1;
            // The user picks the pump. GetPointID maps the picked point to a vertex ID of this
            // floor, or a negative value when no vertex matches.
            double[] blockInsertPoint = GetBlockInsertPoint("Wskaż pompę do której prowadzi przewód ssawny.");
            Vertices pointToCheck = new Vertices(-1, blockInsertPoint[0], blockInsertPoint[1], blockInsertPoint[2], cADApp.ActiveDocument.Name);
            pumpId = GetPointID(vertList, pointToCheck);
            GetSourceCount(blocks);
            if (sourceId < 0)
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
              if (suctionDwgPath != "")
                OpenFile(suctionDwgPath);
            }
            else if (sourceId >= 0)
            {
              logger.Info("ShortestPathsLengthPointToPoint");
              floorGh.B(pumpId);
              string shortPath = "";
              // B(pumpId) runs on the floor graph first, then the path length from pump to source
              // is scaled by 1/1000 into the suction length.
              Globals.LengthSuctionPipe = floorGh.SPLengthPointToPoint(pumpId, sourceId, ref shortPath, true, Globals.DNSuctionPipe) / 1000.0;
              if (Globals.LengthSuctionPipe > 0.0)
              {
                // A positive length records this drawing, which makes the next floor iteration
                // stop early as described above.
                suctionDwgPath = cADApp.ActiveDocument.FullName;
                OpenFile(suctionDwgPath);
              }
              else if (suctionDwgPath != "")
                OpenFile(suctionDwgPath);
            }
          }
          // In modes 1, 2 and 6, each adjacency entry gets a DN looked up from the blocks along
          // its segment. Only entries with a non-zero DN become pipes in PipeList, with the Z from
          // GetZ.
          double startX = 0.0;
          double startY = 0.0;
          double endX = 0.0;
          double endY = 0.0;
          for (int pointIndex = 0; pointIndex < floorGh.PointList.Count; pointIndex++)
          {
            try
            {
              for (int edgeIndex = 0; edgeIndex < floorGh.slistEl[pointIndex].Count; edgeIndex++)
              {
                startX = floorGh.PointList[pointIndex].X;
                startY = floorGh.PointList[pointIndex].Y;
                endX = floorGh.slistEl[pointIndex][edgeIndex].X;
                endY = floorGh.slistEl[pointIndex][edgeIndex].Y;
                if (mode == 1 || mode == 2 || mode == 6)
                {
                  double dN = GetDN(cADApp, blocks, startX, startY, endX, endY);
                  double z = GetZ(cADApp, blocks, startX, startY, endX, endY);
                  if (dN != 0.0)
                  {
                    floorGh.slistEl[pointIndex][edgeIndex].DN = dN;
                    floorGh.PipeList.Add(new Line(startX, startY, endX, endY, dN, cADApp.ActiveDocument.Name, z));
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
        catch (Exception ex)
        {
          logger.Error(ex.Message);
          errorList.Add(ex.Message);
          Print(ex.Message);
          if (lineSelectionSet != null)
            lineSelectionSet.Delete();
          if (blockSelectionSet != null)
            blockSelectionSet.Delete();
          return;
        }
      }
      // A null PointList from ConnectDWG ends the method without the final message.
      Gh connectGh = ConnectDWG(floorGraphs, risersList);
      if (connectGh.PointList == null)
        return;
      // ghNoDuplicates gets the same edge objects as connectGh, not copies, so edge changes made later through connectGh
      // (such as W = 2) also show in ghNoDuplicates.
      Gh ghNoDuplicates = new Gh(connectGh.PointList);
      // Edge lists are copied index by index, so point i in ghNoDuplicates has the same neighbours
      // as point i in connectGh.
      for (int pointIndex = 0; pointIndex < connectGh.slistEl.Count; pointIndex++)
      {
        for (int edgeIndex = 0; edgeIndex < connectGh.slistEl[pointIndex].Count; edgeIndex++)
          ghNoDuplicates.slistEl[pointIndex].Add(connectGh.slistEl[pointIndex][edgeIndex]);
      }
      // No floor produced a graph (all were empty or skipped), so the user is sent to the floor
      // configuration.
      if (floorGraphs.Count == 0)
        MessageBox.Show("Brak danych rysunkowych, sprawdź konfigurację projektu (Struktura budynku - > Kondygnacje)", "RentaVio", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
      else
      {
        if (mode == 5)
        {
          AdjustDiameter(Globals.SourceID, connectGh, s, blocks);
          RemoveBlockOutsideOfInstallation(connectGh, cADApp, "RentaVio_spr_" + Globals.CurrentSectionName + "_tryskacze");
        }
        // Mode 6 resolves every calculation sprinkler to a vertex ID, and every adjacency entry
        // pointing at it gets W = 2. All marks are set in a first pass, before any path search
        // from the source runs in the second pass.
        if (mode == 6)
        {
          foreach (Vertices sprinklerPoint in Globals.SprinklersToCalculate)
          {
            int pointID = GetPointID(connectGh.PointList, sprinklerPoint);
            if (pointID < 0)
            {
              Print("Nie znaleźiono tryskacza w polu obliczeniowym");
              continue;
            }
            // The resolved ID is stored back in the global sprinkler entry.
            sprinklerPoint.ID = pointID;
            for (int pointIndex = 0; pointIndex < connectGh.slistEl.Count; pointIndex++)
            {
              foreach (Vertices adjacentPoint in connectGh.slistEl[pointIndex])
              {
                if (adjacentPoint.ID == pointID)
                  adjacentPoint.W = 2;
              }
            }
          }
          foreach (Vertices sprinklerPoint in Globals.SprinklersToCalculate)
          {
            int pointID = GetPointID(connectGh.PointList, sprinklerPoint);
            if (pointID < 0)
              Print("Nie znaleźiono tryskacza w polu obliczeniowym");
            else
              connectGh.SPPointToPoint(Globals.SourceID, pointID, false, true);
          }
          // BforDiameter and DiGhConvert run before connectGh.dG is read below.
          connectGh.BforDiameter(Globals.SourceID);
          connectGh.DiGhConvert();
          // directedGh is built from the directed graph produced from connectGh, and keeps connectGh's line and pipe
          // lists.
          connectGh.pointListToCheck.Reverse();
          Gh directedGh = new Gh(connectGh.dG.PointList);
          directedGh.slistEl = connectGh.dG.slistEl;
          directedGh.LineList = connectGh.LineList;
          directedGh.PipeList = connectGh.PipeList;
          // ghNoDuplicates is deduplicated and traversed first, because the numbered traversal of
          // directedGh takes it as an argument.
          ghNoDuplicates.RemoveDuplicatesFromList();
          ghNoDuplicates.BforDiameter(Globals.SourceID);
          directedGh.RemoveDuplicatesFromList();
          directedGh.BforDiameter(Globals.SourceID, withNumbering: true, ghNoDuplicates, pd);
          // The number block file name is the configured path plus the drawing scale. A scale of
          // 50 appends "50.dwg".
          string dWGPath = configData.GetDWGPath("RentaVio_number_s");
          string scaleText = Convert.ToString(Globals.DwgScale);
          string numberBlockPath = dWGPath + scaleText + ".dwg";
          SetActiveLayer("RentaVio_spr_calculate");
          int maxDN = 0;
          // "DN50" gives 50. If the text does not parse, maxDN stays 0.
          int.TryParse(pd.SectionItems.SectionList[Globals.CurrentSectionID].MaxDN.Replace("DN", ""), out maxDN);
          // Sprinklers on the directed graph that match a calculation sprinkler by position get
          // their default flow and pressure restored before the segment data is built.
          foreach (Vertices point in directedGh.PointList)
          {
            if (point.sSprinkler == null)
              continue;
            foreach (Vertices sprinklerPoint in Globals.SprinklersToCalculate)
            {
              if (Globals.ComparePoints(point.X, point.Y, sprinklerPoint.X, sprinklerPoint.Y))
              {
                point.sSprinkler.SetDefaultQtAndPressure();
                break;
              }
            }
          }
          // Each calculation segment gets its start node number, a pipe type looked up by its end
          // and start coordinates in its drawing, a block name, and heights shifted by its floor's
          // ordinate.
          foreach (CalcData calculationDatum in Globals.CalculationData)
          {
            calculationDatum.StartNumber = directedGh.PointList[calculationDatum.StartID].Number;
            PipeType pipeType = connectGh.GetPipeType(directedGh.PointList[calculationDatum.EndID].X, directedGh.PointList[calculationDatum.EndID].Y, directedGh.PointList[calculationDatum.StartID].X, directedGh.PointList[calculationDatum.StartID].Y, calculationDatum.DWG);
            // A segment with no pipe type, a positive height and type Riser_DOWN is treated as a
            // collector.
            if (pipeType == PipeType.Other && calculationDatum.H > 0.0 && calculationDatum.ElemetType == ElemetType.Riser_DOWN)
              pipeType = (calculationDatum.PType = PipeType.Collectors);
            calculationDatum.BlockName += calculationDatum.GetBlockShortName(directedGh.PointList[calculationDatum.StartID].BlockName);
            if (calculationDatum.BlockName == "")
              calculationDatum.EL = 0.0;
            int floorIDByDwg = pd.GetFloorIDByDwg(calculationDatum.DWG);
            calculationDatum.H += pd.FloorItems.FloorList[floorIDByDwg].OrdinateFloor;
            try
            {
              if (pd.FloorItems.FloorList.Count >= floorIDByDwg)
              {
                // A segment with EndH > 0 whose ends lie in different drawings crosses floors. H
                // goes to the floor's default pipeline ordinate unless the type is Riser_UP_DOWN,
                // EndH gets the next floor's ordinate, and L becomes BendOrRiserH.
                if (calculationDatum.EndH > 0.0 && directedGh.PointList[calculationDatum.StartID].DWG != directedGh.PointList[calculationDatum.EndID].DWG)
                {
                  if (calculationDatum.ElemetType != ElemetType.Riser_UP_DOWN)
                    calculationDatum.H = pd.FloorItems.FloorList[floorIDByDwg].DefaultPipelineOrdinate;
                  // When there is no next floor, indexing fails and the catch below adds this
                  // floor's ordinate to EndH instead.
                  calculationDatum.EndH += pd.FloorItems.FloorList[floorIDByDwg + 1].OrdinateFloor;
                  calculationDatum.BendOrRiserH = calculationDatum.L;
                  if (Globals.CalculationData.Count > 2)
                  {
                    CalcData previousSegment = null;
                    if (directedGh.slistEl[calculationDatum.EndID].Count > 0)
                      previousSegment = Globals.GetCalcDataByEndID(calculationDatum.StartID);
                    if (previousSegment != null)
                    {
                      // A crossing segment continues from the segment that ends at its start. For
                      // a previous EndH of 3.2 and L of 4.0, this gives H 3.2 and EndH 7.2.
                      calculationDatum.H = previousSegment.EndH;
                      calculationDatum.EndH = calculationDatum.H + calculationDatum.L;
                    }
                  }
                }
                else
                  calculationDatum.EndH += pd.FloorItems.FloorList[floorIDByDwg].OrdinateFloor;
              }
              else
                calculationDatum.EndH += pd.FloorItems.FloorList[floorIDByDwg].OrdinateFloor;
            }
            catch (Exception ex)
            {
              logger.Error(ex.Message);
              calculationDatum.EndH += pd.FloorItems.FloorList[floorIDByDwg].OrdinateFloor;
            }
            // The material is set first. CFactor comes from the pipe type and DN, and the inside
            // diameter is looked up only for DN > 0 (DN 50 looks up "DN 50"). The material is
            // shortened only after that lookup, which uses the full name.
            SetPipeMaterial(pd, maxDN, calculationDatum, pipeType);
            calculationDatum.CFactor = Globals.GetCFactor(pd, calculationDatum.PType, calculationDatum.DN);
            if (calculationDatum.DN > 0.0)
              calculationDatum.DNin = GetInsidePipeDiameter("DN " + calculationDatum.DN, calculationDatum.PMaterial, calculationDatum.PConnType);
            calculationDatum.PMaterial = calculationDatum.GetPipeMaterialShortName(calculationDatum.PMaterial);
            if (calculationDatum.Sprinkler != null)
              calculationDatum.Sprinkler.SetDefaultQtAndPressure();
          }
          // The path table from BforPath is what BalanceNode balances over, after duplicates are
          // removed again.
          int[,] paths = directedGh.BforPath(Globals.SourceID);
          foreach (Vertices point in directedGh.PointList)
          {
            if (point.IsBend)
              Print("BID = " + point.ID);
          }
          directedGh.RemoveDuplicatesFromList();
          bool doNotIterate = true;
          doNotIterate = Globals.BalanceNode(directedGh, paths, doNotIterate);
          // For segments ending in a sprinkler, Ps is 0.098 times the elevation and PpStart =
          // PpEnd + PpLost + Ps. Pressure 1.0, elevation 2 and PpLost 0.3 give Ps 0.196 and
          // PpStart 1.496. CalculateV runs for every segment.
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
          if (Globals.DrawNodeNumber)
          {
            // Nodes are numbered in their own drawing: the drawing is switched whenever a point's
            // DWG differs from the active document, and the calculate layer is set again after
            // each switch.
            for (int pointIndex = 0; pointIndex < directedGh.PointList.Count; pointIndex++)
            {
              if (directedGh.PointList[pointIndex].DWG != cADApp.ActiveDocument.Name)
              {
                OpenFile(directedGh.PointList[pointIndex].DWG);
                SetActiveLayer("RentaVio_spr_calculate");
              }
              // Only nodes with Number > 0 get a block, and SUB_NO is written only when SubNumber
              // > 0.
              if (directedGh.PointList[pointIndex].Number > 0)
              {
                Hashtable attributes = new Hashtable();
                attributes["NO"] = directedGh.PointList[pointIndex].Number.ToString();
                if (directedGh.PointList[pointIndex].SubNumber > 0)
                  attributes["SUB_NO"] = directedGh.PointList[pointIndex].SubNumber.ToString();
                // The block scale depends on drawing units: 8.0 for mm, 0.007 for m, and 0.8 for
                // any other unit.
                double scaleFactor = 0.8;
                if (Globals.DwgUnits == Units.mm)
                  scaleFactor = 8.0;
                if (Globals.DwgUnits == Units.m)
                  scaleFactor = 0.007;
                AcadBlockReference acadBlockReference = InsertBlock(cADApp, numberBlockPath, new double[3]
                {
                  directedGh.PointList[pointIndex].X,
                  directedGh.PointList[pointIndex].Y,
                  directedGh.PointList[pointIndex].Z
                }, 0.0);
                if (acadBlockReference != null)
                  acadBlockReference.ScaleEntity(acadBlockReference.InsertionPoint, scaleFactor);
                SetupAttribs(acadBlockReference, attributes);
              }
            }
          }
          // The totals come from the segment after the last Pump among indices 1 to Count-2.
          // If there is none, index 2 is used. Count > 2 keeps lastPumpIndex + 1 within range.
          if (Globals.CalculationData.Count > 2)
          {
            int lastPumpIndex = 1;
            for (int i = 1; i < Globals.CalculationData.Count - 1; i++)
            {
              if (Globals.CalculationData[i].ElemetType == ElemetType.Pump)
                lastPumpIndex = i;
            }
            // Totals come from the segment right after the last Pump. With pumps at indices 1 and
            // 4 of 7 segments, index 5 is used.
            Globals.TotalQ = Globals.CalculationData[lastPumpIndex + 1].TotalQ;
            Globals.TotalP = Globals.CalculationData[lastPumpIndex + 1].PpStart;
          }
        }
        // Modes 0, 1 and 2 fill connectGh.PipeList only when it is empty. The DN lookup runs only
        // in modes 1 and 2, so in mode 0 the loop assigns nothing.
        if (mode == 0 || mode == 1 || mode == 2)
        {
          if (connectGh.PipeList.Count == 0)
          {
            double startX = 0.0;
            double startY = 0.0;
            double endX = 0.0;
            double endY = 0.0;
            for (int pointIndex = 0; pointIndex < connectGh.PointList.Count; pointIndex++)
            {
              try
              {
                for (int edgeIndex = 0; edgeIndex < connectGh.slistEl[pointIndex].Count; edgeIndex++)
                {
                  startX = connectGh.PointList[pointIndex].X;
                  startY = connectGh.PointList[pointIndex].Y;
                  endX = connectGh.slistEl[pointIndex][edgeIndex].X;
                  endY = connectGh.slistEl[pointIndex][edgeIndex].Y;
                  if (mode == 1 || mode == 2)
                  {
                    double dN = GetDN(cADApp, blocks, startX, startY, endX, endY);
                    double z = GetZ(cADApp, blocks, startX, startY, endX, endY);
                    if (dN != 0.0)
                    {
                      connectGh.slistEl[pointIndex][edgeIndex].DN = dN;
                      connectGh.PipeList.Add(new Line(startX, startY, endX, endY, dN, cADApp.ActiveDocument.Name, z));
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
          // Mode 0 uses SP_old and always draws circles. Mode 1 uses SP without circles, and mode
          // 2 uses SP with circles.
          if (mode == 0)
          {
            connectGh.SP_old(Globals.SourceID, sprinklerType);
            DrawCircle(cADApp, connectGh);
          }
          if (mode == 1 || mode == 2)
          {
            connectGh.SP(Globals.SourceID, sprinklerType);
            if (mode == 2)
              DrawCircle(cADApp, connectGh);
          }
          // Leaders are drawn in modes 0 and 2 only. Each substring found in sprinklerType adds
          // its own set, so a type containing both "ESFR" and "CMSA" gets green and cyan leaders.
          if ((mode == 0 || mode == 2) && sprinklerType.Contains("ESFR"))
            MakeLeader(cADApp, connectGh, ACAD_COLOR.acGreen);
          if ((mode == 0 || mode == 2) && sprinklerType.Contains("CMSA"))
            MakeLeader(cADApp, connectGh, ACAD_COLOR.acCyan);
          if ((mode == 0 || mode == 2) && sprinklerType.Contains("rozp"))
            MakeLeader(cADApp, connectGh, ACAD_COLOR.acRed);
        }
        // The end message is printed only when at least one floor graph was built.
        string endMsg = "GPD...END ";
        now = DateTime.Now;
        Print(endMsg + now.ToString());
      }
    }
  }
}
