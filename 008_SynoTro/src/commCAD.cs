using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using Bridge;
using DataStructure;
using NLog;

namespace SynoTro
{
    public partial class commCAD : IBridgeCAD
    {
        private const string CAD_COM_LIBRARY = "GStarCAD.Application.20";

        // Metoda SendCmd - uruchamia i wykonuje komendę w GStarCAD-zie 
        public void SendCmd(String cmd)
        {
            // odnajdujemy program
            GcadVbaLib.GcadApplication acaApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;
            // jeśli znajdujemy to wykonujemy komendę
            if (acaApp != null && acaApp.ActiveDocument != null)
            {
                //wykonanie komendy
                Microsoft.VisualBasic.Interaction.AppActivate(acaApp.Caption);
                // wyświetlenie komendy w widoku zdarzeń w NLog
                logger.Info(CAD_COM_LIBRARY + ": " + cmd);
                // wywołanie komendy w GStarCAD-zie
                acaApp.ActiveDocument.SendCommand(cmd);
                // opóźnienie żeby nie szalało!
                while ((acaApp.ActiveDocument.GetVariable("CMDACTIVE") > 0))
                    System.Threading.Thread.Sleep(600);
            }
            // wyrzucamy wyjątek
            else
            {
                // The error is logged in fixed Polish text, while the exception text goes through
                // the translator for the user.
                logger.Error("Nie odnaleziono środowiska CAD - SynoTro");
                throw new Exception(Translator.Trans.T("Nie odnaleziono środowiska CAD"));
            }
        }

        // Metoda tworzy nowy leader w Gstar-Cadzie
        private void MakeLeader(GcadVbaLib.GcadApplication g, Gh gr, GcadVbaLib.GCAD_COLOR GCAD_COLOR)
        {
            // uruchomienie funkcji tworzenia nowej warstwy
            CreateLayer("LIFEcad_spr_tmp", 255, 0, 0, false);
            
            // ustawienie aktywnej warstwy dla rysowania leadera
            SetActiveLayer("LIFEcad_spr_tmp");

            // jednostka rysunku co ma wpływ na wielkość grota strzałki
            int size = 200;

            // zmana jednostki dla rysowania
            if (Globals.DwgUnits == Units.cm)
                size = size / 10;
            // Arrowhead size is 200 in millimetres and is scaled to the drawing unit: 20 in
            // centimetres, 2 in metres. Any other unit keeps 200.
            if (Globals.DwgUnits == Units.m)
                size = size / 100;

            // rysowanie leadra

            for (int k = 0; k < gr.dG.PointList.Count; k++)
            {
                // punkt dokąd idzie przepływ wody
                double ax = gr.dG.PointList[k].X;
                double ay = gr.dG.PointList[k].Y;
                double az = gr.dG.PointList[k].Z;

                // jeśli znajdziemy jakiekolwiek połączenie to ......
                if (gr.dG.slistEl[k].Count != 0)
                {
                    // slistEl[k] holds the nodes linked to PointList[k], one arrow per link, each
                    // drawn from the linked node (b) to node k (a).
                    for (int sza = 0; sza < gr.dG.slistEl[k].Count; sza++)
                    {
                        // jeśli elementy łączą się z różnych rysunków (pięter) to nie rysujemy
                        // leadra
                        if ((gr.dG.PointList[k].DWG == gr.dG.slistEl[k][sza].DWG))
                        {
                            // x i y odkąd idzie przepływ wody
                            double bx = gr.dG.slistEl[k][sza].X;
                            // Z is passed on as well, so the arrow lies at the same elevation as
                            // the pipe nodes.
                            double by = gr.dG.slistEl[k][sza].Y;
                            double bz = gr.dG.slistEl[k][sza].Z;

                            // otwieramy plik dla któego chcemy wrysować leadra jeśli nie jest aktywny
                            if (gr.dG.slistEl[k][sza].DWG != g.ActiveDocument.Name)
                            {
                                // otwieramy plik jeśli nie jest aktywny
                                OpenFile(gr.dG.slistEl[k][sza].DWG);

                                // uruchomienie funkcji tworzenia nowej warstwy
                                CreateLayer("LIFEcad_spr_tmp", 255, 0, 0, false);
                                // ustawienie aktywnej warstwy dla rysowania leadera
                                SetActiveLayer("LIFEcad_spr_tmp");
                            }

                            // definiuemy tablice 6 elementową do której zapisane będą współrzędne punktów
                            // komendy autocada addmleader
                            double[] MyPoints = new double[] { bx, by, bz, ax, ay, az };
                            // deklarujemy zmienną typu int okreslającą czy jest prosta czy łamana, my stosujemy 
                            // prostą dlatego 0 na wartość
                            int leaderType = 0;
                            // definicja obiektu MLeader
                            GcadVbaLib.GcadMLeader MyLeader = g.ActiveDocument.ModelSpace.AddMLeader(MyPoints, out leaderType);
                            // ustawienie wielkości grotu strzałki
                            MyLeader.ArrowheadSize = size;
                            // ustawienie kolor dla MLeader
                            MyLeader.color = GCAD_COLOR;
                        }

                    }

                }

            }

        }

