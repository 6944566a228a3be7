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
    /// Builds one pipe network from every floor drawing, then acts by mode: 0 draws coverage with
    /// SP_old, 1 sizes pipes with SP, 2 does both, 5 adjusts diameters, 6 runs the hydraulic
    /// calculation, 10 runs CalculateV per floor, and 20 measures the suction pipe. Any exception
    /// while reading a floor ends the whole call without merging.
    /// </summary>
    public void GPDNew(List<string> pipelineLayers, List<string> sprinklersLayers, ProjectData pd, Sections s = null, int mode = 0, string sprinklerType = "")
    {
      Globals.TotalV = 0.0;
      // -1 means no source found yet. The first floor whose AddBlocks result is not negative sets
      // it, and later floors never override it.
      Globals.SourceID = -1;
      int value = -1;
      string text = "";
      string msg = "GPD...";
      DateTime now = DateTime.Now;
      Print(msg + now.ToString());
      errorList.Clear();
      List<Gh> list = new List<Gh>();
      List<List<Riser>> list2 = new List<List<Riser>>();
      List<Block> list3 = new List<Block>();
      AcadApplication cADApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
      foreach (Floor item in Globals.FloorItems.FloorList)
      {
        Globals.H = item.DefaultPipelineOrdinate;
        AcadSelectionSet acadSelectionSet = null;
        AcadSelectionSet acadSelectionSet2 = null;
        if (item.DwgFile != "")
          OpenFile(item.DwgFile);
        if (text != "" && mode == 20)
        {
          Thread.Sleep(3000);
          OpenFile(text);
          return;
        }
        try
        {
          SetActiveLayer(configData.GetDescriptionLayer(Globals.CurrentSectionName));
          List<Vertices> list4 = new List<Vertices>();
          List<Vertices> list5 = new List<Vertices>();
          List<Line> list6 = new List<Line>();
          short[] array = new short[1]
          {
            0
          };
          object[] value2 = new object[1]
          {
            "INSERT"
          };
          // Each pipeline layer takes four filter entries (<AND, LINE, layer, AND>), and the whole
          // list is wrapped in <OR ... OR>. For example, 3 layers give 3*4+2 = 14 entries. -4, 0
          // and 8 are the DXF codes for operator, entity type and layer.
          int num = pipelineLayers.Count * 4 + 2;
          short[] array2 = new short[num];
          object[] array3 = new object[num];
          array2[0] = -4;
          array3[0] = "<OR";
          array2[num - 1] = -4;
          array3[num - 1] = "OR>";
          int num2 = 0;
          for (int i = 1; i < num - 1; i += 4)
          {
            array2[i] = -4;
            array3[i] = "<AND";
            array2[i + 1] = 0;
            array3[i + 1] = "LINE";
            array2[i + 2] = 8;
            array3[i + 2] = pipelineLayers[num2];
            array2[i + 3] = -4;
            array3[i + 3] = "AND>";
            num2++;
          }
          if (cADApp == null || cADApp.ActiveDocument == null)
            throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
          global::Microsoft.VisualBasic.Interaction.AppActivate(cADApp.Caption);
          acadSelectionSet = cADApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetLine");
          acadSelectionSet2 = cADApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetBlockLoop");
          acadSelectionSet.Clear();
          acadSelectionSet2.Clear();
          acadSelectionSet.Select(AcSelect.acSelectionSetAll, null, null, array2, array3);
          acadSelectionSet2.Select(AcSelect.acSelectionSetAll, null, null, array, value2);
          // Blocks are read before the lines because list5 filters intersection points below and
          // list3 is used later for DN, Z and source lookups.
          AnalizeBlock(list5, acadSelectionSet2, list3, Globals.DwgName);
          // AnalizeBlock has already deleted the set.
          acadSelectionSet2 = null;
          // A floor with no pipe lines adds nothing to list or list2. The first floor's drawing is
          // reopened before moving on.
          if (acadSelectionSet.Count == 0)
          {
            acadSelectionSet.Clear();
            acadSelectionSet.Delete();
            acadSelectionSet = null;
            OpenFile(pd.FloorItems.FloorList[0].DwgFile);
            continue;
          }
          int count = acadSelectionSet.Count;
          // Caches each line's start and end X/Y, using the same index as the selection set, so
          // the pairwise test below needs no COM calls. The Z slots are never filled.
          double[,,] array4 = new double[count, 2, 3];
          Print("Liczba przewodów: " + count);
          AcadLine acadLine = null;
          for (int j = 0; j < count; j++)
          {
            acadLine = (acadSelectionSet.Item(j) as AcadLine);
            // The ID is taken as list4.Count before the point is appended, so an ID equals the
            // list index only while duplicates are rejected by CheckPointExist.
            Vertices item2 = new Vertices(list4.Count, acadLine.StartPoint[0], acadLine.StartPoint[1], acadLine.StartPoint[2], Globals.DwgName);
            item2.Handle = acadLine.Handle;
            // Lines on a layer containing "_kolektory" count as collectors. Only the start
            // vertex is given a type here.
            item2.PType = ((!acadLine.Layer.Contains("_kolektory")) ? PipeType.Distribution : PipeType.Collectors);
            list6.Add(new Line(acadLine.StartPoint[0], acadLine.StartPoint[1], acadLine.EndPoint[0], acadLine.EndPoint[1], acadLine.Layer, acadLine.Handle, Globals.DwgName));
            if (!CheckPointExist(list4, item2))
              list4.Add(item2);
            Vertices vertices = new Vertices(list4.Count, acadLine.EndPoint[0], acadLine.EndPoint[1], acadLine.EndPoint[2], Globals.DwgName)
            {
              Handle = acadLine.Handle
            };
            if (!CheckPointExist(list4, vertices))
              list4.Add(vertices);
            array4[j, 0, 0] = acadLine.StartPoint[0];
            array4[j, 0, 1] = acadLine.StartPoint[1];
            array4[j, 1, 0] = acadLine.EndPoint[0];
            array4[j, 1, 1] = acadLine.EndPoint[1];
          }
          // Each unordered pair is tested once (l starts at k, and k == l is skipped). The cheap
          // 2D Intersect test runs first, and only then is CAD asked for the exact point. A
          // failure on one pair is logged and the loop goes on.
          for (int k = 0; k < count; k++)
          {
            for (int l = k; l < count; l++)
            {
              try
              {
                if (k != l)
                {
                  double[] pt = new double[2]
                  {
                    array4[k, 0, 0],
                    array4[k, 0, 1]
                  };
                  double[] pt2 = new double[2]
                  {
                    array4[k, 1, 0],
                    array4[k, 1, 1]
                  };
                  double[] pt3 = new double[2]
                  {
                    array4[l, 0, 0],
                    array4[l, 0, 1]
                  };
                  double[] pt4 = new double[2]
                  {
                    array4[l, 1, 0],
                    array4[l, 1, 1]
                  };
                  if (Intersect(pt, pt2, pt3, pt4))
                  {
                    double[] array5 = IntersectWithLine(cADApp, acadSelectionSet.Item(k) as AcadLine, acadSelectionSet.Item(l) as AcadLine);
                    if (array5 != null && array5.Length > 1)
                    {
                      Vertices vertices2 = new Vertices(list4.Count, array5[0], array5[1], array5[2], Globals.DwgName);
                      // Crossings that CheckPointInLoopList finds in list5 are not added as
                      // network points.
                      bool flag = CheckPointInLoopList(ref list5, vertices2.X, vertices2.Y);
                      if (!CheckPointExist(list4, vertices2) && !flag)
                        list4.Add(vertices2);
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
          value = AddBlocks(list4, cADApp, sprinklersLayers, mode);
          if (value >= 0 && Globals.SourceID < 0)
          {
            Globals.SourceID = value;
            Globals.SourceDWG = cADApp.ActiveDocument.FullName;
            Print("sourceID " + value);
          }
          Gh gh = new Gh(list4);
          gh.LineList = list6;
          // A vertex lying on several lines keeps the handle of the last such line in selection
          // order.
          for (int m = 0; m < count; m++)
          {
            acadLine = (acadSelectionSet.Item(m) as AcadLine);
            double[] cadPointStart = acadLine.StartPoint;
            double[] cadPointEnd = acadLine.EndPoint;
            foreach (Vertices item3 in list4)
            {
              double[] pt5 = new double[3]
              {
                item3.X,
                item3.Y,
                item3.Z
              };
              if (IntersectWithPoint(cadPointStart, cadPointEnd, pt5))
                item3.Handle = acadLine.Handle;
            }
          }
          for (int n = 0; n < count; n++)
          {
            double[] array6 = new double[3]
            {
              array4[n, 0, 0],
              array4[n, 0, 1],
              0.0
            };
            double[] array7 = new double[3]
            {
              array4[n, 1, 0],
              array4[n, 1, 1],
              0.0
            };
            // Collects every vertex lying on line n, each with its distance from the line's start.
            // AddPointsToGh receives the points of one line together.
            List<Vertices> list7 = new List<Vertices>();
            foreach (Vertices item4 in list4)
            {
              double[] pt6 = new double[3]
              {
                item4.X,
                item4.Y,
                item4.Z
              };
              if (IntersectWithPoint(array6, array7, pt6))
              {
                Vertices vertices3 = new Vertices(item4.ID, item4.X, item4.Y, item4.Z, Globals.DwgName);
                vertices3.Type = item4.Type;
                vertices3.W = item4.W;
                vertices3.Handle = (acadSelectionSet.Item(n) as AcadLine).Handle;
                vertices3.LocalDistance = GetDistance3D(array6, pt6);
                list7.Add(vertices3);
              }
            }
            AddPointsToGh(gh, list7);
          }
          acadSelectionSet.Clear();
          acadSelectionSet.Delete();
          acadSelectionSet = null;
          list2.Add(GetRisers());
          // list2 holds the risers of every floor read so far, but a riser only matches a vertex
          // in the same drawing within 1E-05 in X and Y.
          foreach (List<Riser> item5 in list2)
          {
            foreach (Riser riser in item5)
            {
              foreach (Vertices v in gh.PointList)
              {
                if (v.DWG == riser.Dwg && Math.Abs(v.X - riser.X) < 1E-05 && Math.Abs(v.Y - riser.Y) < 1E-05)
                {
                  v.EType = riser.EType;
                  v.DN = riser.Dn;
                  int floorIDByDwg = pd.GetFloorIDByDwg(v.DWG);
                  double h = pd.FloorItems.FloorList[floorIDByDwg].HeightFloor;
                  // The height starts at the floor height and is then passed through GetRisersH
                  // for this drawing.
                  h = GetRisersH(pd, v.DWG, h);
                  v.H = h;
                }
              }
            }
          }
          list.Add(gh);
          if (mode == 10)
          {
            CalculateV(cADApp, gh, list3, value, s, pd);
            OpenFile(pd.FloorItems.FloorList[0].DwgFile);
          }
          if (mode == 20)
          {
            int num5 = -1;
            // The user picks the pump. The pump must be a network point, or the length is reported
            // as zero.
            double[] blockInsertPoint = GetBlockInsertPoint("Wskaż pompę do której prowadzi przewód ssawny.");
            Vertices pointToCheck = new Vertices(-1, blockInsertPoint[0], blockInsertPoint[1], blockInsertPoint[2], cADApp.ActiveDocument.Name);
            num5 = GetPointID(list4, pointToCheck);
            GetSourceCount(list3);
            if (value < 0)
            {
              errorList.Add("Nie znaleziono źródła");
              Print("Nie znaleziono źródła");
              Globals.LengthSuctionPipe = 0.0;
            }
            if (num5 < 0)
            {
              errorList.Add("Nie znaleziono pompy lub połączenia z pompą");
              Print("Nie znaleziono pompy lub połączenia z pompą");
              Globals.LengthSuctionPipe = 0.0;
              if (text != "")
                OpenFile(text);
            }
            else if (value >= 0)
            {
              logger.Info("ShortestPathsLengthPointToPoint");
              gh.B(num5);
              string shortPath = "";
              // The path length is divided by 1000. For example, 12500 becomes 12.5. Failure to
              // find the source or the pump both leave the length at 0.
              Globals.LengthSuctionPipe = gh.SPLengthPointToPoint(num5, value, ref shortPath, true, Globals.DNSuctionPipe) / 1000.0;
              if (Globals.LengthSuctionPipe > 0.0)
              {
                text = cADApp.ActiveDocument.FullName;
                OpenFile(text);
              }
              else if (text != "")
                OpenFile(text);
            }
          }
          double startX = 0.0;
          double startY = 0.0;
          double endX = 0.0;
          double endY = 0.0;
          // Only modes 1, 2 and 6 record pipes here, and only edges whose DN lookup is not zero. A
          // failure skips the remaining edges of that vertex only.
          for (int num6 = 0; num6 < gh.PointList.Count; num6++)
          {
            try
            {
              for (int num7 = 0; num7 < gh.slistEl[num6].Count; num7++)
              {
                startX = gh.PointList[num6].X;
                startY = gh.PointList[num6].Y;
                endX = gh.slistEl[num6][num7].X;
                endY = gh.slistEl[num6][num7].Y;
                if (mode == 1 || mode == 2 || mode == 6)
                {
                  double dN = GetDN(cADApp, list3, startX, startY, endX, endY);
                  double z = GetZ(cADApp, list3, startX, startY, endX, endY);
                  if (dN != 0.0)
                  {
                    gh.slistEl[num6][num7].DN = dN;
                    gh.PipeList.Add(new Line(startX, startY, endX, endY, dN, cADApp.ActiveDocument.Name, z));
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
          if ((object)acadSelectionSet != null)
            acadSelectionSet.Delete();
          if ((object)acadSelectionSet2 != null)
            acadSelectionSet2.Delete();
          return;
        }
      }
      Gh gh2 = ConnectDWG(list, list2);
      if (gh2.PointList == null)
        return;
      // gh3 gets the same edge objects as gh2, not copies, so edge changes made later through gh2
      // (such as W = 2) also show in gh3.
      Gh gh3 = new Gh(gh2.PointList);
      for (int num8 = 0; num8 < gh2.slistEl.Count; num8++)
      {
        for (int num9 = 0; num9 < gh2.slistEl[num8].Count; num9++)
          gh3.slistEl[num8].Add(gh2.slistEl[num8][num9]);
      }
      if (list.Count == 0)
        MessageBox.Show("Brak danych rysunkowych, sprawdź konfigurację projektu (Struktura budynku - > Kondygnacje)", "RentaVio", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
      else
      {
        if (mode == 5)
        {
          AdjustDiameter(Globals.SourceID, gh2, s, list3);
          RemoveBlockOutsideOfInstallation(gh2, cADApp, "RentaVio_spr_" + Globals.CurrentSectionName + "_tryskacze");
        }
        if (mode == 6)
        {
          // Every calculation sprinkler is re-identified by its ID in the merged graph, and the
          // edges leading to it are marked. All marks are set before any path is searched below.
          foreach (Vertices item6 in Globals.SprinklersToCalculate)
          {
            int pointID = GetPointID(gh2.PointList, item6);
            if (pointID < 0)
            {
              Print("Nie znaleźiono tryskacza w polu obliczeniowym");
              continue;
            }
            item6.ID = pointID;
            for (int num10 = 0; num10 < gh2.slistEl.Count; num10++)
            {
              foreach (Vertices item7 in gh2.slistEl[num10])
              {
                if (item7.ID == pointID)
                  item7.W = 2;
              }
            }
          }
          foreach (Vertices item8 in Globals.SprinklersToCalculate)
          {
            int pointID2 = GetPointID(gh2.PointList, item8);
            if (pointID2 < 0)
              Print("Nie znaleźiono tryskacza w polu obliczeniowym");
            else
              gh2.SPPointToPoint(Globals.SourceID, pointID2, false, true);
          }
          gh2.BforDiameter(Globals.SourceID);
          gh2.DiGhConvert();
          // gh4 is built from the directed graph produced from gh2, and keeps gh2's line and pipe
          // lists.
          gh2.pointListToCheck.Reverse();
          Gh gh4 = new Gh(gh2.dG.PointList);
          gh4.slistEl = gh2.dG.slistEl;
          gh4.LineList = gh2.LineList;
          gh4.PipeList = gh2.PipeList;
          gh3.RemoveDuplicatesFromList();
          gh3.BforDiameter(Globals.SourceID);
          gh4.RemoveDuplicatesFromList();
          gh4.BforDiameter(Globals.SourceID, withNumbering: true, gh3, pd);
          string dWGPath = configData.GetDWGPath("RentaVio_number_s");
          string text2 = Convert.ToString(Globals.DwgScale);
          string text3 = dWGPath + text2 + ".dwg";
          SetActiveLayer("RentaVio_spr_calculate");
          int result = 0;
          // "DN50" gives 50. If the text does not parse, result stays 0.
          int.TryParse(pd.SectionItems.SectionList[Globals.CurrentSectionID].MaxDN.Replace("DN", ""), out result);
          foreach (Vertices point in gh4.PointList)
          {
            // Only sprinklers inside the calculation area are reset to their default flow and
            // pressure.
            if (point.sSprinkler == null)
              continue;
            foreach (Vertices item9 in Globals.SprinklersToCalculate)
            {
              if (Globals.ComparePoints(point.X, point.Y, item9.X, item9.Y))
              {
                point.sSprinkler.SetDefaultQtAndPressure();
                break;
              }
            }
          }
          foreach (CalcData calculationDatum in Globals.CalculationData)
          {
            calculationDatum.StartNumber = gh4.PointList[calculationDatum.StartID].Number;
            PipeType pipeType = gh2.GetPipeType(gh4.PointList[calculationDatum.EndID].X, gh4.PointList[calculationDatum.EndID].Y, gh4.PointList[calculationDatum.StartID].X, gh4.PointList[calculationDatum.StartID].Y, calculationDatum.DWG);
            // A segment with no pipe type, a positive height and type Riser_DOWN is treated as a
            // collector.
            if (pipeType == PipeType.Other && calculationDatum.H > 0.0 && calculationDatum.ElemetType == ElemetType.Riser_DOWN)
              pipeType = (calculationDatum.PType = PipeType.Collectors);
            calculationDatum.BlockName += calculationDatum.GetBlockShortName(gh4.PointList[calculationDatum.StartID].BlockName);
            if (calculationDatum.BlockName == "")
              calculationDatum.EL = 0.0;
            int floorIDByDwg = pd.GetFloorIDByDwg(calculationDatum.DWG);
            // Heights are stored relative to the floor and become absolute by adding the floor
            // ordinate. For example, 2.8 on a floor at 6.0 gives 8.8.
            calculationDatum.H += pd.FloorItems.FloorList[floorIDByDwg].OrdinateFloor;
            try
            {
              if (pd.FloorItems.FloorList.Count >= floorIDByDwg)
              {
                // A segment joining two drawings ends on the next floor, so floorIDByDwg + 1 must
                // exist. The catch falls back to this floor's ordinate.
                if (calculationDatum.EndH > 0.0 && gh4.PointList[calculationDatum.StartID].DWG != gh4.PointList[calculationDatum.EndID].DWG)
                {
                  if (calculationDatum.ElemetType != ElemetType.Riser_UP_DOWN)
                    calculationDatum.H = pd.FloorItems.FloorList[floorIDByDwg].DefaultPipelineOrdinate;
                  calculationDatum.EndH += pd.FloorItems.FloorList[floorIDByDwg + 1].OrdinateFloor;
                  calculationDatum.BendOrRiserH = calculationDatum.L;
                  if (Globals.CalculationData.Count > 2)
                  {
                    CalcData calcData = null;
                    if (gh4.slistEl[calculationDatum.EndID].Count > 0)
                      calcData = Globals.GetCalcDataByEndID(calculationDatum.StartID);
                    if (calcData != null)
                    {
                      calculationDatum.H = calcData.EndH;
                      // With more than two segments, a riser starts where the segment ending at its
                      // start point ends. For example, a previous EndH of 3.2 and L of 2.5 give H
                      // 3.2 and EndH 5.7.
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
            // The material and connection type must be set before the C factor and inside diameter
            // lookups. The short material name replaces the full one only after these lookups.
            SetPipeMaterial(pd, result, calculationDatum, pipeType);
            calculationDatum.CFactor = Globals.GetCFactor(pd, calculationDatum.PType, calculationDatum.DN);
            if (calculationDatum.DN > 0.0)
              calculationDatum.DNin = GetInsidePipeDiameter("DN " + calculationDatum.DN, calculationDatum.PMaterial, calculationDatum.PConnType);
            calculationDatum.PMaterial = calculationDatum.GetPipeMaterialShortName(calculationDatum.PMaterial);
            if (calculationDatum.Sprinkler != null)
              calculationDatum.Sprinkler.SetDefaultQtAndPressure();
          }
          int[,] array8 = gh4.BforPath(Globals.SourceID);
          foreach (Vertices point2 in gh4.PointList)
          {
            if (point2.IsBend)
              Print("BID = " + point2.ID);
          }
          gh4.RemoveDuplicatesFromList();
          bool doNotIterate = true;
          // Balances node flows and pressures over the paths from the source that BforPath
          // returned.
          doNotIterate = Globals.BalanceNode(gh4, array8, doNotIterate);
          foreach (CalcData calculationDatum2 in Globals.CalculationData)
          {
            if (calculationDatum2.Sprinkler != null)
            {
              calculationDatum2.PpEnd = calculationDatum2.Sprinkler.CalculatedPressureAtSprinkler;
              // The elevation term is 0.098 per unit of elevation. For example, 2.5 gives 0.245.
              // The start pressure is the end pressure plus the friction loss plus this term.
              calculationDatum2.Ps = 0.098 * calculationDatum2.Sprinkler.Elevation;
              calculationDatum2.PpStart = calculationDatum2.PpEnd + calculationDatum2.PpLost + calculationDatum2.Ps;
              calculationDatum2.TotalQ = calculationDatum2.Sprinkler.Qt;
            }
            calculationDatum2.CalculateV();
          }
          if (Globals.DrawNodeNumber)
          {
            for (int num11 = 0; num11 < gh4.PointList.Count; num11++)
            {
              // Switching drawing also resets the active layer, because the layer belongs to the
              // open document.
              if (gh4.PointList[num11].DWG != cADApp.ActiveDocument.Name)
              {
                OpenFile(gh4.PointList[num11].DWG);
                SetActiveLayer("RentaVio_spr_calculate");
              }
              if (gh4.PointList[num11].Number > 0)
              {
                Hashtable hashtable = new Hashtable();
                hashtable["NO"] = gh4.PointList[num11].Number.ToString();
                if (gh4.PointList[num11].SubNumber > 0)
                  hashtable["SUB_NO"] = gh4.PointList[num11].SubNumber.ToString();
                // The number block's scale depends on the drawing units: 8 for MM, 0.007 for M,
                // and 0.8 otherwise.
                double num12 = 0.8;
                if (Globals.DwgUnits == Units.mm)
                  num12 = 8.0;
                if (Globals.DwgUnits == Units.m)
                  num12 = 0.007;
                AcadBlockReference acadBlockReference = InsertBlock(cADApp, text3, new double[3]
                {
                  gh4.PointList[num11].X,
                  gh4.PointList[num11].Y,
                  gh4.PointList[num11].Z
                }, 0.0);
                if (acadBlockReference != null)
                  acadBlockReference.ScaleEntity(acadBlockReference.InsertionPoint, num12);
                SetupAttribs(acadBlockReference, hashtable);
              }
            }
          }
          // The totals come from the segment after the last Pump among indices 1 to Count-2.
          // If there is none, index 2 is used. Count > 2 keeps num13 + 1 within range.
          if (Globals.CalculationData.Count > 2)
          {
            int num13 = 1;
            for (int num14 = 1; num14 < Globals.CalculationData.Count - 1; num14++)
            {
              if (Globals.CalculationData[num14].ElemetType == ElemetType.Pump)
                num13 = num14;
            }
            Globals.TotalQ = Globals.CalculationData[num13 + 1].TotalQ;
            Globals.TotalP = Globals.CalculationData[num13 + 1].PpStart;
          }
        }
        if (mode == 0 || mode == 1 || mode == 2)
        {
          // In modes 1 and 2, pipes are collected here from the merged graph when the per-floor
          // pass added none.
          if (gh2.PipeList.Count == 0)
          {
            double startX2 = 0.0;
            double startY2 = 0.0;
            double endX2 = 0.0;
            double endY2 = 0.0;
            for (int num15 = 0; num15 < gh2.PointList.Count; num15++)
            {
              try
              {
                for (int num16 = 0; num16 < gh2.slistEl[num15].Count; num16++)
                {
                  startX2 = gh2.PointList[num15].X;
                  startY2 = gh2.PointList[num15].Y;
                  endX2 = gh2.slistEl[num15][num16].X;
                  endY2 = gh2.slistEl[num15][num16].Y;
                  if (mode == 1 || mode == 2)
                  {
                    double dN2 = GetDN(cADApp, list3, startX2, startY2, endX2, endY2);
                    double z2 = GetZ(cADApp, list3, startX2, startY2, endX2, endY2);
                    if (dN2 != 0.0)
                    {
                      gh2.slistEl[num15][num16].DN = dN2;
                      gh2.PipeList.Add(new Line(startX2, startY2, endX2, endY2, dN2, cADApp.ActiveDocument.Name, z2));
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
          if (mode == 0)
          {
            gh2.SP_old(Globals.SourceID, sprinklerType);
            DrawCircle(cADApp, gh2);
          }
          if (mode == 1 || mode == 2)
          {
            gh2.SP(Globals.SourceID, sprinklerType);
            if (mode == 2)
              DrawCircle(cADApp, gh2);
          }
          // The leader colour follows the sprinkler type name. A name containing several of these
          // markers gets one leader per match.
          if ((mode == 0 || mode == 2) && sprinklerType.Contains("ESFR"))
            MakeLeader(cADApp, gh2, ACAD_COLOR.acGreen);
          if ((mode == 0 || mode == 2) && sprinklerType.Contains("CMSA"))
            MakeLeader(cADApp, gh2, ACAD_COLOR.acCyan);
          if ((mode == 0 || mode == 2) && sprinklerType.Contains("rozp"))
            MakeLeader(cADApp, gh2, ACAD_COLOR.acRed);
        }
        string msg2 = "GPD...END ";
        now = DateTime.Now;
        Print(msg2 + now.ToString());
      }
    }
  }
}
