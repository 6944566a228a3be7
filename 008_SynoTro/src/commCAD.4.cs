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
        public void GPDNew(List<string> pipelineLayers, List<string> sprinklersLayers, ProjectData pd, Sections s = null, int mode = 0, string sprinklerType = "")
        {
            Globals.TotalV = 0.0;
            Globals.SourceID = -1;
            string text = "";
            string str = "GPD...";
            DateTime now = DateTime.Now;
            Print(str + now.ToString());
            errorList.Clear();
            List<Gh> g_elementy = new List<Gh>();
            List<List<Riser>> risersList = new List<List<Riser>>();
            List<Block> bl = new List<Block>();
            GcadApplication obj = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            foreach (Floor floorItem1 in Globals.FloorItems.FloorList)
            {
                Globals.H = floorItem1.DefaultPipelineOrdinate;
                GcadSelectionSet selectionSet1 = null;
                GcadSelectionSet selectionSet2 = null;
                if (floorItem1.DwgFile != string.Empty)
                    OpenFile(floorItem1.DwgFile);
                // When mode 20 has recorded a drawing path in text, the method reopens that file
                // and ends early. The 3 s pause comes before the switch.
                if (text != "" && mode == 20)
                {
                    Thread.Sleep(3000);
                    OpenFile(text);
                    return;
                }
                try
                {
                    SetActiveLayer(configData.GetDescriptionLayer(Globals.CurrentSectionName));
                    List<Vertices> vertList1 = new List<Vertices>();
                    List<Vertices> verticesList = new List<Vertices>();
                    List<DataStructure.Line> lines = new List<DataStructure.Line>();
                    short[] FilterType = new short[1];
                    object[] FilterData = { "INSERT" };
                    // The filter has the form OR( AND(type=LINE, layer=L) … ). That uses four
                    // codes per layer plus the opening and closing OR, so 3 layers give 3*4+2 = 14
                    // entries. Code -4 is a grouping operator, 0 is the entity type, and 8 is the
                    // layer.
                    int length = pipelineLayers.Count * 4 + 2;
                    short[] FilterType2 = new short[length];
                    object[] FilterData2 = new object[length];
                    FilterType2[0] = -4;
                    FilterData2[0] = "<OR";
                    FilterType2[length - 1] = -4;
                    FilterData2[length - 1] = "OR>";
                    int num1 = 0;
                    for (int index = 1; index < length - 1; index += 4)
                    {
                        FilterType2[index] = -4;
                        FilterData2[index] = "<AND";
                        FilterType2[index + 1] = 0;
                        FilterData2[index + 1] = "LINE";
                        FilterType2[index + 2] = 8;
                        FilterData2[index + 2] = pipelineLayers[num1];
                        FilterType2[index + 3] = -4;
                        FilterData2[index + 3] = "AND>";
                        ++num1;
                    }
                    if (obj == null || obj.ActiveDocument == null)
                        throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
                    Interaction.AppActivate(obj.Caption);
                    selectionSet1 = obj.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetLine");
                    selectionSet2 = obj.ActiveDocument.SelectionSets.Add("RentaVioSelectionSetBlockLoop");
                    selectionSet1.Clear();
                    selectionSet2.Clear();
                    selectionSet1.Select(GcSelect.gcSelectionSetAll, null, null, FilterType2, FilterData2);
                    selectionSet2.Select(GcSelect.gcSelectionSetAll, null, null, FilterType, FilterData);
                    AnalizeBlock(verticesList, selectionSet2, bl, Globals.DwgName);
                    // AnalizeBlock has already deleted the set.
                    selectionSet2 = null;
                    // With no pipe lines on this floor, the set is removed and the first floor's
                    // drawing is reopened. The floor then adds nothing to g_elementy.
                    if (selectionSet1.Count == 0)
                    {
                        selectionSet1.Clear();
                        selectionSet1.Delete();
                        selectionSet1 = null;
                        OpenFile(pd.FloorItems.FloorList[0].DwgFile);
                    }
                    else
                    {
                        int count = selectionSet1.Count;
                        double[,,] arPt1Pt2Ro = new double[count, 2, 3];
                        Print("Liczba przewodów: " + count);
                        GcadLine gcadLine = null;
                        for (int index = 0; index < count; ++index)
                        {
                            gcadLine = selectionSet1.Item(index) as GcadLine;
                            Vertices startVertex = new Vertices(vertList1.Count, gcadLine.StartPoint[0], gcadLine.StartPoint[1], gcadLine.StartPoint[2], Globals.DwgName);
                            startVertex.Handle = gcadLine.Handle;
                            if (gcadLine.Layer.Contains("_kolektory"))
                                startVertex.PType = PipeType.Collectors;
                            else
                                startVertex.PType = PipeType.Distribution;
                            lines.Add(new DataStructure.Line(gcadLine.StartPoint[0], gcadLine.StartPoint[1], gcadLine.EndPoint[0], gcadLine.EndPoint[1], gcadLine.Layer, gcadLine.Handle, Globals.DwgName));
                            // End points are added only once, so lines that share an end point
                            // share one vertex. Each new vertex takes the next index
                            // (vertList1.Count) as its ID.
                            if (!CheckPointExist(vertList1, startVertex))
                                vertList1.Add(startVertex);
                            Vertices endVertex = new Vertices(vertList1.Count, gcadLine.EndPoint[0], gcadLine.EndPoint[1], gcadLine.EndPoint[2], Globals.DwgName);
                            endVertex.Handle = gcadLine.Handle;
                            if (!CheckPointExist(vertList1, endVertex))
                                vertList1.Add(endVertex);
                            arPt1Pt2Ro[index, 0, 0] = (double)gcadLine.StartPoint[0];
                            arPt1Pt2Ro[index, 0, 1] = (double)gcadLine.StartPoint[1];
                            arPt1Pt2Ro[index, 1, 0] = (double)gcadLine.EndPoint[0];
                            arPt1Pt2Ro[index, 1, 1] = (double)gcadLine.EndPoint[1];
                        }
                        int maxValue = 0;
                        for (int index1 = 0; index1 < count; ++index1)
                        {
                            // Each unordered pair of lines is tested once. A real crossing point
                            // becomes a BEND vertex, unless it already exists or lies on a block
                            // loop from AnalizeBlock.
                            for (int index2 = index1; index2 < count; ++index2)
                            {
                                try
                                {
                                    if (index1 != index2)
                                    {
                                        double[] x1_y1_1 = { arPt1Pt2Ro[index1, 0, 0], arPt1Pt2Ro[index1, 0, 1] };
                                        double[] x2_y2_1 = { arPt1Pt2Ro[index1, 1, 0], arPt1Pt2Ro[index1, 1, 1] };
                                        double[] x1_y1_2 = { arPt1Pt2Ro[index2, 0, 0], arPt1Pt2Ro[index2, 0, 1] };
                                        double[] x2_y2_2 = { arPt1Pt2Ro[index2, 1, 0], arPt1Pt2Ro[index2, 1, 1] };
                                        if (Intersect(x1_y1_1, x2_y2_1, x1_y1_2, x2_y2_2))
                                        {
                                            double[] numArray = IntersectWithLine(obj, selectionSet1.Item(index1) as GcadLine, selectionSet1.Item(index2) as GcadLine);
                                            if (numArray != null && numArray.Length >= 2)
                                            {
                                                ++maxValue;
                                                Vertices ver = new Vertices(vertList1.Count, numArray[0], numArray[1], numArray[2], Globals.DwgName, ElemetType.Other);
                                                bool vertList2 = CheckPointInLoopList(ref verticesList, ver.X, ver.Y);
                                                if (!CheckPointExist(vertList1, ver) && !vertList2)
                                                    vertList1.Add(ver);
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
                        int blocksWE = AddBlocks(vertList1, obj, sprinklersLayers, mode);
                        // Only the first floor that yields a source sets SourceID and SourceDWG.
                        // Globals.SourceID is reset to -1 at entry for this reason.
                        if (blocksWE >= 0 && Globals.SourceID < 0)
                        {
                            Globals.SourceID = blocksWE;
                            Globals.SourceDWG = obj.ActiveDocument.FullName;
                            Print("sourceID " + blocksWE);
                        }
                        Gh baseGh = new Gh(vertList1);
                        baseGh.LineList = lines;
                        for (int index = 0; index < count; ++index)
                        {
                            gcadLine = selectionSet1.Item(index) as GcadLine;
                            double[] point1 = gcadLine.StartPoint;
                            double[] point2 = gcadLine.EndPoint;
                            foreach (Vertices vertices in vertList1)
                            {
                                double[] P = { vertices.X, vertices.Y, vertices.Z };
                                if (IntersectWithPoint(point1, point2, P))
                                    vertices.Handle = gcadLine.Handle;
                            }
                        }
                        // For each line, the vertices lying on it are collected, each with its
                        // distance from the line start, and passed to AddPointsToGh to build the
                        // edges. Each copy gets the handle of its line.
                        for (int index = 0; index < count; ++index)
                        {
                            double[] point1 = { arPt1Pt2Ro[index, 0, 0], arPt1Pt2Ro[index, 0, 1], 0.0 };
                            double[] point2 = { arPt1Pt2Ro[index, 1, 0], arPt1Pt2Ro[index, 1, 1], 0.0 };
                            List<Vertices> P = new List<Vertices>();
                            foreach (Vertices vertices1 in vertList1)
                            {
                                double[] P1 = { vertices1.X, vertices1.Y, vertices1.Z };
                                if (IntersectWithPoint(point1, point2, P1))
                                {
                                    Vertices vertices2 = new Vertices(vertices1.ID, vertices1.X, vertices1.Y, vertices1.Z, Globals.DwgName, ElemetType.Other);
                                    vertices2.Type = vertices1.Type;
                                    vertices2.W = vertices1.W;
                                    vertices2.Handle = (selectionSet1.Item(index) as GcadLine).Handle;
                                    vertices2.LocalDistance = GetDistance3D(point1, P1);
                                    P.Add(vertices2);
                                }
                            }
                            AddPointsToGh(baseGh, P);
                        }
                        selectionSet1.Clear();
                        selectionSet1.Delete();
                        selectionSet1 = null;
                        risersList.Add(GetRisers());
                        foreach (List<Riser> riserList in risersList)
                        {
                            foreach (Riser riser in riserList)
                            {
                                foreach (Vertices point3 in baseGh.PointList)
                                {
                                    // Riser points are matched by drawing name and by X/Y within
                                    // 1E-05. Matched vertices take the riser's type, DN and a
                                    // height from GetRisersH.
                                    if (point3.DWG == riser.Dwg && Math.Abs(point3.X - riser.X) < 1E-05 && Math.Abs(point3.Y - riser.Y) < 1E-05)
                                    {
                                        point3.EType = riser.EType;
                                        point3.DN = riser.Dn;
                                        int floorIdByDwg = pd.GetFloorIDByDwg(point3.DWG);
                                        double H = pd.FloorItems.FloorList[floorIdByDwg].HeightFloor;
                                        double risersH = GetRisersH(pd, point3.DWG, H);
                                        point3.H = risersH;
                                    }
                                }
                            }
                        }
                        g_elementy.Add(baseGh);
                        if (mode == 10)
                        {
                            CalculateV(obj, baseGh, bl, blocksWE, s, pd);
                            OpenFile(pd.FloorItems.FloorList[0].DwgFile);
                        }
                        if (mode == 20)
                        {
                            int ID = -1;
                            double[] blockInsertPoint = GetBlockInsertPoint("Wskaż pompę do której prowadzi przewód ssawny.");
                            Vertices ver = new Vertices(-1, blockInsertPoint[0], blockInsertPoint[1], blockInsertPoint[2], obj.ActiveDocument.Name, ElemetType.Other);
                            ID = GetPointID(vertList1, ver);
                            GetSourceCount(bl);
                            if (blocksWE < 0)
                            {
                                errorList.Add("Nie znaleziono źródła");
                                Print("Nie znaleziono źródła");
                                Globals.LengthSuctionPipe = 0.0;
                            }
                            if (ID < 0)
                            {
                                errorList.Add("Nie znaleziono pompy lub połączenia z pompą");
                                Print("Nie znaleziono pompy lub połączenia z pompą");
                                Globals.LengthSuctionPipe = 0.0;
                                if (text != "")
                                    OpenFile(text);
                            }
                            else if (blocksWE >= 0)
                            {
                                logger.Info("ShortestPathsLengthPointToPoint");
                                baseGh.B(ID);
                                string pipeType = "";
                                // The length is returned in drawing units and divided by 1000. In
                                // millimetre drawings, for example, 12500 becomes a suction length
                                // of 12.5 m.
                                Globals.LengthSuctionPipe = baseGh.SPLengthPointToPoint(ID, blocksWE, ref pipeType, true, Globals.DNSuctionPipe) / 1000.0;
                                if (Globals.LengthSuctionPipe > 0.0)
                                {
                                    text = obj.ActiveDocument.FullName;
                                    OpenFile(text);
                                }
                                else if (text != "")
                                    OpenFile(text);
                            }
                        }
                        double x1 = 0.0;
                        double y1 = 0.0;
                        double x2 = 0.0;
                        double y2 = 0.0;
                        for (int index1 = 0; index1 < baseGh.PointList.Count; ++index1)
                        {
                            try
                            {
                                for (int index2 = 0; index2 < baseGh.slistEl[index1].Count; ++index2)
                                {
                                    x1 = baseGh.PointList[index1].X;
                                    y1 = baseGh.PointList[index1].Y;
                                    x2 = baseGh.slistEl[index1][index2].X;
                                    y2 = baseGh.slistEl[index1][index2].Y;
                                    // Pipe DN and Z are read back from the drawing only in modes
                                    // 1, 2 and 6. Edges whose DN is 0 are not added to PipeList.
                                    if (mode == 1 || mode == 2 || mode == 6)
                                    {
                                        double dn = GetDN(obj, bl, x1, y1, x2, y2);
                                        double z = GetZ(obj, bl, x1, y1, x2, y2);
                                        if (dn != 0.0)
                                        {
                                            baseGh.slistEl[index1][index2].DN = dn;
                                            baseGh.PipeList.Add(new DataStructure.Line(x1, y1, x2, y2, dn, obj.ActiveDocument.Name, z));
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
                }
                catch (Exception ex)
                {
                    logger.Error(ex.Message);
                    errorList.Add(ex.Message);
                    Print(ex.Message);
                    selectionSet1?.Delete();
                    selectionSet2?.Delete();
                    return;
                }
            }
            Gh connectGh = ConnectDWG(g_elementy, risersList);
            // ConnectDWG joins the per-floor graphs through the risers. Without a point list there
            // is nothing to size or calculate.
            if (connectGh.PointList == null)
                return;
            Gh ghNoDuplicates = new Gh(connectGh.PointList);
            for (int index1 = 0; index1 < connectGh.slistEl.Count; ++index1)
            {
                for (int index2 = 0; index2 < connectGh.slistEl[index1].Count; ++index2)
                    ghNoDuplicates.slistEl[index1].Add(connectGh.slistEl[index1][index2]);
            }
            if (g_elementy.Count == 0)
            {
                MessageBox.Show("Brak danych rysunkowych, sprawdź konfigurację projektu (Struktura budynku - > Kondygnacje)", "RentaVio", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            else
            {
                if (mode == 5)
                {
                    AdjustDiameter(Globals.SourceID, connectGh, s, bl);
                    RemoveBlockOutsideOfInstallation(connectGh, obj, "RentaVio_spr_" + Globals.CurrentSectionName + "_tryskacze");
                }
                if (mode == 6)
                {
                    // Sprinklers in the calculation area are located in the joined graph. Every
                    // adjacency entry pointing at such a node gets W = 2.
                    foreach (Vertices vertices in Globals.SprinklersToCalculate)
                    {
                        int pointId = GetPointID(connectGh.PointList, vertices);
                        if (pointId < 0)
                        {
                            Print("Nie znaleźiono tryskacza w polu obliczeniowym");
                        }
                        else
                        {
                            vertices.ID = pointId;
                            for (int index = 0; index < connectGh.slistEl.Count; ++index)
                            {
                                foreach (Vertices vertices1 in connectGh.slistEl[index])
                                {
                                    if (vertices1.ID == pointId)
                                        vertices1.W = 2;
                                }
                            }
                        }
                    }
                    foreach (Vertices vertices in Globals.SprinklersToCalculate)
                    {
                        int pointId = GetPointID(connectGh.PointList, vertices);
                        if (pointId < 0)
                            Print("Nie znaleźiono tryskacza w polu obliczeniowym");
                        else
                            connectGh.SPPointToPoint(Globals.SourceID, pointId);
                    }
                    connectGh.BforDiameter(Globals.SourceID);
                    connectGh.DiGhConvert();
                    connectGh.pointListToCheck.Reverse();
                    Gh gh = new Gh(connectGh.dG.PointList);
                    gh.slistEl = connectGh.dG.slistEl;
                    gh.LineList = connectGh.LineList;
                    gh.PipeList = connectGh.PipeList;
                    ghNoDuplicates.RemoveDuplicatesFromList();
                    ghNoDuplicates.BforDiameter(Globals.SourceID);
                    gh.RemoveDuplicatesFromList();
                    gh.BforDiameter(Globals.SourceID, true, ghNoDuplicates, pd);
                    string numberBlockPath = configData.GetDWGPath("RentaVio_number_s") + Globals.DwgScale.ToString() + ".dwg";
                    Gh Gh = gh;
                    SetActiveLayer("RentaVio_spr_calculate");
                    int result = 0;
                    // MaxDN has the form "DN<number>". If parsing fails, result stays 0 before
                    // being passed to SetPipeMaterial.
                    int.TryParse(pd.SectionItems.SectionList[Globals.CurrentSectionID].MaxDN.Replace("DN", ""), out result);
                    foreach (Vertices vertices1 in Gh.PointList)
                    {
                        if (vertices1.sSprinkler != null)
                        {
                            foreach (Vertices vertices2 in Globals.SprinklersToCalculate)
                            {
                                if (Globals.ComparePoints(vertices1.X, vertices1.Y, vertices2.X, vertices2.Y))
                                {
                                    vertices1.sSprinkler.SetDefaultQtAndPressure();
                                    break;
                                }
                            }
                        }
                    }
                    foreach (CalcData calculationDatum in Globals.CalculationData)
                    {
                        calculationDatum.StartNumber = Gh.PointList[calculationDatum.StartID].Number;
                        PipeType pipeType = connectGh.GetPipeType(Gh.PointList[calculationDatum.EndID].X, Gh.PointList[calculationDatum.EndID].Y, Gh.PointList[calculationDatum.StartID].X, Gh.PointList[calculationDatum.StartID].Y, calculationDatum.DWG);
                        // A riser leg with positive height that is typed BENDORRISER is treated as
                        // a collector for type and material.
                        if (pipeType == PipeType.Other && calculationDatum.H > 0.0 && calculationDatum.ElemetType == ElemetType.Bend)
                        {
                            pipeType = PipeType.Collectors;
                            calculationDatum.PType = PipeType.Collectors;
                        }
                        calculationDatum.BlockName += calculationDatum.GetBlockShortName(Gh.PointList[calculationDatum.StartID].BlockName);
                        if (calculationDatum.BlockName == "")
                            calculationDatum.EL = 0.0;
                        int floorIdByDwg1 = pd.GetFloorIDByDwg(calculationDatum.DWG);
                        // Heights are turned from floor-relative to absolute by adding the
                        // ordinate of the row's floor.
                        calculationDatum.H += pd.FloorItems.FloorList[floorIdByDwg1].OrdinateFloor;
                        try
                        {
                            if (pd.FloorItems.FloorList.Count >= floorIdByDwg1)
                            {
                                // For a row that crosses to another drawing, EndH takes the
                                // ordinate of the next floor (floorIdByDwg1 + 1). When there are
                                // more than two rows, H continues from EndH of the row ending at
                                // this start node. Any exception falls back to adding the row's
                                // own floor ordinate.
                                if (calculationDatum.EndH > 0.0 && Gh.PointList[calculationDatum.StartID].DWG != Gh.PointList[calculationDatum.EndID].DWG)
                                {
                                    if (calculationDatum.ElemetType != ElemetType.Riser_UP_DOWN)
                                        calculationDatum.H = pd.FloorItems.FloorList[floorIdByDwg1].DefaultPipelineOrdinate;
                                    calculationDatum.EndH += pd.FloorItems.FloorList[floorIdByDwg1 + 1].OrdinateFloor;
                                    calculationDatum.BendOrRiserH = calculationDatum.L;
                                    if (Globals.CalculationData.Count > 2)
                                    {
                                        CalcData calcDataByEndId = null;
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
                                    calculationDatum.EndH += pd.FloorItems.FloorList[floorIdByDwg1].OrdinateFloor;
                            }
                            else
                                calculationDatum.EndH += pd.FloorItems.FloorList[floorIdByDwg1].OrdinateFloor;
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex.Message);
                            calculationDatum.EndH += pd.FloorItems.FloorList[floorIdByDwg1].OrdinateFloor;
                        }
                        SetPipeMaterial(pd, result, calculationDatum, pipeType);
                        // The C factor and inside diameter are looked up before PMaterial is
                        // replaced by its short name, because the lookup needs the full material
                        // name.
                        calculationDatum.CFactor = Globals.GetCFactor(pd, calculationDatum.PType, calculationDatum.DN);
                        if (calculationDatum.DN > 0.0)
                            calculationDatum.DNin = GetInsidePipeDiameter("DN " + calculationDatum.DN, calculationDatum.PMaterial, calculationDatum.PConnType);
                        calculationDatum.PMaterial = calculationDatum.GetPipeMaterialShortName(calculationDatum.PMaterial);
                        if (calculationDatum.Sprinkler != null)
                            calculationDatum.Sprinkler.SetDefaultQtAndPressure();
                    }
                    int[,] numArray = Gh.BforPath(Globals.SourceID);
                    foreach (Vertices vertices in Gh.PointList)
                    {
                        if (vertices.IsBend)
                            Print("BID = " + vertices.ID);
                    }
                    Gh.RemoveDuplicatesFromList();
                    bool flag = true;
                    while (flag)
                    {
                        flag = false;
                        Globals.SetIsCalculatedAll();
                        // The hydraulic pass repeats until one full sweep makes no balancing
                        // change. Each sweep starts by setting IsCalculated on every row, then
                        // walks the path array backwards so that downstream rows are solved before
                        // the rows that feed them.
                        for (int index = numArray.Length / 2 - 1; index >= 0; --index)
                        {
                            // Rows of numArray are pairs. Column 0 holds the start node and column
                            // 1 the end node, so GetCalcDataById takes them as (end, start). A
                            // pair with no matching row is skipped.
                            CalcData calcDataById1 = Globals.GetCalcDataById(numArray[index, 1], numArray[index, 0]);
                            if (calcDataById1 != null)
                            {
                                if (calcDataById1.Sprinkler == null)
                                {
                                    calcDataById1.TotalQ = Gh.BforFlow(calcDataById1.EndID);
                                }
                                else
                                {
                                    calcDataById1.TotalQ = calcDataById1.Sprinkler.Qt;
                                }
                                CalcData calcDataByEndId = Globals.GetSprinklerByEndID(calcDataById1.EndID);
                                if (calcDataByEndId != null)
                                {
                                    double p = calcDataByEndId.CalculatePInSprinklerNode(Globals.FactorC);
                                    if (Gh.slistEl[calcDataById1.EndID].Count == 0)
                                    {
                                        calcDataById1.PpEnd = p;
                                        calcDataById1.CalculatePpLost(Globals.FactorC);
                                        calcDataById1.PpStart = calcDataById1.PpEnd + calcDataById1.PpLost;
                                        calcDataById1.IsCalculated = true;
                                    }
                                    else
                                    {
                                        calcDataById1.PpEnd = p;
                                        calcDataById1.CalculatePpLost(Globals.FactorC);
                                        calcDataById1.PpStart = calcDataById1.PpEnd + calcDataById1.PpLost;
                                        CalcData calcDataById2 = Globals.GetCalcDataById(Gh.slistEl[calcDataById1.EndID][0].ID, calcDataById1.EndID);
                                        // At an intermediate sprinkler node, the node pressure is
                                        // reset to the start pressure of the downstream pipe. The
                                        // sprinkler flow and the upstream total flow are then
                                        // recomputed, so flow and pressure stay consistent at that
                                        // node.
                                        if (calcDataById2 != null && Math.Abs(calcDataById1.PpEnd - calcDataById2.PpStart) > 0.001)
                                        {
                                            calcDataByEndId.SetPInSprinklerNode(calcDataById2.PpStart, Globals.FactorC);
                                            calcDataByEndId.Sprinkler.SetQt();
                                            calcDataById1.TotalQ = Gh.BforFlow(calcDataById1.EndID);
                                            calcDataById1.PpEnd = calcDataByEndId.PInSprinklerNode;
                                        }
                                        calcDataById1.CalculatePpLost(Globals.FactorC);
                                        calcDataById1.PpStart = calcDataById1.PpEnd + calcDataById1.PpLost;
                                        calcDataById1.IsCalculated = true;
                                    }
                                }
                                else
                                {
                                    CalcData calcDataById2 = null;
                                    if (Gh.slistEl[calcDataById1.EndID].Count > 0)
                                        calcDataById2 = Globals.GetCalcDataById(Gh.slistEl[calcDataById1.EndID][0].ID, calcDataById1.EndID);
                                    if (calcDataById2 != null)
                                    {
                                        calcDataById1.PpEnd = calcDataById2.PpStart;
                                        calcDataById1.TotalQ = Gh.BforFlow(calcDataById1.EndID);
                                        calcDataById1.CalculatePpLost(Globals.FactorC);
                                        calcDataById1.CalculatePs();
                                        // A non-sprinkler pipe starts from the downstream
                                        // pressure. It adds friction loss (PpLost) and the static
                                        // term (Ps) from CalculatePs.
                                        calcDataById1.PpStart = calcDataById1.PpEnd + calcDataById1.PpLost + calcDataById1.Ps;
                                        calcDataById1.IsCalculated = true;
                                    }
                                    bool flag2 = Globals.VerifyNode(calcDataById1.StartNumber);
                                    double num1 = 0.0005;
                                    // At a branching node reached by more than one outgoing pipe,
                                    // the start pressures of the branches must agree to within
                                    // 0.0009. If they do not, the pressure at the chosen sprinkler
                                    // on the lower branch is raised by 0.0005, its flow is
                                    // recomputed, and the sweep restarts. With a gap of 0.004,
                                    // that takes about eight raises of 0.0005 before the gap falls
                                    // under 0.0009.
                                    if (flag2 && Gh.slistEl[calcDataById1.StartID].Count > 1)
                                    {
                                        List<CalcData> calcDataByStartId = Globals.GetCalcDataByStartId(calcDataById1.StartID);
                                        if (calcDataByStartId.Count == 2)
                                        {
                                            // Only the first two branches are compared here. The
                                            // three-branch case below compares branches 0 and 1,
                                            // then branches 1 and 2.
                                            double num2 = Math.Abs(calcDataByStartId[0].PpStart - calcDataByStartId[1].PpStart);
                                            if (num2 > 0.0009)
                                            {
                                                if (calcDataByStartId[0].PpStart > calcDataByStartId[1].PpStart)
                                                {
                                                    Gh.FindSprinklerToChangeValue(calcDataByStartId[1].EndID);
                                                    int maxSprinklerId = Globals.MaxSprinklerID;
                                                    Gh.PointList[maxSprinklerId].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[maxSprinklerId].sSprinkler.CalculatedPressureAtSprinkler + num1;
                                                    Gh.PointList[maxSprinklerId].sSprinkler.SetQt();
                                                    if (num2 < 0.05)
                                                        Print("R " + maxSprinklerId + " d= " + num2);
                                                    flag = true;
                                                    break;
                                                }
                                                Gh.FindSprinklerToChangeValue(calcDataByStartId[0].EndID);
                                                int maxSprinklerId1 = Globals.MaxSprinklerID;
                                                Gh.PointList[maxSprinklerId1].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[maxSprinklerId1].sSprinkler.CalculatedPressureAtSprinkler + num1;
                                                Gh.PointList[maxSprinklerId1].sSprinkler.SetQt();
                                                Print("R1 " + maxSprinklerId1 + " d= " + Math.Abs(calcDataByStartId[0].PpStart - calcDataByStartId[1].PpStart));
                                                flag = true;
                                                break;
                                            }
                                        }
                                        if (calcDataByStartId.Count == 3)
                                        {
                                            if (Math.Abs(calcDataByStartId[0].PpStart - calcDataByStartId[1].PpStart) > 0.0009)
                                            {
                                                if (calcDataByStartId[0].PpStart > calcDataByStartId[1].PpStart)
                                                {
                                                    Gh.FindSprinklerToChangeValue(calcDataByStartId[1].EndID);
                                                    int maxSprinklerId = Globals.MaxSprinklerID;
                                                    Gh.PointList[maxSprinklerId].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[maxSprinklerId].sSprinkler.CalculatedPressureAtSprinkler + num1;
                                                    Gh.PointList[maxSprinklerId].sSprinkler.SetQt();
                                                    Print("R3 " + maxSprinklerId + " d= " + Math.Abs(calcDataByStartId[0].PpStart - calcDataByStartId[1].PpStart));
                                                    flag = true;
                                                    break;
                                                }
                                                Gh.FindSprinklerToChangeValue(calcDataByStartId[0].EndID);
                                                int maxSprinklerId1 = Globals.MaxSprinklerID;
                                                Gh.PointList[maxSprinklerId1].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[maxSprinklerId1].sSprinkler.CalculatedPressureAtSprinkler + num1;
                                                Gh.PointList[maxSprinklerId1].sSprinkler.SetQt();
                                                Print("R4 " + maxSprinklerId1 + " d= " + Math.Abs(calcDataByStartId[0].PpStart - calcDataByStartId[1].PpStart));
                                                flag = true;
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
                                                    int maxSprinklerId = Globals.MaxSprinklerID;
                                                    Gh.PointList[maxSprinklerId].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[maxSprinklerId].sSprinkler.CalculatedPressureAtSprinkler + num1;
                                                    Gh.PointList[maxSprinklerId].sSprinkler.SetQt();
                                                    Print("R5 " + maxSprinklerId + " d= " + Math.Abs(calcDataByStartId[1].PpStart - calcDataByStartId[2].PpStart));
                                                    flag = true;
                                                    break;
                                                }
                                                Gh.FindSprinklerToChangeValue(calcDataByStartId[1].EndID);
                                                int maxSprinklerId1 = Globals.MaxSprinklerID;
                                                Gh.PointList[maxSprinklerId1].sSprinkler.CalculatedPressureAtSprinkler = Gh.PointList[maxSprinklerId1].sSprinkler.CalculatedPressureAtSprinkler + num1;
                                                Gh.PointList[maxSprinklerId1].sSprinkler.SetQt();
                                                Print("R6 " + maxSprinklerId1 + " d= " + Math.Abs(calcDataByStartId[1].PpStart - calcDataByStartId[2].PpStart));
                                                flag = true;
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
                    foreach (CalcData calculationDatum in Globals.CalculationData)
                    {
                        if (calculationDatum.Sprinkler != null)
                        {
                            calculationDatum.PpEnd = calculationDatum.Sprinkler.CalculatedPressureAtSprinkler;
                            // 0.098 times Elevation gives the static pressure term for a sprinkler
                            // row. For example, an elevation of 3 gives 0.294. The start pressure
                            // is then rebuilt from the final sprinkler pressure after balancing
                            // has finished.
                            calculationDatum.Ps = 0.098 * calculationDatum.Sprinkler.Elevation;
                            calculationDatum.PpStart = calculationDatum.PpEnd + calculationDatum.PpLost + calculationDatum.Ps;
                            calculationDatum.TotalQ = calculationDatum.Sprinkler.Qt;
                        }
                        calculationDatum.CalculateV();
                    }
                    if (Globals.DrawNodeNumber)
                    {
                        for (int index = 0; index < Gh.PointList.Count; ++index)
                        {
                            // Nodes can lie in other floor drawings. The matching file is opened
                            // and the calculation layer set before inserting.
                            if (Gh.PointList[index].DWG != obj.ActiveDocument.Name)
                            {
                                OpenFile(Gh.PointList[index].DWG);
                                SetActiveLayer("RentaVio_spr_calculate");
                            }
                            if (Gh.PointList[index].Number > 0)
                            {
                                Hashtable atrybuty0 = new Hashtable();
                                atrybuty0["NO"] = Gh.PointList[index].Number.ToString();
                                if (Gh.PointList[index].SubNumber > 0)
                                    atrybuty0["SUB_NO"] = Gh.PointList[index].SubNumber.ToString();
                                // Node-number blocks are scaled by drawing units: 0.8 by default,
                                // 8.0 for metres and 0.007 for millimetres.
                                double ScaleFactor = 0.8;
                                if (Globals.DwgUnits == Units.m)
                                    ScaleFactor = 8.0;
                                if (Globals.DwgUnits == Units.mm)
                                    ScaleFactor = 0.007;
                                GcadBlockReference blockReference = InsertBlock(obj, numberBlockPath, new double[3]
                                {
                  Gh.PointList[index].X,
                  Gh.PointList[index].Y,
                  Gh.PointList[index].Z
                                }, 0.0);
                                if (blockReference != null)
                                    blockReference.ScaleEntity(blockReference.InsertionPoint, ScaleFactor);
                                SetupAttribs(blockReference, atrybuty0);
                            }
                        }
                    }
                    if (Globals.CalculationData.Count > 2)
                    {
                        int index = 1;
                        // Total flow and pressure are taken from the row just after the last
                        // SOURCE row among the inner rows. If there is no SOURCE row, they come
                        // from row 2.
                        for (int i = 1; i < Globals.CalculationData.Count - 1; ++i)
                        {
                            if (Globals.CalculationData[i].ElemetType == ElemetType.Source)
                                index = i;
                        }
                        Globals.TotalQ = Globals.CalculationData[index + 1].TotalQ;
                        Globals.TotalP = Globals.CalculationData[index + 1].PpStart;
                    }
                }
            }
            if (mode == 0 || mode == 1 || mode == 2)
            {
                // If mode 6 did not fill PipeList, pipe DNs are collected here from the joined
                // graph. This is done only for modes 1 and 2.
                if (connectGh.PipeList.Count == 0)
                {
                    double x1 = 0.0;
                    double y1 = 0.0;
                    double x2 = 0.0;
                    double y2 = 0.0;
                    for (int index1 = 0; index1 < connectGh.PointList.Count; ++index1)
                    {
                        try
                        {
                            for (int index2 = 0; index2 < connectGh.slistEl[index1].Count; ++index2)
                            {
                                x1 = connectGh.PointList[index1].X;
                                y1 = connectGh.PointList[index1].Y;
                                x2 = connectGh.slistEl[index1][index2].X;
                                y2 = connectGh.slistEl[index1][index2].Y;
                                if (mode == 1 || mode == 2)
                                {
                                    double dn = GetDN(obj, bl, x1, y1, x2, y2);
                                    double z = GetZ(obj, bl, x1, y1, x2, y2);
                                    if (dn != 0.0)
                                    {
                                        connectGh.slistEl[index1][index2].DN = dn;
                                        connectGh.PipeList.Add(new DataStructure.Line(x1, y1, x2, y2, dn, obj.ActiveDocument.Name, z));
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
                    connectGh.SP_old(Globals.SourceID, sprinklerType);
                    DrawCircle(obj, connectGh);
                }
                if (mode == 1 || mode == 2)
                {
                    connectGh.SP(Globals.SourceID, sprinklerType);
                    if (mode == 2)
                        DrawCircle(obj, connectGh);
                }
                if (mode == 0 || mode == 2)
                {
                    // The leader colour follows the sprinkler type: ESFR is green, CMSA is cyan,
                    // and "rozp" is red. A type string that contains several of these gets several
                    // leaders.
                    if (sprinklerType.Contains("ESFR"))
                        MakeLeader(obj, connectGh, GCAD_COLOR.gcGreen);
                    if (sprinklerType.Contains("CMSA"))
                        MakeLeader(obj, connectGh, GCAD_COLOR.gcCyan);
                    if (sprinklerType.Contains("rozp"))
                        MakeLeader(obj, connectGh, GCAD_COLOR.gcRed);
                }
            }
            string str1 = "GPD...END ";
            now = DateTime.Now;
            Print(str1 + now.ToString());
        }
    }
}