        // Funkcja tworzy nową warstwę
        public bool CreateLayer(String layerName, int R, int G, int B, bool HighLineweight = false)
        {
            // An empty or null name adds no layer and returns false. Every other path returns
            // true, even when no CAD document is found.
            if (layerName == null || layerName == String.Empty) return false;
            // pobieramy aplikację 
            GcadVbaLib.GcadApplication acaApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;
            // jeśli znajdujemy to wykonujemy komendę
            if (acaApp != null && acaApp.ActiveDocument != null)
            {
                // dodajemy do rysunku warstwę
                GcadVbaLib.GcadLayer NewLayer = acaApp.ActiveDocument.Layers.Add(layerName);
                //  ustawiamy kolor w trybie TrueColor
                GcadVbaLib.GcadAcCmColor TrueColor = NewLayer.TrueColor;
                // TrueColor is read, changed and written back, because changing the fetched colour
                // object alone does not recolour the layer.
                TrueColor.SetRGB(R, G, B);
                NewLayer.TrueColor = TrueColor;
                // ustawiamy jeśli zostanie to HighLineweight
                if (HighLineweight) NewLayer.Lineweight = GcadVbaLib.GCAD_LWEIGHT.gcLnWt050;
            }
            return true;
        }
        // pozyskanie pola pod instalację do obliczeń
        public double GetArea()
        {
            // wyzerowanie listy obiektów do obliczeń
            Globals.SprinklersToCalculate.Clear();
            // wyzerowanie pole obliczeniowego
            double faktyczny = 0;
            // definicja aplikacji programu Gstar-Cad
            GcadVbaLib.GcadApplication ga = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;
            // definicja polilinii
            GcadVbaLib.GcadLWPolyline pl = null;

            // okreslenie czy aplikacja i jej otwarty dokument istnieje
            if (ga != null && ga.ActiveDocument != null)
            {
                // pokazuje aplikację na pierwszym planie ( z przodu)
                Microsoft.VisualBasic.Interaction.AppActivate(ga.Caption);
                // zakończenie ewentualnie uprzednio uruchomionej komendy
                SendCmd("\x1B");

                // rysowanie polilinii przez użytkownika aż do zakończenia komendy
                SendCmd("(command \"_PLINE\" )(while(>(getvar \"cmdactive\")0)(command pause)) ");

                // dodajemy selectionset
                GcadVbaLib.GcadSelectionSet tryger;
                // dodajemy do niego aktywny plik
                tryger = ga.ActiveDocument.SelectionSets.Add("LifeCADSelectionAREA");
                // dodajemy selectitonset
                if (tryger != null)
                {
                    // a do niego ostatnio utworzoną na rysynku polilinię
                    tryger.Select(GcadVbaLib.GcSelect.gcSelectionSetLast);
                    // ładujemy polilinię na obiekt interfejsu komunikacji
                    if (tryger.Count > 0)
                    {
                        // pobieramy ostatnio narysowaną polilinię
                        pl = tryger.Item(0) as GcadVbaLib.GcadLWPolyline;
                        // określam właściwość polilinii jako closed trzeba koniecznie
                        // wykonać zeby wynik powstał!
                        if (pl != null) pl.Closed = true;
                    }
                    // likwidujemy wszystkie smieci tymczasowe po dzialaniu
                    tryger.Clear();
                    // Deleting frees the name "LifeCADSelectionAREA" so the next call can add it
                    // again.
                    tryger.Delete();
                }
                if (pl == null)
                {
                    Globals.CalculationPow = faktyczny;
                    return faktyczny;
                }
                // zbiór wyboru obiektów z obszaru pod instalację
                GcadVbaLib.GcadSelectionSet selSet;
                // The name must not already be in the document's selection sets, which is why both
                // sets are cleared and deleted when done.
                selSet = ga.ActiveDocument.SelectionSets.Add("LIFECADAREA");
                try
                {

                // pole pod instalację
                double[] corners = (double[])(dynamic)pl.Coordinates;
                // współrzędne obszaru pod instalację uzupełnione o Z
                double[] corners_zoom = new double[corners.Length + corners.Length / 2];

                // pole faktycznie pod instalację
                faktyczny = pl.Area;

                // j walks the 3D array and moves three places for every two places i moves in the
                // 2D one.
                int j = 0;

                // Copies each X,Y pair and appends Z = 0, because SelectByPolygon takes 3D points.
                // The pair (10, 20) becomes (10, 20, 0).
                for (int i = 0; i < corners.Length; i += 2)
                {
                    corners_zoom[j] = corners[i];
                    j++;
                    corners_zoom[j] = corners[i + 1];
                    j++;
                    corners_zoom[j] = 0;
                    j++;
                }

                // Window polygon selection keeps only objects lying wholly inside the outline, not
                // ones it crosses.
                selSet.SelectByPolygon(GcadVbaLib.GcSelect.gcSelectionSetWindowPolygon, corners_zoom);

                // tworzymy model obiektowy do obliczeń
                // przebiegamy przez wszystkie znajdujące sie obiekty na rysunku
                for (int i = 0; i < selSet.Count; i++)
                {

                    // 1. tworzymy wstępnie obiekt model solution object combine
                    if (selSet.Item(i).ObjectName == "AcDbBlockReference")
                    {
                        // The layer test below lets a block through unless its layer name has
                        // "error" and lacks "LIFECAD_spr". The Contains checks are case-sensitive.
                        GcadVbaLib.GcadBlockReference blok = selSet.Item(i) as GcadVbaLib.GcadBlockReference;
                        // pomijanie obiektów ze zlą nazwą warstwy (lewr nadajacy się do obserwacji kolizji
                        // i nie zawierajacy LIFECAD_spr). Właściwe nazwy warstw z blokami powinny zawierać
                        // LIFECAD_spr
                        if (!blok.Layer.Contains("error") || blok.Layer.Contains("LIFECAD_spr"))
                        {
                            // tworzymy tablicę haszującą do obsługi atrybutów
                            Hashtable dH = GetAllAttribs(blok);
                            // przeskakujemy cały blok o innej nazwie sety docel powinny być sety!
                            if (GetAttribFromHashtable("BLOCK_TYPE", dH) != "Sprinkler") continue;
                            else
                            {
                                // tworzymy nowy obiekt sprinkler
                                Sprinkler s = new Sprinkler();
                                // modyfikujemy parametry
                                int _Id = 0;
                                // A missing or unparsable attribute leaves the value at 0 instead
                                // of throwing, so a sprinkler with bad data still joins the list
                                // with zeros.
                                Int32.TryParse(GetAttribFromHashtable("ID", dH), out _Id);
                                double _MinimumDensity = 0;
                                double.TryParse(GetAttribFromHashtable("MIN_DENSITY", dH), out _MinimumDensity);
                                double _MinimumPressureAtSprinkler = 0;
                                double.TryParse(GetAttribFromHashtable("MIN_PRESSURE_AT_SPRINKLER", dH), out _MinimumPressureAtSprinkler);
                                double _KFactor = 0;
                                double.TryParse(GetAttribFromHashtable("K-FACTOR_OFF", dH), out _KFactor);

                                // Attribute text can carry line breaks, which are removed before
                                // storing.
                                s.SprinklerType = ((String)(GetAttribFromHashtable("SPRINKLER_TYPE", dH))).Replace("\n", "");
                                s.SprinklerOrientation = ((String)(GetAttribFromHashtable("SPRINKLER_ORIENTATION", dH)).Replace("\n", ""));
                                s.OccupancyHazard = ((String)(GetAttribFromHashtable("OCCUPANCY_HAZARD", dH))).Replace("\n", "");
                                s.Id = _Id;
                                s.MinimumDensity = _MinimumDensity;
                                s.MinimumPressureAtSprinkler = _MinimumPressureAtSprinkler;
                                s.KFactor = _KFactor;

                                // robimy z niego końcówke wylotowa tworzymy obiekt instalacji 
                                Vertices sprinkler = new Vertices(i, blok.InsertionPoint[0], blok.InsertionPoint[1], blok.InsertionPoint[2], ga.ActiveDocument.Name, ElemetType.Sprinkler);
                                // do niego podczepiamy obiekt klasa sprink
                                sprinkler.sSprinkler = s;
                                sprinkler.Handle = blok.Handle;
                                sprinkler.DWG = ga.ActiveDocument.Name;

                                // SprinklersToCalculate is cleared at the start, so each call
                                // replaces the earlier result instead of adding to it.
                                Globals.SprinklersToCalculate.Add(sprinkler);
                            }
                        }
                    }


                }
                }
                finally
                {
                    // Clearing and deleting frees the name "LIFECADAREA" for the next call.
                    selSet.Clear();
                    selSet.Delete();
                }
            }
            else
            {
                //w regionie kodu wyrzucajacego wyjątek
                throw new Exception(Translator.Trans.T("Nie odnaleziono środowiska CAD"));
            }

            // ustalenie zmiennej globalnej dla pola pod instalację
            Globals.CalculationPow = faktyczny;

            // Returns the closed polyline's area in square drawing units. The same value is also
            // stored in Globals.CalculationPow.
            return faktyczny;
        }

