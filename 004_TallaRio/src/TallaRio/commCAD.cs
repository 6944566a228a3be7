/*
 * Bridges the application to a running AutoCAD instance through COM, fetching the active
 * application object on each call rather than caching it. SendCmd is the common path for typed
 * commands and is also used to cancel or drive interactive input. GetArea lets the user draw a
 * room outline and collects the sprinkler blocks inside it into Globals.SprinklersToCalculate.
 * MakeLeader draws multileaders between related points, switching drawings through OpenFile when
 * needed, while AutoLine starts a line from a picked point. Several methods read or write shared
 * state in Globals, such as the drawing name, the units, the pipeline ordinate and the calculated
 * area.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NLog;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Bridge;
using Translator;
using System.Xml.Serialization;
using AutoCAD;
using DataStructure;
using Globals = DataStructure.Globals;
using System.Runtime.InteropServices;



namespace TallaRio
{
    public partial class commCAD : IBridgeCAD
    {

        #region IBridgeCAD Members


        /// <summary>
        /// Brings the CAD window to the front before sending, so the command reaches the active
        /// document; throws when no CAD application or open document is found.
        /// </summary>
        public void SendCmd(string cmd)
        {
            AutoCAD.AcadApplication oApp;
            oApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AutoCAD.AcadApplication;

            if (oApp != null && oApp.ActiveDocument != null)
            {
                Interaction.AppActivate(oApp.Caption);
                logger.Info("AutoCAD.Application.23: " + cmd);

                // The escape character is only logged and never sent, so callers passing it get
                // window activation plus a log line, nothing more.
                if (cmd != "\x1b")
                {
                    oApp.ActiveDocument.SendCommand(cmd);
                }
            }
            else
            {
                logger.Error("Nie odnaleziono środowiska CAD - AutoCAD.Application.23");
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
            }
        }



        /// <summary>
        /// For each point in gr.dG.PointList, draws a multileader from every related element in the
        /// matching slistEl entry back to that point, coloured with aCAD_COLOR on a temporary red
        /// layer.
        /// </summary>
        private void MakeLeader(AcadApplication oApp, Gh gr, ACAD_COLOR aCAD_COLOR)
        {
            CreateLayer("RentaVio_spr_tmp", 255, 0, 0, false);
            SetActiveLayer("RentaVio_spr_tmp");

            // Arrowhead size scales with drawing units using integer division: 200 by default, 20
            // for metres and 2 for centimetres.
            int vS = 200;
            if (Globals.DwgUnits == DataStructure.Units.m) vS = vS / 10;//sprzwdz jednostki plan
            if (Globals.DwgUnits == DataStructure.Units.cm) vS = vS / 100;

            for (int i = 0; i < gr.dG.PointList.Count; i++)
            {
                double Xs1 = gr.dG.PointList[i].X;
                double Ys1 = gr.dG.PointList[i].Y;
                double Zs1 = gr.dG.PointList[i].Z;

                if (gr.dG.slistEl[i].Count != 0)
                {
                    for (int j = 0; j < gr.dG.slistEl[i].Count; j++)
                    {
                        // Only pairs whose two ends lie in the same drawing are connected, since a
                        // leader cannot span documents.
                        if (gr.dG.PointList[i].DWG != gr.dG.slistEl[i][j].DWG) continue;

                        double Xs2 = gr.dG.slistEl[i][j].X;
                        double Ys2 = gr.dG.slistEl[i][j].Y;
                        double Zs2 = gr.dG.slistEl[i][j].Z;

                        //sprawdz o jaki plan chodzi
                        if (gr.dG.slistEl[i][j].DWG != oApp.ActiveDocument.Name)
                        {
                            // Opening or activating another drawing changes the active document,
                            // so the temporary layer is created and made current again there.
                            OpenFile(gr.dG.slistEl[i][j].DWG);
                            CreateLayer("RentaVio_spr_tmp", 255, 0, 0, false);
                            SetActiveLayer("RentaVio_spr_tmp");
                        }

                        // The leader vertex array runs from the related element (start) to the
                        // list point (end), three coordinates each.
                        double[] PointsStart = new double[] { Xs2, Ys2, Zs2, Xs1, Ys1, Zs1 };
                        double[] PointsStart0 = new double[] { Xs2, Ys2, Zs2 };
                        double[] PointsStart1 = new double[] { Xs1, Ys1, Zs1 };

                        int pointCount = 0;

                        AcadMLeader ldr = oApp.ActiveDocument.ModelSpace.AddMLeader(PointsStart, out pointCount);

                        ldr.ArrowheadSize = vS;

                        ldr.color = aCAD_COLOR;
                    }
                }
            }
        }



        /// <summary>
        /// Returns false only for a null or empty name; it still returns true when no CAD document
        /// is available and nothing was created.
        /// </summary>
        public bool CreateLayer(string layerName, int R, int G, int B, bool HighLineweight = false)
        {
            if (layerName == null || layerName == string.Empty)
            {
                return false;
            }
            var oApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AutoCAD.AcadApplication;

            if (oApp != null && oApp.ActiveDocument != null)
            {
                var oLayer = oApp.ActiveDocument.Layers.Add(layerName);
                var layerColor = oLayer.TrueColor;
                // The TrueColor object is edited and then assigned back, because changing the
                // retrieved copy alone does not update the layer.
                layerColor.SetRGB(R, G, B);
                oLayer.TrueColor = layerColor;

                if (HighLineweight)
                    oLayer.Lineweight = ACAD_LWEIGHT.acLnWt050;
            }
            return true;

        }


        /// <summary>
        /// Pobiera powierzchnie pomieszczenia
        /// </summary>
        /// <returns></returns>
        public double GetArea()
        {
            // The global sprinkler list is emptied first, so an aborted drawing leaves it empty
            // rather than holding results from an earlier run.
            Globals.SprinklersToCalculate.Clear();
            double Area = 0.0;
            var oApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AutoCAD.AcadApplication;
            List<double[]> blockCoord = new List<double[]>();//współrzedne bloku
            AcadLWPolyline spoly = null;
            if (oApp != null && oApp.ActiveDocument != null)
            {
                Interaction.AppActivate(oApp.Caption);
                SendCmd("\x1b");
                int aCount = oApp.ActiveDocument.ModelSpace.Count;

                // The LISP loop keeps pausing while a command is active, so control returns here
                // only after the user finishes or cancels the polyline.
                SendCmd("(command " + "\"_PLINE\" )" +
                     "(while(>(getvar \"cmdactive\")0)(command pause)) ");
                // An unchanged model space count means no entity was added, meaning the user
                // cancelled; the method returns 0 and leaves Globals.CalculationPow untouched.
                if (oApp.ActiveDocument.ModelSpace.Count == aCount)//rysowanie przerwane przez użytkownika
                {
                    return 0.0;
                }

                AcadSelectionSet ss = oApp.ActiveDocument.PickfirstSelectionSet;
                if (ss != null)
                {
                    // Selecting the last-created entity picks up the polyline just drawn, and
                    // closing it makes its area and outline cover the whole room.
                    ss.Select(AcSelect.acSelectionSetLast);
                    if (ss.Count > 0)
                    {
                        spoly = (ss.Item(0) as AcadLWPolyline);
                        if (spoly != null) spoly.Closed = true;
                    }
                    ss.Clear();
                    ss.Delete();
                }
                if (spoly == null)
                {
                    return 0.0;
                }

                // Adding a selection set whose name is already in use makes AutoCAD throw, so the
                // set is cleared and deleted at the end of every run.
                AcadSelectionSet cs = oApp.ActiveDocument.SelectionSets.Add("RENTAVIOAREA");
                try
                {

                double[] dd = spoly.Coordinates;
                // Polyline coordinates are flat X,Y pairs, while SelectByPolygon needs X,Y,Z
                // triples, so the buffer grows by half; four vertices give 8 values in and 12 out.
                double[] dd2 = new double[dd.Length + dd.Length / 2];

                Area = spoly.Area;
                int k = 0;
                for (int i = 0; i < dd.Length; i += 2)//tablica współrzędnch pól powierzchni
                {
                    dd2[k] = dd[i];
                    k++;
                    dd2[k] = dd[i + 1];
                    k++;
                    dd2[k] = 0.0;
                    k++;
                }
                // A window polygon selects only objects lying entirely inside the drawn outline.
                cs.SelectByPolygon(AcSelect.acSelectionSetWindowPolygon, dd2);

                for (int i = 0; i < cs.Count; i++)
                {
                    if (cs.Item(i).ObjectName == "AcDbBlockReference")
                    {

                        var sprinkler = cs.Item(i) as AcadBlockReference;

                        //sprawdz, czy nie jest to blok błędu
                        if (sprinkler.Layer.Contains("error") && !sprinkler.Layer.Contains("RENTAVIO_spr")) continue;

                        var hTable = GetAllAttribs(sprinkler);

                        // Only block references whose BLOCK_TYPE attribute is "Sprinkler" are
                        // collected; numeric attributes that fail to parse end up as zero.
                        if (GetAttribFromHashtable("BLOCK_TYPE", hTable) == "Sprinkler")
                        {
                            var attrsprinkler = new Sprinkler();

                            int idAttr = 0;
                            int.TryParse(GetAttribFromHashtable("ID", hTable), out idAttr);

                            double minDensityAttr = 0.0;
                            double.TryParse(GetAttribFromHashtable("MIN_DENSITY", hTable), out minDensityAttr);

                            double minPressureAtSprinklerAttr = 0.0;
                            double.TryParse(GetAttribFromHashtable("MIN_PRESSURE_AT_SPRINKLER", hTable), out minPressureAtSprinklerAttr);

                            double kfactorAttr = 0.0;
                            double.TryParse(GetAttribFromHashtable("K-FACTOR_OFF", hTable), out kfactorAttr);

                            double pipelineSizeAttr = 15.0;
                            double.TryParse(GetAttribFromHashtable("DESCRIPTION_03", hTable), out pipelineSizeAttr);

                            attrsprinkler.DNMm = pipelineSizeAttr;
                            // Attribute text can carry line breaks, which are stripped so the
                            // values compare cleanly later.
                            attrsprinkler.SprinklerType = GetAttribFromHashtable("SPRINKLER_TYPE", hTable).Replace("\n", "");
                            attrsprinkler.SprinklerOrientation = GetAttribFromHashtable("SPRINKLER_ORIENTATION", hTable).Replace("\n", "");
                            attrsprinkler.OccupancyHazard = GetAttribFromHashtable("OCCUPANCY_HAZARD", hTable).Replace("\n", "");

                            attrsprinkler.Id = idAttr;
                            attrsprinkler.MinimumDensity = minDensityAttr;
                            attrsprinkler.MinimumPressureAtSprinkler = minPressureAtSprinklerAttr;
                            attrsprinkler.KFactor = kfactorAttr;

                            // The vertex id is the index within the selection set, so it is unique
                            // only within one GetArea run.
                            var sprV1 = new Vertices(i, sprinkler.InsertionPoint[0], sprinkler.InsertionPoint[1], sprinkler.InsertionPoint[2],
                                    oApp.ActiveDocument.Name, ElemetType.Sprinkler);
                            sprV1.sSprinkler = attrsprinkler;
                            sprV1.Handle = sprinkler.Handle;
                            sprV1.DWG = oApp.ActiveDocument.Name;
                            Globals.SprinklersToCalculate.Add(sprV1);
                        }
                    }
                }
                }
                finally
                {
                    // Runs even when reading attributes throws, so the named set never lingers
                    // into the next call.
                    cs.Clear();
                    cs.Delete();
                }
            }
            else
            {
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
            }

            // Reached only when a polyline was drawn and selected, so the stored area always
            // matches the collected sprinklers.
            Globals.CalculationPow = Area;
            return Area;
        }

        public List<string> GetErrorList()
        {
            // Returns the list instance itself, so callers see and can change the same collection.
            return errorList;
        }

        /// <summary>
        /// Open File from full path
        /// </summary>
        /// <param name="fileName"></param>
        public void OpenFile(string fileName)
        {

            try
            {
                // Matches an already open drawing by file name alone; only when none matches is
                // the full path checked on disk and opened.
                if (!ActivateFile(Path.GetFileName(fileName)))
                {
                    AutoCAD.AcadApplication oApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AutoCAD.AcadApplication;
                    if (!File.Exists(fileName))
                    {
                        Print("Nie znaleziono pliku na dysku: " + fileName);
                        MessageBox.Show("Nie znaleziono pliku na dysku: " + fileName, "RentaVio", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        // Returning here skips the pipeline ordinate lookup, leaving Globals.H
                        // unchanged.
                        return;
                    }

                    oApp.Documents.Open(fileName);
                    Globals.DwgName = oApp.ActiveDocument.Name;
                }

                foreach (var item in Globals.FloorItems.FloorList)
                {
                    // Compares full paths exactly, so the ordinate is set only when the caller
                    // passes the same path string stored in the floor list.
                    if (item.DwgFile == fileName)
                    {
                        Globals.H = item.DefaultPipelineOrdinate;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "RentaVio", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }




        public void AutoLine()
        {
            AutoCAD.AcadApplication oApp;
            oApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AutoCAD.AcadApplication;
            double[] firstPoint = null;

            if (oApp != null && oApp.ActiveDocument != null)
            {
                // Cancels any running command first so GetPoint is not taken as input to an
                // earlier prompt.
                SendCmd("\x1b");
                Print(Trans.T("Wybierz pierwszy punkt:"));
                Interaction.AppActivate(oApp.Caption);
                try
                {
                    firstPoint = oApp.ActiveDocument.Utility.GetPoint() as double[];
                }
                catch (Exception ex)
                {
                    logger.Info(ex.Message);
                }


                if (firstPoint != null)
                {
                    // Decimal commas from the current culture are turned into dots because AutoCAD
                    // reads a comma as the X,Y separator; 12,5 and 3 become "12.5,3". Only X and Y
                    // are passed, and the LINE command is left running for the user to continue.
                    string cmdLine = string.Format(
                        "_LINE " + firstPoint[0].ToString().Replace(",", ".") + "," + firstPoint[1].ToString().Replace(",", ".") + "\n");


                    SendCmd(cmdLine);
                }
            }
            else
            {
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
            }
        }



        #endregion


    }
}
