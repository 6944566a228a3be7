/*
 * Builds a pipe network graph from the active AutoCAD drawing over COM and runs a sprinkler
 * calculation on it. GPD_2 selects LINE entities on the given pipeline layers and turns their ends
 * and their mutual crossings into one deduplicated vertex list. It then passes each line's
 * vertices, with their distance along that line, to a Gh object through AddPointsToGh. Block
 * inserts read by AnalizeBlock supply pipe diameters and elevations for graph edges. The mode
 * argument picks which Gh calculation, circle drawing and leader markers follow, and the drawing
 * name and SourceID are written to the shared Globals.
 */
using AutoCAD;
using Bridge;
using DataStructure;
using Globals = DataStructure.Globals;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Translator;

namespace TallaRio
{
    public partial class commCAD : IBridgeCAD
    {
        #region SP

        /// <summary>
        /// The mode value picks the follow-up. 0 runs SP_old, draws circles and adds leaders. 1
        /// looks up DN and runs SP. 2 looks up DN, runs SP, draws circles and adds leaders. Any
        /// other value only builds the graph.
        /// </summary>
        public void GPD_2(List<string> pipelineLayers, List<string> sprinklersLayers, string sprinklerType, int mode = 0)
        {
            // The matching END line is printed only when the method finishes normally, not after
            // any early return.
            Print("GPD..." + DateTime.Now.ToString());

            // ListPoint holds unique vertices whose IDs equal their index at creation. ListLine
            // keeps every selected line, including lines that share ends.
            List<Vertices> ListPoint = new List<Vertices>();
            List<Line> ListLine = new List<Line>();

            AcadApplication acadApp =
                Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            AcadSelectionSet acadSelSet = null;

            // The filter is one OR group of four-entry AND groups, each AND group being object
            // type LINE plus one layer. Two layers give 2*4+2 = 10 entries: index 0 is "<OR", 1–4
            // and 5–8 are the AND blocks, and 9 is "OR>".
            int ElementCount = pipelineLayers.Count * 4 + 2;
            short[] FilterType = new Int16[ElementCount];
            object[] FilterData = new object[ElementCount];

            FilterType[0] = (short)-4;
            FilterData[0] = "<OR";		// Start OR block 

            FilterType[ElementCount - 1] = (short)-4;
            FilterData[ElementCount - 1] = "OR>"; // End OR

            //Start set filter data
            int lk = 0;
            // The step of four means lk advances once per layer and ends equal to
            // pipelineLayers.Count.
            for (int i = 1; i < ElementCount - 1; i += 4)
            {
                FilterType[i] = (short)-4;
                FilterData[i] = "<AND";			// Start AND block
                FilterType[i + 1] = (short)0;	// Filter by object
                FilterData[i + 1] = "LINE";	// type: LINE
                FilterType[i + 2] = (short)8;		// Filter by layer
                FilterData[i + 2] = pipelineLayers[lk];	// layer name
                FilterType[i + 3] = (short)-4;
                FilterData[i + 3] = "AND>";		// End AND block

                lk++;
            }

            //End set filter data

            int SourceID = 0;

            // acadApp is null when the active object is not an AcadApplication. With no
            // application or document the method throws instead of returning quietly.
            if (acadApp != null && acadApp.ActiveDocument != null)
            {
                // The drawing name is published to the shared Globals for later stages.
                Globals.DwgName = acadApp.ActiveDocument.Name;

                try
                {

                    // Brings the CAD window to the front before the selection is made.
                    Interaction.AppActivate(acadApp.Caption);

                    //Content
                    acadSelSet = acadApp.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetLine");
                    acadSelSet.Clear();
                    // acSelectionSetAll with the filter takes every matching entity in the
                    // drawing, with no user picking.
                    acadSelSet.Select(AcSelect.acSelectionSetAll, null, null, FilterType, FilterData);
                    // With no pipes the set is deleted and the method returns, so no graph,
                    // SourceID or markers are produced.
                    if (acadSelSet.Count == 0) { acadSelSet.Delete(); return; }

                    // Later passes read each line's XY ends from punkty by the same index i used
                    // with acadSelSet.Item(i). The Z slot of punkty is never filled and stays 0.
                    int cc = acadSelSet.Count;

                    //zdefiniowanie dwumierzonej tablicy typu Point 
                    //pierwszy indeks to id liniHe
                    //@2 to liczba punktów 
                    //@3 to ilość współrzędnych
                    double[,,] punkty = new double[cc, 2, 3];

                    Print("Liczba przewodów: " + cc.ToString());

                    AcadLine acadLayer = null;

                    for (int i = 0; i < cc; i++)
                    {
                        acadLayer = acadSelSet.Item(i) as AcadLine;

                        // The ID is taken from ListPoint.Count before the duplicate check. An
                        // added vertex therefore gets the next free index, while a dropped
                        // duplicate leaves the count, and so the next ID, unchanged.
                        Vertices P1 = new Vertices(
                            ListPoint.Count,
                            acadLayer.StartPoint[0],
                            acadLayer.StartPoint[1],
                            acadLayer.StartPoint[2],
                            acadApp.ActiveDocument.Name);

                        P1.Handle = acadLayer.Handle;

                        ListLine.Add(new Line(acadLayer.StartPoint[0], acadLayer.StartPoint[1], acadLayer.EndPoint[0], acadLayer.EndPoint[1], acadLayer.Layer, acadLayer.Handle, acadApp.ActiveDocument.Name));

                        if (!CheckPointExist(ListPoint, P1))
                        {
                            ListPoint.Add(P1);
                        }

                        // P2 is built after P1 may have been added, so its ID reflects the updated
                        // count.
                        Vertices P2 = new Vertices(
                            ListPoint.Count,
                            acadLayer.EndPoint[0],
                            acadLayer.EndPoint[1],
                            acadLayer.EndPoint[2],
                            acadApp.ActiveDocument.Name);
                        P2.Handle = acadLayer.Handle;

                        if (!CheckPointExist(ListPoint, P2))
                        {
                            ListPoint.Add(P2);
                        }
                        punkty[i, 0, 0] = acadLayer.StartPoint[0];
                        punkty[i, 0, 1] = acadLayer.StartPoint[1];
                        punkty[i, 1, 0] = acadLayer.EndPoint[0];
                        punkty[i, 1, 1] = acadLayer.EndPoint[1];
                    }//end foreach

                    //sprawdzenie przecięcia obiektów
                    int findP = 0;
                    for (int i = 0; i < cc; i++)
                    {
                        // Because j starts at i and i == j is skipped, each unordered pair is
                        // tested once; for example, 4 lines give 6 pairs.
                        for (int j = i; j < cc; j++)
                        {

                            if (i != j)
                            {
                                double[] Q1_Xcs = new double[2] { punkty[i, 0, 0], punkty[i, 0, 1] };
                                double[] Q2_Xcs = new double[2] { punkty[i, 1, 0], punkty[i, 1, 1] };
                                double[] Q3_Xcs = new double[2] { punkty[j, 0, 0], punkty[j, 0, 1] };
                                double[] Q4_Xcs = new double[2] { punkty[j, 1, 0], punkty[j, 1, 1] };

                                // Intersect is a 2D test on the stored ends. Only when it passes
                                // is CAD asked, through IntersectWithLine, for the actual point
                                // with Z, and null means no point was found.
                                if (Intersect(Q1_Xcs, Q2_Xcs, Q3_Xcs, Q4_Xcs))
                                {
                                    double[] WSC_XYZ = IntersectWithLine(acadApp,
                                        acadSelSet.Item(i) as AcadLine,
                                        acadSelSet.Item(j) as AcadLine
                                        );

                                    if (WSC_XYZ != null)
                                    {
                                        findP++;

                                        // A crossing becomes an Other vertex. If it coincides with
                                        // an existing line end, CheckPointExist keeps the earlier
                                        // vertex and its type.
                                        Vertices P = new Vertices(ListPoint.Count, WSC_XYZ[0], WSC_XYZ[1], WSC_XYZ[2], acadApp.ActiveDocument.Name, ElemetType.Other);

                                        if (!CheckPointExist(ListPoint, P))
                                        {
                                            ListPoint.Add(P);
                                        }

                                        Print("Punkt przecięcia: " + findP.ToString() + " - " + WSC_XYZ[0].ToString() + ";" + WSC_XYZ[1].ToString());
                                    }

                                }
                            }
                        }
                    }



                    //warstwa tryskacz
                    SourceID = AddBlocks(ListPoint, acadApp, sprinklersLayers);
                    // AddBlocks runs on ListPoint with the sprinkler layers before the Gh is
                    // built. Its SourceID is stored globally and passed to the SP or SP_old call
                    // below.
                    Globals.SourceID = SourceID;
                    Print("sourceID " + SourceID);

                    //tworze obiekt klasy Gh

                    Gh SP = new Gh(ListPoint);
                    // jakas zmienna tymczasowa przekazuje punkty dzielone przez zawory i opornice, do obliczania długości odcinków
                    Gh SP_temp = new Gh(ListPoint);

                    //Przekazuję linie do dalszych obliczeń
                    SP.LineList = ListLine;

                    //pętla po ciągach przewodów

                    for (int i = 0; i < cc; i++)
                    {
                        // A failed COM lookup skips only that one line.
                        try
                        {
                            acadLayer = acadSelSet.Item(i) as AcadLine;
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex.Message);
                            continue;
                        }

                        double[] t1 = acadLayer.StartPoint;
                        double[] t2 = acadLayer.EndPoint;

                        foreach (var punkt in ListPoint)
                        {
                            double[] tp3 = new double[3] { punkt.X, punkt.Y, punkt.Z };

                            // Every vertex lying on the line gets that line's handle. A vertex on
                            // several lines ends up with the handle of the last such line in
                            // selection order.
                            if (IntersectWithPoint(t1, t2, tp3))
                            {
                                punkt.Handle = acadLayer.Handle;
                            }
                        }
                    }






                    // mając konpletny zbiór wierzchołków rozdziele śrubunki i zawory
                    for (int i = 0; i < cc; i++)
                    {
                        // The segment is rebuilt from the stored XY with Z set to 0, while the
                        // tested vertex keeps its own Z.
                        double[] t1 = new double[3] { punkty[i, 0, 0], punkty[i, 0, 1], 0 };
                        double[] t2 = new double[3] { punkty[i, 1, 0], punkty[i, 1, 1], 0 };

                        List<Vertices> points_temp = new List<Vertices>();

                        foreach (var punkt in ListPoint)
                        {

                            double[] tp3 = new double[3] { punkt.X, punkt.Y, punkt.Z };
                            if (IntersectWithPoint(t1, t2, tp3))
                            {
                                // The copy keeps the original ID, Type and W, so AddPointsToGh
                                // receives per-line copies that refer to the shared vertex, each
                                // carrying the handle of this line.
                                Vertices p = new Vertices(punkt.ID, punkt.X, punkt.Y, punkt.Z, acadApp.ActiveDocument.Name, ElemetType.Other);
                                p.Type = punkt.Type;
                                p.W = punkt.W;
                                p.Handle = acadSelSet.Item(i).Handle;
                                // LocalDistance is measured from the line's start; for example,
                                // start (0,0,0) and vertex (3,4,0) give 5.
                                p.LocalDistance = GetDistance3D(t1, tp3);
                                points_temp.Add(p);
                                Print("Punkt na prostej " + i.ToString() + " -> " + tp3[0] + "; " + tp3[1]);
                            }

                        }

                        // Called once per line with all vertices found on it, including both ends
                        // and any crossings.
                        AddPointsToGh(SP, points_temp);


                    }// po segmentach

                    //dodaję wszystko do poziomu SP

                    //tymczasowe zmienne pomocnicze DN
                    double X1 = 0, Y1 = 0, X2 = 0, Y2 = 0;

                    //nowa wersja wydajniejszego wyszukiwania bloków

                    List<Block> blocks = new List<Block>();
                    AcadSelectionSet blockSelSet = null;
                    short[] BlockFilterType = new Int16[1];
                    object[] BlockFilterData = new object[1];
                    // The filter catches every block insert in the drawing, on any layer.
                    BlockFilterType[0] = (short)0;	// Filter by object
                    BlockFilterData[0] = "INSERT";	// type: INSERT

                    blockSelSet = acadApp.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetBlockList");
                    blockSelSet.Clear(); //tu się dobrze załatwia, bo ma nazić poprawnie dane
                    blockSelSet.Select(AcSelect.acSelectionSetAll, null, null, BlockFilterType, BlockFilterData);

                    // AnalizeBlock fills blocks, and GetDN and GetZ later search this list rather
                    // than the drawing.
                    AnalizeBlock(null, blockSelSet, blocks, acadApp.ActiveDocument.Name);

                    try
                    {
                        // The block set is removed right after analysis, and a failure here is
                        // only logged.
                        if (blockSelSet != null) blockSelSet.Delete();
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex.Message);
                    }
                    //koniec nowy algorytm

                    for (int i = 0; i < SP.PointList.Count; i++)
                    {
                        try
                        {
                            // slistEl is read with the same index as PointList. An exception for
                            // one vertex is logged and the loop moves on to the next vertex.
                            for (int j = 0; j < SP.slistEl[i].Count; j++)
                            {

                                X1 = SP.PointList[i].X;
                                Y1 = SP.PointList[i].Y;

                                X2 = SP.slistEl[i][j].X;
                                Y2 = SP.slistEl[i][j].Y;

                                // DN and Z are looked up only in mode 1 or 2; in other modes this
                                // loop only reads coordinates.
                                if (mode == 1 || mode == 2) //5/1/19 - tylko w porzypadku zraszaczy wodnych liczę DN
                                {
                                    double DN = GetDN(
                                        acadApp,
                                        blocks,
                                        X1, Y1, X2, Y2, "", "");

                                    double Z = GetZ(
                                        acadApp,
                                        blocks,
                                        X1, Y1, X2, Y2, "", "");

                                    // Edges for which DN is 0 keep their DN unset and get no entry
                                    // in PipeList.
                                    if (DN != 0)
                                    {
                                        SP.slistEl[i][j].DN = DN;
                                        SP.PipeList.Add(new Line(X1, Y1, X2, Y2, DN, acadApp.ActiveDocument.Name, Z));
                                    }


                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex.Message);
                        }

                    }

                    //26/11/2019 moduły dla nowych markerów
                    //obecnie skopane dosyć mocno SP_old() i dodane mode=1 - SP()
                    if (mode == 0)
                    {
                        // Mode 0 uses the SP_old calculation and always draws circles afterwards.
                        SP.SP_old(SourceID, sprinklerType);

                        DrawCircle(acadApp, SP);
                    }

                    if (mode == 1 || mode == 2)
                    {
                        SP.SP(SourceID, sprinklerType);

                        if (mode == 2)
                        {
                            DrawCircle(acadApp, SP);
                        }
                    }

                    //dodanie wskaźników w rozpływie dla hydroponii
                    if (mode == 0 || mode == 2)
                    {
                        //rozszerzenie markerów o info
                        if (sprinklerType.Contains("ESFR")) MakeLeader(acadApp, SP, ACAD_COLOR.acGreen);
                        // Contains is case-sensitive and the three tests are independent, so a
                        // type containing two of the markers gets two sets of leaders.
                        if (sprinklerType.Contains("CMSA")) MakeLeader(acadApp, SP, ACAD_COLOR.acCyan);
                        if (sprinklerType.Contains("rozp")) MakeLeader(acadApp, SP, ACAD_COLOR.acRed);
                    }


                    // The line set is removed at the end so its name is free on the next call.
                    acadSelSet.Clear();
                    acadSelSet.Delete();


                }
                catch (Exception ex)
                {
                    // Any failure inside the block is logged, the line set is deleted if it was
                    // created, and the method returns without rethrowing or printing END.
                    logger.Error(ex.Message);

                    try
                    {
                        if (acadSelSet != null) acadSelSet.Delete();
                    }
                    catch (Exception ex2)
                    {
                        logger.Error(ex2.Message);
                    }
                    return;
                }

            }
            else
            {
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
            }

            Print("GPD...END " + DateTime.Now.ToString());
        }

        #endregion

    }
}