        // zwraca listę błedów
        public List<string> GetErrorList()
        {
            return errorList;
        }

        // otwiera plik rysunku jeśli jest taka nazwa
        public void OpenFile(String fileName)
        {
            try
            {

                // jeśli nie znajdzie uruchamia go - najpierw sprawdza czy nie ma już gotowego
                if (!ActivateFile(Path.GetFileName(fileName)))
                {
                    // ActivateFile is given only the file name, so an open drawing with the same
                    // name in another folder counts as already open.
                    GcadVbaLib.GcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;
                    if (File.Exists(fileName) == false)
                    {
                        Print("Nie znaleziono pliku na dysku: " + fileName);

                        MessageBox.Show("Nie znaleziono pliku na dysku: " + fileName, "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                    // Type.Missing leaves the optional Open arguments at their defaults.
                    g.Documents.Open(fileName, Type.Missing, Type.Missing);
                    // ustalamy jako zmienną globalną nazwę aktywnego dokumentu po wykonanej akcji o'pen'
                    Globals.DwgName = g.ActiveDocument.Name;
                }

                // The floor lookup runs even when the drawing was already open, so Globals.H
                // follows the requested file every time. Matching is by the full path string as
                // passed in.
                foreach (Floor f in Globals.FloorItems.FloorList)
                {
                    if (f.DwgFile == fileName)
                    {
                        Globals.H = f.DefaultPipelineOrdinate;
                        break;
                    }
                }


            }
            catch (Exception ex)
            {
                // Errors are shown to the user and not rethrown, so callers such as MakeLeader
                // carry on in the drawing that is active.
                MessageBox.Show(ex.Message, "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        // Metoda służy auto liniowaniu
        public void AutoLine()
        {
            // odnajdujemy program
            GcadVbaLib.GcadApplication acaApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;
            double[] point = null;

            // jeśli znajdujemy to wykonujemy komendę
            if (acaApp != null && acaApp.ActiveDocument != null)
            {
                // deaktywowanie komendy już zarejestorwanej
                SendCmd("\x1B");
                // pytame o pierwszy punkt
                Print(Translator.Trans.T("Wybierz pierwszy punkt:"));
                // ustanawiam aktywację CAD-a jako aktualnie aktywnego procesu windows-a
                Microsoft.VisualBasic.Interaction.AppActivate(acaApp.Caption);
                try
                {
                    // GetPoint throws when the user cancels the pick. In that case point stays
                    // null and no line is started.
                    point = acaApp.ActiveDocument.Utility.GetPoint() as double[];
                }
                catch (Exception ex)
                {
                    logger.Info(ex.Message);
                }
                if (point != null)
                {

                    // point to tablica zawierająca wartości x i y punktu
                    string commandLine = String.Format(
                    "_LINE " + point[0].ToString().Replace(",", ".") + ","
                    + point[1].ToString().Replace(",", ".") + "\n");
                    // The trailing newline ends the first point, leaving LINE waiting for the
                    // user's next point.
                    SendCmd(commandLine);
                }

            }
            else
            {
                throw new Exception(Translator.Trans.T("Nie odnaleziono środowiska CAD"));
            }

        }



    }

}
