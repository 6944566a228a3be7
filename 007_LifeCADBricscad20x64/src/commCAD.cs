/*
 * Lets the user draw a closed outline in the running Bricscad drawing over COM, returns its area
 * and collects the sprinkler blocks lying inside it. It also has helpers that drop a vertex from a
 * list by its coordinates, and a routine that moves blocks and pipes not connected to a graph onto
 * an error layer. GetArea drives the CAD through SendCmd and takes the last entity created as the
 * outline. It then selects by window polygon and reads each block's attributes through
 * GetAllAttribs and GetAttribFromHashtable. Shared state is Globals.SprinklersToCalculate,
 * Globals.CalculationPow, Globals.H and errorList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataStructure;
using NLog;
using BricscadApp;
using BricscadDb;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LifeCADBricscad20x64
{
    public partial class commCAD : Bridge.IBridgeCAD
    {
        #region Bridge.IBridgeCAD Members
        public double GetArea()
        {
            // Cleared first, so an early return never leaves sprinklers from an earlier call.
            Globals.SprinklersToCalculate.Clear();
            double area = 0;
            AcadApplication curApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            BricscadDb.AcadLWPolyline pline = null;
            if (curApp != null && curApp.ActiveDocument != null)
            {
                Microsoft.VisualBasic.Interaction.AppActivate(curApp.Caption);
                SendCmd("\x1B"); //Zakończ wszystko "Escape"
                // Model space count taken before drawing; if it is unchanged afterwards, the user
                // drew nothing.
                int objcount = curApp.ActiveDocument.ModelSpace.Count;


                // The LISP loop keeps issuing pause while cmdactive is above 0, so the PLINE
                // command stays open for the user's picks until it ends.
                SendCmd("(command \"_PLINE\" \r\n)(while(>(getvar \"cmdactive\")0)(command pause)) \r\n");
                if (curApp.ActiveDocument.ModelSpace.Count == objcount)
                {
                    // This early return leaves Globals.CalculationPow untouched, unlike the other
                    // returns.
                    return 0;
                }
                AcadSelectionSet ss = curApp.ActiveDocument.PickfirstSelectionSet as AcadSelectionSet;
                if (ss != null)
                {
                    // acSelectionSetLast picks the most recently created entity, which is taken to
                    // be the polyline just drawn.
                    ss.Select(AcSelect.acSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    if (ss.Count > 0)
                    {
                        // A last entity that is not a lightweight polyline leaves pline null, and
                        // the method then returns 0.
                        pline = ss.Item(0) as AcadLWPolyline;
                        // Closing the polyline makes Area and the selection polygon include the
                        // segment back to the start.
                        if (pline != null) pline.Closed = true;
                    }
                    ss.Clear();
                    ss.Delete();
                }
                if (pline == null)
                {
                    Globals.CalculationPow = area;
                    return area;
                }
                // The named set is removed in the finally block, so the same name can be added
                // again on the next call.
                AcadSelectionSet selectionSet = curApp.ActiveDocument.SelectionSets.Add("LIFECADAREA"); // Add a new selection set to the drawing's selection sets collection.
                try
                {
                double[] pcoord = pline.Coordinates;
                // Each 2D vertex becomes X, Y, Z, so 4 vertices give 8 values and an array of 8 +
                // 4 = 12.
                double[] coord3d = new double[pcoord.Length + pcoord.Length / 2]; //list of coordinates adjusted to 3d (Z = 0);
                area = pline.Area;


                int c = 0;
                // Example: pcoord {1,2,3,4} becomes coord3d {1,2,0,3,4,0}.
                for (int ij = 0; ij < pcoord.Length; ij += 2)
                {
                    coord3d[c] = pcoord[ij]; c++;
                    coord3d[c] = pcoord[ij + 1]; c++;
                    coord3d[c] = 0; c++;
                }

                // A window polygon takes only entities lying wholly inside the drawn outline.
                selectionSet.SelectByPolygon(AcSelect.acSelectionSetWindowPolygon, coord3d, Type.Missing, Type.Missing);
                for (int i = 0; i < selectionSet.Count; i++)
                {
                    if (selectionSet.Item(i).ObjectName == "AcDbBlockReference")
                    {
                        AcadBlockReference blockRef = selectionSet.Item(i) as AcadBlockReference;
                        // Contains is case-sensitive, so a layer whose name has "error" is taken
                        // only if it also has exactly "LIFECAD_spr".
                        if (blockRef.Layer.Contains("error") == false ||  blockRef.Layer.Contains("LIFECAD_spr") )
                        {
                            Hashtable htConstAttribs = GetAllAttribs(blockRef);

                            if (GetAttribFromHashtable("BLOCK_TYPE", htConstAttribs) == "Sprinkler")
                            {
                                Sprinkler sp = new Sprinkler();

                                int id = 0;
                                // A failed TryParse sets the out value to 0, so a missing or
                                // non-numeric attribute yields 0 rather than an exception.
                                int.TryParse(GetAttribFromHashtable("ID", htConstAttribs), out id);

                                double minDensity = 0;
                                double.TryParse(GetAttribFromHashtable("MIN_DENSITY", htConstAttribs), out minDensity);

                                double minPressure = 0;
                                double.TryParse(GetAttribFromHashtable("MIN_PRESSURE_AT_SPRINKLER", htConstAttribs), out minPressure);

                                double kfactof = 0;
                                double.TryParse(GetAttribFromHashtable("K-FACTOR_OFF", htConstAttribs), out kfactof);

                                sp.SprinklerType = GetAttribFromHashtable("SPRINKLER_TYPE", htConstAttribs).Replace("\n", "");
                                sp.SprinklerOrientation = GetAttribFromHashtable("SPRINKLER_ORIENTATION", htConstAttribs).Replace("\n", "");
                                sp.OccupancyHazard = GetAttribFromHashtable("OCCUPANCY_HAZARD", htConstAttribs).Replace("\n", "");
                                sp.Id = id;
                                sp.MinimumDensity = minDensity;
                                sp.MinimumPressureAtSprinkler = minPressure;
                                sp.KFactor = kfactof;
                                // The vertex id is the block's index within this selection set,
                                // not the ID attribute, which is stored separately on the
                                // Sprinkler.
                                Vertices sprVertices = new Vertices(i, blockRef.InsertionPoint[0], blockRef.InsertionPoint[1], blockRef.InsertionPoint[2], curApp.ActiveDocument.Name, ElemetType.Sprinkler);
                                sprVertices.sSprinkler = sp;
                                sprVertices.Handle = blockRef.Handle;
                                sprVertices.DWG=curApp.ActiveDocument.Name;
                                Globals.SprinklersToCalculate.Add(sprVertices);

                            }
                        }
                    }

                }

                }
                finally
                {
                    // maintenance
                    selectionSet.Clear();
                    selectionSet.Delete();
                }
            }
            else
            {
                // Reached when the active object is not an AcadApplication or has no open
                // document.
                throw new Exception(Translator.Trans.T("Nie odnaleziono środowiska CAD"));
            }

            // The area is in square drawing units of the closed outline.
            Globals.CalculationPow = area;
            return area;
        }
        //end GetArea;
        private void RemovePointFromList(ref List<Vertices> pointList, double x, double y)
        {
            // Returning right after Remove avoids continuing a foreach over a list that has
            // changed, which would throw.
            foreach (Vertices item in pointList)
            {
                // Exact double equality, unlike the rounded test in CheckPointInLoopList.
                if (item.X == x && item.Y == y)
                {
                    pointList.Remove(item);
                    Print("Usunięto brak łączenia");
                    return;
                }
            }
        }
        /// <summary>
        /// Matching rounds to 4 decimals, so 1.00004 and 1.0 match. A matched point is removed from
        /// the list, so a second check for the same point returns false.
        /// </summary>
        private bool CheckPointInLoopList(ref List<Vertices> pointList, double x, double y)
        {
            foreach (Vertices item in pointList)
            {
                if (Math.Round(item.X, 4) == Math.Round(x, 4) && Math.Round(item.Y, 4) == Math.Round(y, 4))
                {
                    pointList.Remove(item);
                    Print("Brak łączenia");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing while no section is selected. For each floor, blocks on layerNameInsert
        /// whose insertion point is not found in gr are moved to the error layer. Pipes with
        /// neither end in gr are moved there too.
        /// </summary>
        private void RemoveBlockOutsideOfInstallation(Gh gr, AcadApplication g, string layerNameInsert)
        {
            if (Globals.CurrentSectionID == 0)
            {
                return;
            }

                foreach (Floor i in Globals.FloorItems.FloorList)
                {
                    Globals.H = i.DefaultPipelineOrdinate;
                    if (i.DwgFile != string.Empty)
                    {
                        OpenFile(i.DwgFile);

                    }
                    // The flags are reset per floor, so the messages below refer to the current
                    // floor only.
                    bool Insert = false;
                    bool Pipeline = false;
                    AcadBlockReference ab;
                    AcadSelectionSet selectionSet = null;
                    CreateLayer(configData.GetErrorLayerName(),255,70,0,true);
                        // DXF group codes: -4 wraps the AND groups, 0 filters by entity type
                        // (INSERT) and 8 by layer name.
                        Int16[] FilterType = new Int16[6]{-4, 0, -4, -4, 8, -4};
                        object[] FilterData = new object[6]{"<AND", "INSERT", "AND>", "<AND", layerNameInsert, "AND>"};
                        // The same set name is used for every floor, so deleting it below is
                        // needed before the next Add.
                        selectionSet = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetInsertOutside"); // Add a new selection set to the drawing's selection sets collection.
                        selectionSet.Clear();
                        selectionSet.Select(AcSelect.acSelectionSetAll, null, null, FilterType, FilterData);
                        int count = selectionSet.Count;
                        Print("Liczba bloków: " + count.ToString());
                        for (int vvv = 0; vvv < count; vvv++)
                        {
                            ab = selectionSet.Item(vvv) as AcadBlockReference;
                            // Z is forced to 0, so the graph lookup compares only plan position.
                            Vertices v = new Vertices(-1, ab.InsertionPoint[0], ab.InsertionPoint[1], 0, g.ActiveDocument.Name);
                            if (CheckPointExistInG(gr, v) == false)
                            {
                                ab.Layer = configData.GetErrorLayerName(); // Location If you want to set to other layer Block
                                Insert = true;
                            }
                        }
                        selectionSet.Clear();
                        selectionSet.Delete();
                        foreach (Line v in gr.LineList)
                        {
                            Vertices start = new Vertices(-1, v.StartPointX, v.StartPointY, 0, g.ActiveDocument.Name, ElemetType.Pipeline);
                            Vertices end = new Vertices(-1, v.EndPointX, v.EndPointY, 0, g.ActiveDocument.Name, ElemetType.Pipeline);
                            // A pipe with one end in the graph is left alone; only pipes with both
                            // ends unmatched are moved.
                            if (CheckPointExistInG(gr, start) == false && CheckPointExistInG(gr, end) == false)
                            {
                                Pipeline = true;
                                try
                                {
                                    // The pipe is found by its stored handle; a failure is logged
                                    // and the loop goes on with the next line.
                                    AcadEntity entity = g.ActiveDocument.HandleToObject(v.Hendl);
                                    entity.Layer = configData.GetErrorLayerName();
                                }
                                catch (Exception ex) { logger.Error(ex.Message); }

                            }
                        }
                        if (Pipeline) Print("Wykryto niepołączone przewody - przeniesione na warstwę LIFEcad_spr_error");
                        if (Insert) Print("Wykryto niepołączone tryskacze - przeniesione na warstwę LIFEcad_spr_error");
                        // errorList builds up across floors, while Print only reports to the CAD
                        // console.
                        if (Pipeline) errorList.Add("Wykryto niepołączone przewody - przeniesione na warstwę LIFEcad_spr_error");
                        if (Insert) errorList.Add("Wykryto niepołączone tryskacze - przeniesione na warstwę LIFEcad_spr_error");

                    
                }
        }
         #endregion
    }
}
//end commCAD Class;
