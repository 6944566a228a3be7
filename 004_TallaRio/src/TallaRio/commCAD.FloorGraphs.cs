/*
 * Builds a pipe network for every floor from the lines and block inserts of its drawing, then runs
 * one of four jobs on that network. GPD walks the floors in order and opens each floor's DWG when
 * it has one. On each floor it reads the LINE entities on the pipeline layers and turns their ends
 * and crossings into a vertex list. It then has AddBlocks add sprinklers and the source, links
 * vertices to lines inside a Gh object, and marks risers. The mode then selects the job: 0 resizes
 * pipes and removes outlying blocks, 1 runs CalculateV, 2 measures the suction pipe, and 3 writes
 * bill-of-materials rows to Globals.BomList.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AutoCAD;

using Bridge;
using DataStructure;
using Globals = DataStructure.Globals;

using Translator;
using Microsoft.VisualBasic;
using Microsoft.CSharp;

namespace TallaRio
{
    public partial class commCAD : IBridgeCAD
    {
        public void GPD(List<string> pipelineLayers, List<string> sprinklersLayers, ProjectData pd, Sections s = null, int mode = 0)
        {
			// Globals.TotalV is reset once per call, before any floor is processed.
			Globals.TotalV = 0;
            // errorFile stays empty until mode 2 finds a suction pipe of positive length. From
            // then on, the next floor iteration reopens that drawing and ends the method.
            string errorFile = "";


			Print("GPD..." + DateTime.Now.ToString());
			// errorList is cleared at the start so that only messages from this run remain. Mode 2
			// adds to it when no source or pump is found.
			errorList.Clear();
			// A Gh object is added to this list for each floor that gets through the try block.
			List<Gh> ghListCAD = new List<Gh>();


            // iteracja po kondygnacjach
            foreach (Floor floor in DataStructure.Globals.FloorItems.FloorList)
            {
                // Both selection sets are declared outside the try block so that the catch handler
                // can delete whichever of them were created.
                AcadSelectionSet ssetObj = null;
                AcadSelectionSet ssetBlock = null;

				// Globals.H takes the floor's DefaultPipelineOrdinate before any drawing work on
				// this floor.
				DataStructure.Globals.H = floor.DefaultPipelineOrdinate;
                //KK: kondygnacja moze byc jednym plikiem dwg przelacz na plik dwg dla kondygnacji


                if (floor.DwgFile != String.Empty)
                {
                    // A floor with an empty DwgFile keeps working on whatever drawing is currently
                    // active.
                    OpenFile(floor.DwgFile);
                }

                // In mode 2 this check runs only after the next floor's file has been opened. It
                // waits three seconds, reopens the drawing where the suction pipe was measured,
                // and returns. As a result, the remaining floors are never processed.
                if(errorFile != "" && mode == 2)
                {
                    System.Threading.Thread.Sleep(3000);
                    OpenFile(errorFile);
                    return;
                }


                try
                {
                    // Marshal.GetActiveObject attaches to the already running CAD instance
                    // registered under CAD_COM_LIBRARY. The as cast yields null when the object is
                    // not an AcadApplication.
                    AcadApplication acApp = System.Runtime.InteropServices.Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

                    List<Riser> risers = new List<Riser>();
                    List<List<Riser>> risersList = new List<List<Riser>>();
                    // The riser list is used here only to place a missing source block at the
                    // first riser. Risers are read again later to tag graph vertices.
                    risers = GetRisers();

                    //sprawdz czy plik zrodla istnieje, jesli nie to vadd

                    List<Armature> armatureList = GetBlocksList(false);
                    // A source counts as present when any block from GetBlocksList(false) has a
                    // Dwg name containing "ource".
                    bool sourceAvailable = false;
                    foreach (Armature armature in armatureList)
                    {                        
                        if (armature.Dwg.Contains("ource"))
                        {
                            sourceAvailable = true;
                            break;
                        }
                    }
                    // A source block is inserted only when none exists and at least one riser
                    // gives an insertion point.
                    if (!sourceAvailable && risers.Count > 0)
                    {
                        // The block file name is the configured DWG path for the source block
                        // name, followed by "100.dwg".
                        string dwgName = configData.GetDWGPath(configData.GetSourceBlockName()) + "100" + ".dwg";
                        double[] iPt;

                        // The insertion point takes the first riser's X and Y, with Z set to 0.
                        iPt = new double[3] { risers[0].X, risers[0].Y, 0};

                        // The inserted source is put on its own layer by making that layer active
                        // before InsertBlock.
                        SetActiveLayer("LIFEcad_spr_Source_armatura");

                        acApp.ActiveDocument.ModelSpace.InsertBlock(iPt, dwgName, 0.00001, 0.00001, 1, 0);

                    }

                    // Later drawing output in this method goes to the description layer of the
                    // current section.
                    SetActiveLayer(configData.GetDescriptionLayer(Globals.CurrentSectionName));


                    List<DataStructure.Vertices> vlist = new List<DataStructure.Vertices>();

					// blist receives vertices from AnalizeBlock and is then used to reject
					// crossing points that fall inside blocks.
					List<DataStructure.Vertices> blist = new List<DataStructure.Vertices>();
					// blockNames is filled by AnalizeBlock and later passed to AdjustDiameter,
					// CalculateV, GetDN, GetFittingsBOM and the block part of the BOM.
					List<DataStructure.Block> blockNames = new List<DataStructure.Block>();
					
					List<DataStructure.Line> LineList = new List<DataStructure.Line>();

                    // ob and og form a DXF filter with group code 0 (entity type) equal to
                    // "INSERT", which selects every block reference in the drawing.
                    short[] ob = new short[1];
                    object[] og = new object[1];

                    ob[0] = 0;
                    og[0] = "INSERT";

                    // The line filter needs four entries per layer plus an opening "<OR" and a
                    // closing "OR>". For two layers, cPL = 2*4+2 = 10: index 0 is "<OR", 1–4 and
                    // 5–8 are the two AND groups, and 9 is "OR>".
                    int cPL = pipelineLayers.Count * 4 + 2;
                    short[] oj = new short[cPL];
                    object[] og2 = new object[cPL];

                    oj[0] = -4;
                    og2[0] = "<OR";
                    oj[cPL - 1] = -4;
                    og2[cPL - 1] = "OR>";

                    int k = 0;
                    // Each AND group pairs group code 0 = "LINE" with group code 8 (layer) = one
                    // pipeline layer. The result therefore selects LINE entities on any of the
                    // given layers. k advances one layer per group of four slots.
                    for (int i = 1; i < cPL - 1; i = i + 4)
                    {
                        oj[i] = -4;
                        og2[i] = "<AND";
                        oj[i + 1] = 0;
                        og2[i + 1] = "LINE";
                        oj[i + 2] = 8;
                        og2[i + 2] = pipelineLayers[k];
                        oj[i + 3] = -4;
                        og2[i + 3] = "AND>";
                        k++;
                    }

                    int sourceID = -1;

                    if (acApp == null || acApp.ActiveDocument == null)
                    {
                        throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
                    }
                    // AppActivate brings the CAD window, found by its caption, to the foreground
                    // before the selections are made.
                    Microsoft.VisualBasic.Interaction.AppActivate(acApp.Caption);

                    //Tworzenie selection setu (grup) obiektów wg filtru.
                    ssetObj = acApp.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetLine");
                    // Selection set names must be unique in the document, so both sets are created
                    // under fixed names and then cleared.
                    ssetBlock = acApp.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetBlockLoop");

                    ssetObj.Clear();
                    ssetBlock.Clear();

                    ssetObj.Select(AcSelect.acSelectionSetAll, null, null, oj, og2);//acSelectionSetAll- zaznacz wszystkie obiekty
                    ssetBlock.Select(AcSelect.acSelectionSetAll, null, null, ob, og);//acSelectionSetAll- zaznacz wszystkie obiekty
                    // Block analysis runs before the line check, so blist and blockNames are
                    // already filled even when no pipes are found.
                    AnalizeBlock(blist, ssetBlock, blockNames, Globals.DwgName);
                    // A floor without pipe lines ends the whole method, not just this floor. The
                    // method first deletes the line set and reopens the first floor's drawing.
                    if (ssetObj.Count == 0)
                    {
                        ssetObj.Clear();
                        ssetObj.Delete();
                        OpenFile(pd.FloorItems.FloorList[0].DwgFile);
                        return;
                    }
                    
                    int selSize = ssetObj.Count;
					// poz keeps a flattened copy of every line as [line index, end, coordinate].
					// End 0 is the start point and end 1 is the end point, and Z is forced to 0
					// for the 2D crossing tests.
					double[,,] poz = new double[selSize, 2, 3];

					Print("Liczba przewodów: " + selSize);

					AcadLine en = null;

                    //pobranie wierzchołków przewodów
                    for (int i = 0; i < selSize; i++)
                    {
                        en = ssetObj.Item(i) as AcadLine;
                        // Vertex IDs are taken from vlist.Count before the add, so each stored
                        // vertex's ID equals its position in vlist. A duplicate that is discarded
                        // does not use up an ID.
                        Vertices startVertex = new Vertices(vlist.Count, en.StartPoint[0], en.StartPoint[1], en.StartPoint[2], Globals.DwgName);
                        startVertex.Handle = en.Handle;
                        // Only the start vertex gets a PType here. It is Collectors when the
                        // line's layer contains "_kolektory" and Distribution otherwise. The end
                        // vertex's PType is left as constructed.
                        if (en.Layer.Contains("_kolektory"))
                        {
                            startVertex.PType = PipeType.Collectors;
                        }
                        else
                        {
                            startVertex.PType = PipeType.Distribution;
                        }

                        // Every selected line goes into LineList with its layer and handle,
                        // whether or not its end points were new. The list is handed to the graph
                        // afterwards.
                        LineList.Add(new DataStructure.Line(en.StartPoint[0], en.StartPoint[1], en.EndPoint[0], en.EndPoint[1], en.Layer, en.Handle, DataStructure.Globals.DwgName));

                        // CheckPointExist decides whether an equal point is already in vlist. Only
                        // new points are added, so lines sharing an end share one vertex.
                        if (!CheckPointExist(vlist, startVertex))
                        {
                            vlist.Add(startVertex);
                        }


                        Vertices endVertex = new Vertices(vlist.Count, en.EndPoint[0], en.EndPoint[1], en.EndPoint[2], Globals.DwgName);
                        endVertex.Handle = en.Handle;

                        if (!CheckPointExist(vlist, endVertex))
                        {
                            vlist.Add(endVertex);
                        }

                        //xyz
                        poz[i, 0, 0] = en.StartPoint[0];
                        poz[i, 0, 1] = en.StartPoint[1];
                        poz[i, 0, 2] = 0;

                        poz[i, 1, 0] = en.EndPoint[0];
                        poz[i, 1, 1] = en.EndPoint[1];
						poz[i, 1, 2] = 0;

					}

                    int noI = 0;

                    //punkty przecięcia przewodów

                    for (int i = 0; i < selSize; i++)
                    {
                        // j starts at i and skips i == j, so each unordered pair of lines is
                        // tested once: selSize*(selSize-1)/2 tests in total.
                        for (int j = i; j < selSize; j++)
                        {
                            try
                            {
                                if (i == j)
                                    continue;
                                    double[] p1 = new double[2] { poz[i, 0, 0], poz[i, 0, 1] };
                                    double[] p2 = new double[2] { poz[i, 1, 0], poz[i, 1, 1] };

                                    double[] p3 = new double[2] { poz[j, 0, 0], poz[j, 0, 1] };
                                    double[] p4 = new double[2] { poz[j, 1, 0], poz[j, 1, 1] };

                                    // Intersect works on the flattened copies. Only pairs that
                                    // pass it are sent to IntersectWithLine on the actual CAD
                                    // entities to get the crossing point.
                                    if (Intersect(p1, p2, p3, p4))
                                    {

                                        AcadLine en1 = ssetObj.Item(i) as AcadLine;
                                        AcadLine en2 = ssetObj.Item(j) as AcadLine;

                                        double[] p = IntersectWithLine(acApp, en1, en2);

                                        // A null result, or an array shorter than two, means the
                                        // CAD call gave no usable point.
                                        if (p != null && p.Length > 1)
                                        {
                                            noI++;
                                            // Crossing vertices are created as ElemetType.Other.
                                            // Their ID again equals the list count at creation.
                                            Vertices v = new Vertices(vlist.Count, p[0], p[1], p[2], Globals.DwgName, ElemetType.Other);
                                            //Sprawdzenie czy punkt należy do bloku
                                            bool inBlock = CheckPointInLoopList(ref blist, v.X, v.Y);

                                            // A crossing is kept only when it is new and does not
                                            // lie inside any block listed in blist. Crossings
                                            // inside blocks therefore never become vertices.
                                            if (!CheckPointExist(vlist, v) && !inBlock)
                                            {
                                                // A failure on one pair is logged and printed, and
                                                // the pair loop goes on with the next pair.
                                                vlist.Add(v);
                                            }
                                        }
                                    }
                            }


                            catch (System.Exception e)
                            {
                                logger.Error("Punkt przecięcia:" + e.Message);
                                Print(e.Message);
                            }
                        }
                    }

                    //tryskacze i źródło zasilania
                    sourceID = AddBlocks(vlist, acApp, sprinklersLayers, mode);
                    Globals.SourceID = sourceID;

					Print("sourceID " + sourceID);


					//tworzenie grafu hydraulicznego
					Gh gh = new Gh(vlist);
					// The graph is built from the complete vertex list, so every vertex added
					// above, including blocks, is present before any lines are linked.
					gh.LineList = LineList;

                    // przypisanie przewodow do vertexow - jednym przewodem mogą być połączone 2 vertexy
                    // wykrywanie typu punktu (Fitting, Sprinkler, Boundary, Source, Pump lub Head Loss) nakladka na port block
                    for (int i = 0; i < selSize; i++)
                    {
                        en = ssetObj.Item(i) as AcadLine;

                        double[] p1 = en.StartPoint;
                        double[] p2 = en.EndPoint;

                        foreach (DataStructure.Vertices v in vlist)
                        {
                            double[] p3 = { v.X, v.Y, v.Z };

                            if (IntersectWithPoint(p1, p2, p3))
                            {
                                v.Handle = en.Handle;
                            }
                        }
                    }

                    // For each line, this pass collects copies of all vertices lying on it. Each
                    // copy carries the line's handle, its layer-based PType and LocalDistance, the
                    // 3D distance from the line's flattened start point. AddPointsToGh then
                    // receives that group for the line.
                    for (int i = 0; i < selSize; i++)
                    {
                        en = ssetObj.Item(i) as AcadLine;
                        double[] p1 = new double[3] { poz[i, 0, 0], poz[i, 0, 1], 0 };
                        double[] p2 = new double[3] { poz[i, 1, 0], poz[i, 1, 1], 0 };

                        List<DataStructure.Vertices> vl = new List<DataStructure.Vertices>();
                        foreach (DataStructure.Vertices v in vlist)
                        {
                            double[] p3 = { v.X, v.Y, v.Z };

                            if (IntersectWithPoint(p1, p2, p3))
                            {
                                DataStructure.Vertices vp = null;
                                vp = new DataStructure.Vertices(v.ID, v.X, v.Y, v.Z, Globals.DwgName, ElemetType.Other)
                                {
                                    Type = v.Type,
                                    W = v.W,
                                    Handle = en.Handle,
                                    LocalDistance = GetDistance3D(p1, p3)
                                };

                                // The two layer tests run independently. On a layer matching
                                // neither, the copy keeps the PType set by its constructor.
                                if (en.Layer.Contains("_kolektory"))
                                {
                                    vp.PType = PipeType.Collectors;
                                }
                                if (en.Layer.Contains("_rozdzielcze"))
                                {
                                    vp.PType = PipeType.Distribution;
                                }
                                vl.Add(vp);
                            }
                        }
                        AddPointsToGh(gh, vl);
                    }

                    // DeleteLeader runs once the graph is built, before the line selection set is
                    // released.
                    DeleteLeader(acApp);

					ssetObj.Clear();
					// Deleting the named set frees "LifeCADSelectionSetLine", which is added again
					// when the next floor is processed.
					ssetObj.Delete();

                    // risersList only ever holds the single list read here, so the outer loop runs
                    // once.
                    risersList.Add(GetRisers());

                    foreach(List<Riser> risersforSection in risersList)
                    {
                        foreach (Riser riser in risersforSection)
                        {
                            foreach (DataStructure.Vertices v in gh.PointList)
                            {
                                // A graph vertex takes a riser's EType when both lie in the same
                                // drawing and their X and Y each differ by less than 0.00001.
                                if (v.DWG == riser.Dwg && Math.Abs(v.X-riser.X) < 0.00001 && Math.Abs(v.Y - riser.Y) < 0.00001)
                                {
                                    v.EType = riser.EType;
                                }
                            }
                        }
                    }

                    ghListCAD.Add(gh);


                    if (mode == 0)
                    {
                        // Mode 0 adjusts diameters starting from the source vertex. It then
                        // removes blocks on the current section's sprinkler layer that lie outside
                        // the installation.
                        AdjustDiameter(sourceID, gh, s, blockNames);
                        RemoveBlockOutsideOfInstallation(gh, acApp, $"LIFEcad_spr_{Globals.CurrentSectionName}_tryskacze");
                    }

                    if (mode == 1)
                    {
                        CalculateV(acApp, gh, blockNames, sourceID, s, pd);
                        // After CalculateV, mode 1 switches back to the first floor's drawing, and
                        // the next floor iteration opens its own file again.
                        OpenFile(pd.FloorItems.FloorList[0].DwgFile);
                    }

                    if (mode == 2)
                    {
                        int pump = -1;

                        // The user is asked to pick the pump. The picked point becomes a temporary
                        // vertex with ID -1, and GetPointID looks it up in vlist.
                        double[] point = GetBlockInsertPoint("Wskaż pompę do której prowadzi przewód ssawny.");
                        Vertices v = new Vertices(-1, point[0], point[1], point[2], acApp.ActiveDocument.Name, ElemetType.Other);

                        pump = GetPointID(vlist, v);
                        GetSourceCount(blockNames);



						// Without a source, the suction pipe length is set to 0 and the missing
						// source is reported.
						if (sourceID < 0)
						{
							errorList.Add("Nie znaleziono źródła");
							Print("Nie znaleziono źródła");
                            Globals.LengthSuctionPipe = 0;
                        }

                        // A missing pump, or a pump not connected to the network, gives a length
                        // of 0. The drawing saved by an earlier floor, if any, is reopened.
                        if (pump < 0)
                        {
                            errorList.Add("Nie znaleziono pompy lub połączenia z pompą");
                            Print("Nie znaleziono pompy lub połączenia z pompą");
                            Globals.LengthSuctionPipe = 0;
                            if (errorFile != "")
                            {
                                OpenFile(errorFile);
                            }
                        }
                        else
                        {
                            logger.Info("ShortestPathsLengthPointToPoint");
                            // gh.B is called with the pump ID before the point-to-point length is
                            // requested.
                            gh.B(pump);
                            string path = "";
                            // The length of the path from the pump to the source is divided by
                            // 1000 before it is stored. The call also gets the suction pipe DN,
                            // and path receives a text description of the route.
                            Globals.LengthSuctionPipe = gh.SPLengthPointToPoint(pump, sourceID, ref path, true, Globals.DNSuctionPipe) / 1000;

                            if (Globals.LengthSuctionPipe > 0)
                            {
                                // A positive length stores this floor's drawing in errorFile. The
                                // check at the top of the loop then returns to this drawing on the
                                // next iteration.
                                errorFile = acApp.ActiveDocument.FullName;
                                OpenFile(errorFile);
                            }
                            else
                            {
                                if (errorFile != "")
                                {
                                    OpenFile(errorFile);
                                }
                            }
                        }
                    }

                        

                    //Wyplucie zestawieniea materialowego
                    if (mode == 3)
                    {
                        Print("GetBOM");

                        try
                        {
                            // Mode 3 deletes the block selection set first and only logs a failure
                            // to do so. It relies on blockNames, which has already been filled.
                            if (ssetBlock != null)
                                ssetBlock.Delete();
                        }
                        catch (Exception e)
                        {
                            logger.Error(e.Message);
                        }

						int SensorCount = 0;

						// CalculateV runs first so that GetDN can read diameters for every pipe
						// segment.
						CalculateV(acApp, gh, blockNames, sourceID, s, pd);

						foreach (DataStructure.Vertices v in gh.PointList)
						{
							int Hits = 0;
							string text = "DN ";
							Print("Proszę czekać...");
							// Each vertex is paired with every entry listed under its ID in
							// gh.slistEl. One pipe row is written per pair, and entries from
							// another drawing are skipped.
							foreach(DataStructure.Vertices pj in gh.slistEl[v.ID])
							{

								if (pj.DWG != v.DWG)
								{
									continue;
								}

								double dn = GetDN(acApp, blockNames, v.X, v.Y, pj.X, pj.Y);
								if (dn == 0)
								{
									Print("DN = 0");
								}
								
								Hits++;
								List<string> csvList = new List<string>();
								csvList.Add((Globals.BomList.Count + 1).ToString());
								csvList.Add(" Rura");

								int sectionID = 0;
								int MaxDN;
								// Pipe rows always use the first section. MaxDN has its "DN"
								// prefix removed before parsing: "DN80" gives 80, and a value that
								// does not parse gives 0.
								int.TryParse(pd.SectionItems.SectionList[sectionID].MaxDN.Replace("DN", ""), out MaxDN);

								DataStructure.PipeType pipeType = gh.GetPipeType(v.X, v.Y, pj.X, pj.Y);
								if (pipeType == DataStructure.PipeType.Distribution)
								{
                                    if(pd.SectionItems.SectionList[sectionID].DistributionPipesMaterial != null && pd.SectionItems.SectionList[sectionID].TypeOfPipelineJoin != null)
                                    {
                                        // Distribution pipes up to MaxDN use the primary material
                                        // and joint. Larger ones use the next material. For
                                        // example, with MaxDN "DN50" and dn = 65, the Next* values
                                        // are written.
                                        if(MaxDN >= dn)
                                        {
                                            csvList.Add(pd.SectionItems.SectionList[sectionID].DistributionPipesMaterial);
                                            csvList.Add(pd.SectionItems.SectionList[sectionID].TypeOfPipelineJoin);
                                        }
                                        else
                                        {
								            csvList.Add(pd.SectionItems.SectionList[sectionID].NextTypeOfPipelineMaterial);
								            csvList.Add(pd.SectionItems.SectionList[sectionID].NextTypeOfPipelineJoin);
                                        }
								    }
									else
									{
										// When the section lacks a material or joint, the row gets
										// these literal placeholder values instead.
										csvList.Add("-Stal");
										csvList.Add("-Schedule 10");
									}
								}
								else
								{
                                    if(pd.SectionItems.SectionList[sectionID].CollectorsPipesMaterial != null && pd.SectionItems.SectionList[sectionID].TypeOfPipelineColectorsJoin != null)
                                    {
                                        csvList.Add(pd.SectionItems.SectionList[sectionID].CollectorsPipesMaterial);
										csvList.Add(pd.SectionItems.SectionList[sectionID].TypeOfPipelineColectorsJoin);
                                    }
                                    else
                                    {
										csvList.Add("-Stal");
										csvList.Add("-Schedule 10");
                                    }
								}
								if (csvList.Count < 3)
								{
									csvList.Add("Stal");
								}
								if (csvList.Count < 4)
								{
									csvList.Add("Schedule 10");
								}
                                

								csvList.Add("DN" + dn);
								text = text + dn + "/";
								csvList.Add("m");
								if (text == "0")
								{
									Print("DN0");
								}
								// The length is taken between the two vertices' flattened
								// positions. It is converted by ConvertLengthByUnit, divided by
								// 1000, and written with two decimals.
								double[] p1 = new double[] { gh.PointList[pj.ID].X, gh.PointList[pj.ID].Y, 0 };
								double[] p2 = new double[] { gh.PointList[v.ID].X, gh.PointList[v.ID].Y, 0 };

								double length = GetDistance3D(p1, p2);

								csvList.Add(String.Format("{0:N2}", (ConvertLengthByUnit(length) / 1000).ToString("F2")));
								Globals.AddToBOMLis(csvList, true);

							}
						}


						GetFittingsBOM(acApp, blockNames, gh);

						// tryskacze i zbrojenie
						foreach (DataStructure.Block b in blockNames)
						{
							// Only blocks whose names contain "LIFEcad_spr" are reported. Pipe
							// tags, sources and long-turn fittings are excluded here.
							if (!b.Name.Contains("LIFEcad_spr") || b.Name.Contains("LIFEcad_spr_pipe_tag") || b.Name.Contains("LIFEcad_spr_source") || b.Name.Contains("LIFEcad_spr_long_turn"))
							{

								continue;
							}

							int SectionID = 0;
                            // If no section name appears in the block's layer, the first section
                            // is used.
                            for (SectionID = 0; SectionID < pd.SectionItems.SectionList.Count; SectionID++)
                            {
                                if (b.LayerName.Contains(pd.SectionItems.SectionList[SectionID].Name))
                                {
                                    break;
                                }
                            }
                            // When no section name appears in the block's layer, the loop ends at
                            // Count and the first section is used.
                            if (SectionID == pd.SectionItems.SectionList.Count)
                            {
                                SectionID = 0;
                            }

							// FoorID ends at FloorList.Count when no floor's DwgFile contains the
							// block's drawing name. The riser branch checks for this before
							// indexing.
							int FoorID = 0;
							for (FoorID=0; FoorID < pd.FloorItems.FloorList.Count; FoorID++)
							{
								if (pd.FloorItems.FloorList[FoorID].DwgFile.Contains(b.DwgName))
								{
									break;
								}
							}

							// Risers and bends add a pipe row whose quantity is a length, taken
							// from the floor and riser height or from the bend's elevation.
							if (b.Name.Contains("riser_up") || b.Name.Contains("LIFEcad_spr_bend"))
							{
								List<string> csvList1 = new List<string>();
								csvList1.Add((Globals.BomList.Count + 1).ToString());
								csvList1.Add(" Rura");

								DataStructure.PipeType pType = gh.GetPipeType(b.X, b.Y, b.X, b.Y);

								double percentage = 0;
                                // The starting DN comes from the graph at the block point. A
                                // matching riser's or bend's Diameter replaces it, and a diameter
                                // that fails to parse sets dn to 0.
                                double dn = Math.Abs(gh.GetDN(b.X, b.Y));

                                int MaxDiameter = 0;
                                int.TryParse(pd.SectionItems.SectionList[SectionID].MaxDN.Replace("DN", ""), out MaxDiameter);

                                if (b.Name.Contains("riser_up"))
								{
									if (FoorID < pd.FloorItems.FloorList.Count)
									{
										percentage = pd.FloorItems.FloorList[FoorID].HeightFloor;
										// The riser length starts from the floor's HeightFloor and
										// is passed to GetRisersH with the block's drawing name,
										// which returns the final value.
										percentage = GetRisersH(pd, b.DwgName, percentage);
									}


                                    foreach (Riser riser in GetRisers())
                                    {
                                        if(DataStructure.Globals.ComparePoints(riser.X, riser.Y, b.X, b.Y))
                                        {
                                            double.TryParse(riser.Diameter.Replace("DN", ""), out dn);                                                       
                                        }
                                    }                                                    
								}
								else
								{
                                        
                                    foreach (Bend bends in GetBends("LIFEcad"))
                                    {                                                        
                                        if(b.Name.Contains("LIFEcad_spr_bend") && b.DwgName == bends.Dwg && DataStructure.Globals.ComparePoints(b.X, b.Y, bends.X, bends.Y))
                                        {
                                            
									        // A bend's length is the absolute value of its
									        // elevation divided by 1000. It is taken from the last
									        // bend in the same drawing at the same point.
									        percentage = Math.Abs(bends.Elevation)/1000;
                                            double.TryParse(bends.Diameter.Replace("DN", ""), out dn);

                                            Print(dn.ToString());
                                        }
                                    }
                                      

								}


								// The block is looked up as a graph vertex by its X and Y, with Z
								// 0, in the active document. A negative result leaves pType as
								// GetPipeType returned it.
								int SourceIndex = GetPointID(gh.PointList, b.X, b.Y, 0, acApp.ActiveDocument.Name);

								if (SourceIndex >= 0)
								{
									DataStructure.Vertices vertices;
									// The pipe counts as Distribution if any connected vertex is
									// Distribution. It also counts when that vertex's first
									// connection is Distribution or lies on a "_rozdzielcze" layer
									// from the block. Either match stops the search.
									for (int l = 0; l < gh.slistEl[SourceIndex].Count; l++)
									{
										{
											vertices = gh.slistEl[SourceIndex][l];
											if (vertices.PType == DataStructure.PipeType.Distribution)
											{
												pType = DataStructure.PipeType.Distribution;
												break;

											}
										}

                                        if(gh.slistEl[vertices.ID].Count > 0)
                                        {
                                            if (gh.slistEl[vertices.ID][0].PType == DataStructure.PipeType.Distribution
                                                || gh.GetPipeLayer(b.X, b.Y, gh.slistEl[vertices.ID][0].X, gh.slistEl[vertices.ID][0].Y).Contains("_rozdzielcze"))
                                            {
                                                pType = DataStructure.PipeType.Distribution;
                                                break;
                                            }
                                        }
									}
								}


								if (pType == DataStructure.PipeType.Collectors)
								{
                                    csvList1.Add(pd.SectionItems.SectionList[SectionID].CollectorsPipesMaterial);
                                    csvList1.Add(pd.SectionItems.SectionList[SectionID].TypeOfPipelineColectorsJoin);
								}
								else
								{

                                    // For distribution risers and bends, the primary material is
                                    // used only when both material fields are set and MaxDiameter
                                    // is at least dn. Otherwise the Next* pair is used.
                                    if(pd.SectionItems.SectionList[SectionID].DistributionPipesMaterial != null && pd.SectionItems.SectionList[SectionID].TypeOfPipelineJoin != null && MaxDiameter >= dn)
                                    {
                                        csvList1.Add(pd.SectionItems.SectionList[SectionID].DistributionPipesMaterial);
                                        csvList1.Add(pd.SectionItems.SectionList[SectionID].TypeOfPipelineJoin);
                                    }
                                    else
                                    {
                                        csvList1.Add(pd.SectionItems.SectionList[SectionID].NextTypeOfPipelineMaterial);
                                        csvList1.Add(pd.SectionItems.SectionList[SectionID].NextTypeOfPipelineJoin);
                                    }
								}

								csvList1.Add("DN" + Math.Abs(dn));
								
								csvList1.Add("m");
								csvList1.Add(percentage.ToString());

								Globals.AddToBOMLis(csvList1, true);
								
							}

							// Every reported block is read back through its handle, and the report
							// row is built from its attributes.
							AcadBlockReference br = acApp.ActiveDocument.HandleToObject(b.Handle) as AcadBlockReference;
							Hashtable attribs = GetAllAttribs(br);
							string blockType = GetAttribFromHashtable("BLOCK_TYPE", attribs);
							// The LIFECAD_REPORT attribute names the item. When it is empty,
							// BLOCK_TYPE is used, and a block with both empty gets no item row.
							string name = GetAttribFromHashtable("LIFECAD_REPORT", attribs);
							if (name == "")
							{
									name = blockType;
							}
							string DN1 = GetAttribFromHashtable("DN1", attribs);
							string DN2 = GetAttribFromHashtable("DN2", attribs);
                            string DN = GetAttribFromHashtable("DN", attribs);
                          
                            // The three DN attributes are joined with the "DN" prefix dropped from
                            // the later parts. For example, DN "DN50" with DN1 "DN32" gives
                            // "DN50/32". When DN1 and DN2 are both set, the last rule replaces the
                            // result, so DN2 "DN25" gives "DN32/25".
                            if (DN1 != "" && DN != "") {
                                DN = DN + "/" + DN1.Replace("DN", "");
                            }
                            if (DN2 != "" && DN != "")
                            {
                                DN = DN + "/" + DN2.Replace("DN", "");
                            }
                            if (DN1 != "" && DN2 != "")
                            {
                                DN = DN1+ "/" + DN2.Replace("DN", "");
                            }
                            string description = "";
							if (blockType == "Sprinkler")
							{
								// The sprinkler description joins SPRINKLER_TYPE, RTI and
								// K-FACTOR_OFF, the last one with a "K" prefix.
								description = GetAttribFromHashtable("SPRINKLER_TYPE", attribs) + " " + GetAttribFromHashtable("RTI", attribs) + " K" + GetAttribFromHashtable("K-FACTOR_OFF" , attribs);

								SensorCount++;

								string desc_3 = GetAttribFromHashtable("DESCRIPTION_03", attribs);
								double ospinki = 0;
								string SpDN = "DN25";
								// The feed-pipe DN defaults to DN25. It is replaced by
								// Globals.GetSprinklerDN only when DESCRIPTION_03 parses as a
								// number.
								if (double.TryParse(desc_3, out ospinki))
								{
									SpDN = "DN" + Globals.GetSprinklerDN(ospinki);
								}

                                
								//add pipes tag to "rurki doprowadzające opłaszczenia"

								string pipesTags = GetAttribFromHashtable("ELEVATION", attribs);

								double PipesTagsValue = 0;

								// The feed-pipe length is the absolute value of the ELEVATION
								// attribute. Text that does not parse gives 0.
								double.TryParse(pipesTags, out PipesTagsValue);

								PipesTagsValue = Math.Abs(PipesTagsValue);


								List <String> pipesTagsDataList = new List<String>();

							

								pipesTagsDataList.Add((Globals.BomList.Count + 1).ToString());
								pipesTagsDataList.Add(" Rura");
								// The sprinkler feed pipe always takes the first section's
								// distribution material and joint, whatever layer the block is on.
								pipesTagsDataList.Add(pd.SectionItems.SectionList[0].DistributionPipesMaterial); //Materiał
								pipesTagsDataList.Add(pd.SectionItems.SectionList[0].TypeOfPipelineJoin); // Rodzaj połączeń
								pipesTagsDataList.Add(SpDN); // DN
								pipesTagsDataList.Add("m");
								pipesTagsDataList.Add(PipesTagsValue.ToString());

								Globals.AddToBOMLis(pipesTagsDataList, true);


							}
							if (name != string.Empty)
							{
								string manufactor = GetAttribFromHashtable("DESCRIPTION", attribs);

								// Pumps get the DESCRIPTION attribute appended to their name, and
								// a fixed instruction when that attribute is not empty.
								if (blockType == "Pump")
                                {
                                    name = name + " " + manufactor;

									if (manufactor != "")
									{
										description = "Zastosuj skonfigurowany zestaw pompowy według karty katalogowej producenta.";
									}
								}

								List<string> csvList = new List<string>();
								csvList.Add((Globals.BomList.Count + 1).ToString());
								csvList.Add(name);
								csvList.Add("");
								csvList.Add(description);
								csvList.Add(DN);
								csvList.Add("szt.");
								csvList.Add("1");

								// Item rows have a quantity of one piece and an empty third
								// column. They are added with false, while pipe rows use true.
								Globals.AddToBOMLis(csvList, false);
							}
						}
					
                    }
				}
				catch (System.Exception e)
				{
					// Any failure on a floor is logged and both selection sets are deleted where
					// they exist. The method then returns without processing the remaining floors.
					logger.Error(e.Message);

					try
					{
						if (ssetObj != null)
							ssetObj.Delete();

						if (ssetBlock != null)
							ssetBlock.Delete();
					}
					catch (Exception ex)
					{
						logger.Error(ex.Message);
					}

					return;
				}

			}

            // This closing print runs only when the loop finishes every floor. The early returns
            // above skip it.
            Print("GPD...END " + DateTime.Now.ToString());
        }
    }
}
