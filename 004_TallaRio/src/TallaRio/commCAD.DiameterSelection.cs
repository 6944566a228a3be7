/*
 * Sizes the pipes of the current section and draws a DN tag block on each segment in the running
 * AutoCAD instance. AdjustDiameter drives the whole run. It checks for a source and reads default
 * sprinkler data. It calls GetMaxDNFromLoop to get a lower bound for loop collectors. Then it
 * walks every PointList[j]–slistEl[j][i] pair, picks a branch by loop flags and pipe type, sizes
 * the pipe with CalculateDiameter, and inserts the tag. SetBendsDN then relabels the bend leaders.
 * State is shared through Globals: MaxDN only grows, SetH sets H per drawing, and CurrentSectionID
 * 0 marks the source section, which takes the project-wide MaxDN.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AutoCAD;
using DataStructure;

namespace TallaRio
{
    /// <summary>
    /// Klasa zawierająca metody służące do komunikacji z cadem
    /// </summary>
    public partial class commCAD : Bridge.IBridgeCAD
    {
        /// <summary>
        /// Główna funkcja obsługująca algorytm doboru.
        /// </summary>
        /// <param name="startID"></param>
        /// <param name="gr"></param>
        /// <param name="s"></param>
        /// <param name="bl"></param>
        /// <returns></returns>
        public double AdjustDiameter(int startID, Gh gr, Sections s, List<Block> bl)
        {
            // Old tags on the current section's descriptions layer are deleted before any new tag
            // block is inserted further down. Then the source blocks are counted. That count only
            // warns and never stops the run.
            DeletePipeTag(s.SectionList[Globals.CurrentSectionID].DescriptionsLayer);
            GetSourceCount(bl);

            Sprinkler stempSprinkler;
            // The tag block file name is built from the configured path plus the drawing scale.
            // For example, a DwgScale of 100 appends "100.dwg".
            string blockPath = configData.GetDWGPath("LIFEcad_spr_pipe_tag") + Globals.DwgScale + ".dwg";
            string occupancyHazard = "";
            stempSprinkler = new Sprinkler();

            // minimumPressureAtSprinkler is reused across segments. Collector branches and the
            // unsprinklered branch overwrite it. Any later branch that passes it to
            // CalculateDiameter sees the last value written, not the default from the search
            // below.
            double minimumPressureAtSprinkler = 0;
            // scale is the block insertion scale for every axis. Millimetre drawings use 10, metre
            // drawings use 0.01, and every other unit keeps 1.
            double scale = 1;
            // DNloop is the running lower bound for loop collector segments. It is seeded by
            // GetMaxDNFromLoop and can only rise inside the main loop.
            int DNloop = 0;
            bool isSource = false;

            //sprawdzamy jednostkÄ™ rysunku
            if (Globals.DwgUnits == Units.mm)
                scale = 10;
            if (Globals.DwgUnits == Units.m)
                scale = 0.01;

            // DetectLoops is run before any IsLoop flag is read in GetMaxDNFromLoop or the main
            // loop.
            gr.DetectLoops();

            // Attaches to the already running AutoCAD COM instance. The `as` cast yields null if
            // the object is not an AcadApplication.
            AcadApplication CAD = System.Runtime.InteropServices.Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

            //5.04 - jeÅ¼eli zaczynamy w sekcji source to znajdÅº plik z sourcem i wpisz od razu najwyÅ¼szÄ… Å›rednicÄ™
            if (Globals.CurrentSectionID == 0)
            {
                // For the source section, the source drawing is opened and its largest recorded DN
                // can raise Globals.MaxDN. If MaxDN is still 0 afterwards, no other section has
                // been sized yet, so the run stops with an error and returns 0.
                OpenFile(Globals.SourceDWG);
                int maxDNFromFile = GetMaxDN();
                if (maxDNFromFile > Globals.MaxDN)
                    Globals.MaxDN = maxDNFromFile;
                if (Globals.MaxDN == 0)
                {
                    Print("Brak danych o średnicach dla pozostałych sekcji. Przed wykonanień doboru dla sekcji 'Source' dobierz średnice dla pozostałych sekcji.");
                    errorList.Add("BŁĄD: Brak danych o średnicach dla pozostałych sekcji. Przed wykonanień doboru dla sekcji 'Source' dobierz średnice dla pozostałych sekcji.");
                    return 0;
                }
            }
            //przerwij jeÅ›li nie ma Column
            if (Globals.SourceID == -1)
            {
                // Runs after the section-0 check. A SourceID of -1 means no source was registered,
                // and every section then stops here with 0.
                Print("BŁĄD: nie znaleziono źródła w projekcie");
                errorList.Add("BŁĄD: nie znaleziono źródła w projekcie");
                return 0;
            }

            Print($"MaxDN->{Globals.MaxDN}");

            // Visited flags are cleared so that gr.B(startID) below starts from a fresh state.
            gr.ClearVisited();

            #region ustawienie danych do wydruku na rysunek
            //OBLICZENIA ODBYWAJÄ„ SIE W 3 WĘZŁAH!
            gr.B(startID);
            //wyszukiwanie parametrĂłw sprinklera
            for (int j = 0; j < gr.slistEl.Count; j++)
            {
                // Finds default sprinkler data. Only the first point, in PointList order, whose
                // sprinkler has a non-empty hazard and a non-zero minimum pressure is used. The
                // inner i loop only repeats the same check, and break leaves only that inner loop.
                // Once occupancyHazard is set, every later check is skipped. Points whose slistEl
                // list is empty are never inspected.
                for (int i = 0; i < gr.slistEl[j].Count; i++)
                    if (occupancyHazard == "")
                    {
                        if (gr.PointList[j].sSprinkler != null)
                            if (gr.PointList[j].sSprinkler.OccupancyHazard != "" && gr.PointList[j].sSprinkler.MinimumPressureAtSprinkler != 0)
                            {
                                occupancyHazard = gr.PointList[j].sSprinkler.OccupancyHazard;
                                minimumPressureAtSprinkler = gr.PointList[j].sSprinkler.MinimumPressureAtSprinkler;
                                // OH hazards get a pressure floor of 0.5. For example, 0.35
                                // becomes 0.5, while 0.7 stays 0.7.
                                if (occupancyHazard.Contains("OH"))
                                    minimumPressureAtSprinkler = Math.Max(0.5, minimumPressureAtSprinkler);
                                stempSprinkler = gr.PointList[j].sSprinkler;
                                break;
                            }
                    }
            }
#endregion
            // DNloop is passed in as 0 and comes back as the largest DN that the pre-pass computed
            // for loop collector segments.
            DNloop = GetMaxDNFromLoop(gr, s, occupancyHazard, stempSprinkler.SprinklerType, minimumPressureAtSprinkler, DNloop);
            // Each j is wrapped in its own try, so an exception abandons only the remaining
            // neighbours of that point. It is printed with the index, and the loop moves on to the
            // next j.
            for (int j = 0; j < gr.slistEl.Count; j++)
            {                
                try
                {
                    for (int i = 0; i < gr.slistEl[j].Count; i++)
                    {
                        // SetH is called before Globals.H is formatted into ELEVATION, so each tag
                        // gets the pipeline ordinate of the drawing that holds PointList[j].
                        SetH(gr, j);
                        gr.slistEl[j][i].Marked = true;
                        gr.PointList[j].Marked = true;

                        double x1 = gr.PointList[j].X;
                        double x2 = gr.slistEl[j][i].X;
                        double y1 = gr.PointList[j].Y;
                        double y2 = gr.slistEl[j][i].Y;

                        // The tag sits at the segment midpoint on z = 0. For example, (0,0)–(4,2)
                        // puts it at (2,1).
                        double[] blockpos = { (x1 + x2) / 2, (y1 + y2) / 2, 0 };
                        double[] wpoint = { x1, y1, 0 }, wpoint2 = { x2, y2, 0 };
                        // The angle is folded by π so the tag text never reads upside down. For
                        // example, a segment from (10,0) to (0,0) gives atan2(0,-10) = π, and π −
                        // π = 0.
                        double angle = Math.Atan2(y2 - y1, x2 - x1);
                        if (angle > Math.PI / 2) angle -= Math.PI;
                        if (angle <= -1.5707962267948965) angle += Math.PI;

                        // A segment counts as a source pipe when its layer name contains
                        // "_Source_". The flag decides below whether the tag is drawn in this
                        // section.
                        if (gr.GetPipeLayer(gr.slistEl[j][i].X, gr.slistEl[j][i].Y, gr.PointList[j].X, gr.PointList[j].Y).Contains("_Source_"))
                        {
                            isSource = true;
                        }
                        else
                            isSource = false;

                        //wpisz DN w tabele
                        //jesli jestesmy w pierwszym wezle to ku danych o DN
                        if (gr.slistEl[j][i].IsLoop&&gr.PointList[j].IsLoop)
                        {
                            Hashtable atri = new Hashtable();
                            // The length is the 3D distance converted to millimetres and rounded
                            // to a whole number. For example, 2.5 in a metre drawing gives 2500.
                            atri["LENGHT"] = Math.Round(ConvertLengthByUnit(GetDistance3D(wpoint, wpoint2)), 0);

                            //jeÅ›li nie jest loopiciem
                            if (gr.GetPipeType(gr.slistEl[j][i].X, gr.slistEl[j][i].Y, gr.PointList[j].X, gr.PointList[j].Y) == PipeType.Collectors)
                            {
                                double totalFlow = 0;       //zsumowany przepÅ‚yw wody przez pion
                                double totalPressure = 0;
                                string occupancyHazardOnLine = string.Empty;
                                string sprinklerTypeOnLine = string.Empty;

                                //v5.04
                                int liczbasp1 = CountSprinklerByLine(gr.slistEl[j][i].ID, gr, ref totalFlow, ref totalPressure, ref occupancyHazardOnLine, ref sprinklerTypeOnLine);
                                // The average pressure per sprinkler on the line becomes the
                                // pressure passed to CalculateDiameter.
                                minimumPressureAtSprinkler = totalPressure / liczbasp1;

                                if (Double.IsNaN(totalPressure))
                                {
                                    Print("totalPressure is nan");
                                    logger.Error("totalPressure is NaN");
                                }

                                //wybór połowy natrysków na pionie - liczba sprinklerów dzielona przez 2
                                //jeżeli liczba sprinklerów nieparzysta - 2 wyciąga się wyższe DN, 3 - niższe jest olewane - to niżej tego nie ma i wyciąga się niższa wartość
                                if (liczbasp1 % 2 == 0)
                                    liczbasp1 /= 2;
                                else
                                    liczbasp1 = (liczbasp1 / 2);
                                //testowe
                                totalFlow /= 2;
                                //Odjęcie DN do wysokości pod którą biegnie pier wewnętrzny
                                int tempPier1DN = 0;
                                try
                                {
                                    // Remove(0, 3) drops the first three characters of
                                    // CalculateDiameter's string, and the rest is parsed as an
                                    // integer. A parse failure lands in the catch. The result is
                                    // raised to the minimum DN for the sprinkler type.
                                    tempPier1DN = Math.Max(int.Parse(CalculateDiameter(gr, j, i, liczbasp1, s.SectionList[Globals.CurrentSectionID].MaxDN, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin, true, totalFlow, minimumPressureAtSprinkler).Remove(0, 3)), Globals.GetMinDN(stempSprinkler.SprinklerType, false, true));
                                    int tempDN = Math.Max(tempPier1DN, Globals.GetMinDN(stempSprinkler.SprinklerType, false, true));
                                    // A larger DN raises both DNloop and Globals.MaxDN. Smaller
                                    // results are ignored, so every later loop collector gets at
                                    // least the largest DN seen so far.
                                    if (tempDN > DNloop)
                                    {
                                        Print($"MaxDN->DN: {DNloop}->{tempDN}");
                                        DNloop = tempDN;
                                        //ustawienie najwiÄ™kszej wartoÅ›ci DN dla modelu
                                        if (Globals.MaxDN < tempDN)
                                            Globals.MaxDN = tempDN;
                                    }
                                    atri["PIPE_SIZE"] = "DN" + DNloop.ToString();
                                    // In the source section the tag always shows the project-wide
                                    // MaxDN, not this segment's own result.
                                    if (Globals.CurrentSectionID == 0)
                                        atri["PIPE_SIZE"] = "DN" + Globals.MaxDN.ToString();
                                }
                                catch (Exception exp)
                                {
                                    // Any failure in sizing or parsing falls back to the sprinkler
                                    // type's minimum DN, so the tag still gets a size.
                                    logger.Error(exp.Message);
                                    Print("DN - error (pk)");
                                    atri["PIPE_SIZE"] = "DN" + Globals.GetMinDN(stempSprinkler.SprinklerType, false, true).ToString();
                                }
                            }
                            else
                            {
                                //wyciÄ…ga liczbÄ™ spÅ™inklerÃ³w z danej huderowki
                                int LicznikSpr = gr.CountSpOnLine(gr.PointList[gr.slistEl[j][i].ID].Handle);
                                // Sprinklered neighbours pass flow 0 and pressure 0 to
                                // CalculateDiameter. The size then comes from the sprinkler count
                                // alone.
                                double totalFlow = 0;   //dodatkowa zmienna dla natrysków , jako parametr bier się 0 z racji tego że nie chcę się obliczać wynikowego DN w ten sposób, ale licze go jako jedną wartość; 
                                
                                //wybór połowy natrysków na pionie - liczba sprinklerów dzielona przez 2, dla ESFR bierzemy 4, jeżeli liczba sprinklerów nieparzysta - 2 wyciąga się wyższe DN, 3 - niższe jest olewane
                                LicznikSpr /= 2;

                                //zmiana dla esfr
                                if (gr.PointList[gr.slistEl[j][i].ID].sSprinkler != null)
                                {
                                    // After halving the count, for example 7 becomes 3, ESFR lines
                                    // are capped at 2 sprinklers.
                                    if (gr.PointList[gr.slistEl[j][i].ID].sSprinkler.SprinklerType.Contains("ESFR") && LicznikSpr > 2)
                                        LicznikSpr = 2;

                                    int DN;
                                    try
                                    {
                                        // The minimum DN comes from the neighbour's own sprinkler
                                        // type. The second branch below falls back to the type
                                        // found in the default search.
                                        DN = Math.Max(
                                            int.Parse(CalculateDiameter(gr, j, i, LicznikSpr, s.SectionList[Globals.CurrentSectionID].MaxDN, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin, false, 0, 0).Remove(0, 3)), Globals.GetMinDN(gr.PointList[gr.slistEl[j][i].ID].sSprinkler.SprinklerType, true, false));
                                        atri["PIPE_SIZE"] = "DN" + DN.ToString();
                                    }
                                    catch (Exception e)
                                    {
                                        logger.Error(e.Message);
                                        Print("DN - error");
                                        atri["PIPE_SIZE"] = "DN" + Globals.GetMinDN(gr.PointList[gr.slistEl[j][i].ID].sSprinkler.SprinklerType, true, false).ToString();
                                    }
                                }
                                else
                                {
                                    int DN;
                                    try
                                    {
                                        // With no sprinkler at the neighbour, the call uses the
                                        // current minimumPressureAtSprinkler. That may have been
                                        // set by an earlier collector segment.
                                        DN = Math.Max(int.Parse(CalculateDiameter(gr, j, i, LicznikSpr, s.SectionList[Globals.CurrentSectionID].MaxDN, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin, false, totalFlow, minimumPressureAtSprinkler).Remove(0, 3)), Globals.GetMinDN(stempSprinkler.SprinklerType, false, true));
                                        atri["PIPE_SIZE"] = "DN" + DN.ToString();
                                    }
                                    catch (Exception e)
                                    {
                                        logger.Error(e.Message);
                                        Print("DN - error (pb)");
                                        atri["PIPE_SIZE"] = "DN" + Globals.GetMinDN(stempSprinkler.SprinklerType, true, false).ToString();
                                    }
                                }
                            }
                            // string.Format with {0:N2} receives a string here, so the result is
                            // the F2 text of Globals.H. For example, 3.5 becomes "3.50".
                            atri["ELEVATION"] = string.Format("{0:N2}", Globals.H.ToString("F2"));

                            // Since LENGHT was rounded and cannot be negative, the length test
                            // always passes. What actually decides is the source match: a tag is
                            // drawn only for non-source pipes in ordinary sections, or source
                            // pipes in section 0. Other segments are sized but not drawn.
                            if ((int.Parse(atri["LENGHT"].ToString()) / scale >= 0) && ((!isSource && Globals.CurrentSectionID != 0) || (isSource && Globals.CurrentSectionID == 0)))
                            {
                                // The tag goes into the drawing that holds PointList[j], so that
                                // file is opened if another document is active.
                                if (gr.PointList[j].DWG != CAD.ActiveDocument.Name)
                                    OpenFile(gr.PointList[j].DWG);

                                AcadBlockReference blockRef = CAD.ActiveDocument.ModelSpace.InsertBlock(blockpos, blockPath, scale, scale, scale, angle);
                                
                                SetupAttribs(blockRef, atri);
                                
                                try
                                {
                                    // The DN written back to the element is parsed from the tag
                                    // text, so in section 0 it is the project-wide MaxDN. An
                                    // unparseable size stores 0.
                                    gr.slistEl[j][i].DN = int.Parse(atri["PIPE_SIZE"].ToString().Replace("DN", ""));
                                }
                                catch (Exception)
                                {
                                    gr.slistEl[j][i].DN = 0;
                                }
                            }
                            //2017-04-04
                            gr.RemoveElementFromList(gr.slistEl[j][i].ID, gr.PointList[j].ID);
                        }
                        else
                        {
                            //linie poziome, obliczenia dla odcinków poziomych edytowane, aby pobrać wartość DN
                            Hashtable atri = new Hashtable();
                            atri["LENGHT"] = Math.Round(ConvertLengthByUnit(GetDistance3D(wpoint, wpoint2)), 0);

                            //LifeCAD 1.0 obsługa dla J (start)
                            if (gr.GetPipeType(gr.slistEl[j][i].X, gr.slistEl[j][i].Y, gr.PointList[j].X, gr.PointList[j].Y) == PipeType.Collectors)
                            {
                                double totalFlow = 0;       //zsumowany przepływ wody przez pion
                                double totalPressure = 0;
                                string sOccupancyHazardOnLine = string.Empty;
                                string sSprinkerType = string.Empty;
                                int liczbasp = CountSprinklerByLine(gr.slistEl[j][i].ID, gr, ref totalFlow, ref totalPressure, ref sOccupancyHazardOnLine, ref sSprinkerType);                               
                                minimumPressureAtSprinkler = totalPressure / liczbasp;

                                int DN;
                                try
                                {
                                    DN = Math.Max(int.Parse(CalculateDiameter(gr, j, i, liczbasp, s.SectionList[Globals.CurrentSectionID].MaxDN, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin, true, totalFlow, minimumPressureAtSprinkler).Remove(0, 3)), Globals.GetMinDN(stempSprinkler.SprinklerType, false, true));
                                    atri["PIPE_SIZE"] = "DN" + DN.ToString();
                                    //ustawienie najwiÄ™kszej wartoÅ›ci DN dla modelu
                                    if (Globals.MaxDN < DN)
                                        Globals.MaxDN = DN;
                                    if (Globals.CurrentSectionID == 0)
                                        atri["PIPE_SIZE"] = "DN" + Globals.MaxDN.ToString();

                                    //dopisanie danych DN do obiektu
                                    gr.slistEl[j][i].DN = DN;
                                }
                                catch (Exception exp)
                                {
                                    logger.Error(exp.Message);
                                    Print("DN - error (k)" + exp.Message);
                                    atri["PIPE_SIZE"] = "DN" + Globals.GetMinDN(stempSprinkler.SprinklerType, false, true).ToString();
                                }
                            }
                            else
                            {
                                double totalFlow = 0;   //dodatkowa zmienna dla natrysków , jako parametr bier siÄ™ 0 z racji tego Å¼e nie chcÄ™ siÄ™ obliczaÄ‡ wynikowego DN w ten sposÃ³b, ale licze go jako jednÄ… wartoÅ›Ä‡; 
                                double totalPressure = 0;
                                string sOccupancyHazardOnLine = string.Empty;
                                string sSprinkerType = string.Empty;
                                // The count here comes from CountSprinklerByLine, not
                                // CountSpOnLine, and it is not halved.
                                int LicznikSpr = CountSprinklerByLine(gr.slistEl[j][i].ID, gr, ref totalFlow, ref totalPressure, ref sOccupancyHazardOnLine, ref sSprinkerType);

                                if (gr.PointList[gr.slistEl[j][i].ID].sSprinkler != null)
                                {
                                    //zmiana dla esfr
                                    if (gr.PointList[gr.slistEl[j][i].ID].sSprinkler.SprinklerType.Contains("ESFR") && LicznikSpr > 4)
                                        LicznikSpr = 4;

                                    int DN;
                                    try
                                    {
                                        DN = Math.Max(
                                            int.Parse(CalculateDiameter(gr, j, i, LicznikSpr, s.SectionList[Globals.CurrentSectionID].MaxDN, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin, false, 0, 0).Remove(0, 3)), Globals.GetMinDN(gr.PointList[gr.slistEl[j][i].ID].sSprinkler.SprinklerType, false, false));
                                        atri["PIPE_SIZE"] = "DN" + DN.ToString();
                                    }
                                    catch (Exception e)
                                    {
                                        logger.Error(e.Message);
                                        Print("DN - error (b)");
                                        atri["PIPE_SIZE"] = "DN" + Globals.GetMinDN(gr.PointList[gr.slistEl[j][i].ID].sSprinkler.SprinklerType, false, false).ToString();
                                    }
                                }
                                else
                                {
                                    int DN;
                                    try
                                    {
                                        // The pressure is averaged over this line, with the same
                                        // OH floor of 0.5 used in the default search. For example,
                                        // a total of 1.2 over 4 sprinklers gives 0.3, which an OH
                                        // line raises to 0.5.
                                        if (sOccupancyHazardOnLine.Contains("OH"))
                                            minimumPressureAtSprinkler = Math.Max(0.5, totalPressure / LicznikSpr);
                                        else
                                            minimumPressureAtSprinkler = totalPressure / LicznikSpr;

                                        DN = Math.Max(int.Parse(CalculateDiameter(gr, j, i, LicznikSpr, s.SectionList[Globals.CurrentSectionID].MaxDN, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin, false, totalFlow, minimumPressureAtSprinkler).Remove(0, 3)), Globals.GetMinDN(sSprinkerType, false, false));
                                        atri["PIPE_SIZE"] = "DN" + DN.ToString();
                                    }
                                    catch (Exception e)
                                    {
                                        logger.Error(e.Message);
                                        Print("DN - error (bb)");
                                        // The fallback minimum uses the (false, true) flags, while
                                        // the try block uses (false, false).
                                        atri["PIPE_SIZE"] = "DN" + Globals.GetMinDN(sSprinkerType, false, true).ToString();
                                    }
                                }
                            }
                            //LifeCAD 1.0 obsługa dla J (end)

                            atri["ELEVATION"] = string.Format("{0:N2}", Globals.H.ToString("F2"));

                            if ((int.Parse(atri["LENGHT"].ToString()) / scale >= 0) && ((!isSource && Globals.CurrentSectionID != 0) || (isSource && Globals.CurrentSectionID == 0)))
                            {
                                //nie wspawaÄ‡ gdy wychodzi spoza kondygnacji
                                if (gr.PointList[j].DWG != CAD.ActiveDocument.Name)
                                    OpenFile(gr.PointList[j].DWG);
                                // A tag is inserted only when both ends lie in the same drawing.
                                // Segments that cross drawings print "Pion->Pion" but still get a
                                // DN stored just below.
                                if (gr.PointList[j].DWG == gr.slistEl[j][i].DWG)
                                {
                                    AcadBlockReference blockRef = CAD.ActiveDocument.ModelSpace.InsertBlock(blockpos, blockPath, scale, scale, scale, angle);
                                    SetupAttribs(blockRef, atri);
                                }
                                else
                                {
                                    Print("Pion->Pion");
                                }
                                try
                                {
                                    gr.slistEl[j][i].DN = int.Parse(atri["PIPE_SIZE"].ToString().Replace("DN", ""));
                                }
                                catch (Exception)
                                {
                                    gr.slistEl[j][i].DN = 0;
                                }
                            }
                            //2017-04-04
                            gr.RemoveElementFromList(gr.slistEl[j][i].ID, gr.PointList[j].ID);
                        }
                    }
                }
                catch (Exception exp)
                {
                    Print($"{exp.Message} i{j}");
                }
            }

            //uaktualnienie wartoci globalnych przepywÃ³w
            Globals.TotalH = Globals.TotalV * 60 * 4;
            Globals.TotalQ = Globals.TotalV * 11110;

            // set diameters of the bends
            SetBendsDN(gr, s, CAD);

            // Every exit of AdjustDiameter returns 0. The results reach the caller only through
            // the drawn tags, the element DN values and Globals.
            return 0;
        }

        /// <summary>
        /// Metoda ustawiająca odpowiedni offset dla piętra
        /// </summary>
        /// <param name="gr">Graf połączeń</param>
        /// <param name="i">id kondygnacji</param>
        private static void SetH(Gh gr, int i)
        {
            // Matching is by file name only: each floor's DwgFile path is cut to its name and
            // compared with the point's DWG. If no floor matches, Globals.H keeps the value from
            // the previous call.
            var fileName = string.Empty;
            foreach (Floor f in Globals.FloorItems.FloorList)
            {
                fileName = Path.GetFileName(f.DwgFile);
                if (fileName == gr.PointList[i].DWG)
                {
                    Globals.H = f.DefaultPipelineOrdinate;
                    return;
                }
            }
        }

        /// <summary>
        /// Metoda zliczająca w projekcie liczbę wystąpień bloku źródła. Powinno być tylko 1 w projekcie. Jeżeli bloków jest więcej niż 1 to nie ma gwarancji że algorytm działa poprawnie.
        /// </summary>
        /// <param name="bl"></param>
        private void GetSourceCount(List<Block> bl)
        {
            // A null list is skipped without a warning.
            if (bl == null)
                return;

            // A block counts as a source only if its name contains the configured source name, its
            // layer contains "Source", and its scale is above 0.001. Only a count above 1 produces
            // the warning.
            var s = 0;
            foreach (var item in bl)
                if (item.Name.Contains(configData.GetSourceBlockName()) && item.LayerName.Contains("Source") && item.Scale>0.001)
                    s++;
            if (s > 1)
            {
                Print("Uwaga: Wykryto wiele źródeł w projekcie!. Przenieś źródło na warstwę tymczasową");
                errorList.Add("Wykryto wiele źródeł w projekcie!. Przenieś źródło na warstwę tymczasową");
            }
        }

        private int GetSourceDN(AcadApplication CAD)
        {
            var returnVal = 0;
            // Opens every floor drawing that has a non-empty path, then activates any open
            // document whose name is exactly "Rysunek1.dwg".
            foreach (Floor f in Globals.FloorItems.FloorList)
            {
                if (f.DwgFile != string.Empty)
                    CAD.ActiveDocument.Application.Documents.Open(f.DwgFile);
            }

            foreach (AcadDocument d in CAD.ActiveDocument.Application.Documents)
            {
                Print(d.Name);
                if (d.Name == "Rysunek1.dwg")
                    d.Activate();
            }           
            return returnVal;
        }
        
        /// <summary>
        /// Searches the open documents for the floor drawing that holds a source block and returns
        /// its full path. The empty string means none was found.
        /// </summary>
        private string FindSourceFile()
        {
            int c = 0;
            AcadApplication CAD = System.Runtime.InteropServices.Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

            foreach (Floor f in Globals.FloorItems.FloorList)
            {
                if (f.DwgFile != string.Empty)
                {
                    // Only documents whose name equals the floor file's name are examined. Each
                    // one is activated so the selection set works on it.
                    foreach (AcadDocument d in CAD.ActiveDocument.Application.Documents)
                    {
                        if (d.Name != Path.GetFileName(f.DwgFile))
                            continue;
                        d.Activate();
                        // DXF group code 0 filtered to "INSERT" limits the selection to block
                        // references, which lets the `as AcadBlockReference` cast below work.
                        short[] filter = { 0 };
                        object[] data = { "INSERT" };
                        AcadSelectionSet SelectionSet = null;
                        SelectionSet = CAD.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetBlockSource");
                        SelectionSet.Clear();
                        SelectionSet.Select(AcSelect.acSelectionSetAll, null, null, filter, data);

                        for (int i = 0; i < SelectionSet.Count; i++)
                        {
                            if ((SelectionSet.Item(i) as AcadBlockReference).Name.Contains(configData.GetSourceBlockName()))
                            {
                                c++;
                                // The selection set is deleted on both the found and not-found
                                // paths, so its fixed name is free for the next Add.
                                SelectionSet.Delete();
                                Print($"Source in file: {f.DwgFile}");
                                return f.DwgFile;
                            }
                        }
                        SelectionSet.Delete();
                    }
                }           
            }
            return "";
        }

        /// <summary>
        /// Metoda służąca do aktywowania pliku DWG
        /// </summary>
        /// <param name="fileName">Nazwa aktywowanego pliku</param>
        /// <returns>True/False</returns>
        public bool ActivateFile(string fileName)
        {
            AcadApplication CAD = System.Runtime.InteropServices.Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            // Each open document name is printed while searching. On a match, Globals.DwgName is
            // synced with the newly active document.
            foreach (AcadDocument d in CAD.ActiveDocument.Application.Documents)
            {
                Print(d.Name);
                if (d.Name == fileName)
                {
                    d.Activate();
                    Globals.DwgName = CAD.ActiveDocument.Name;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Metoda ustawia średnicę kolan w dokumencie AutoCAD
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="s"></param>
        /// <param name="CAD"></param>
        private void SetBendsDN(Gh gr, Sections s, AcadApplication CAD)
        {
            // Runs after the main loop. For each bend of the current section, the DN is read from
            // gr at the leader's insertion point and written into the leader's PIPE_SIZE
            // attribute.
            var bendsList = GetBends(s.SectionList[Globals.CurrentSectionID].Name);
            foreach (var item in bendsList)
            {
                int DN = 0;
                // The bend's current diameter text is parsed with TryParse, so text that does not
                // parse leaves DN at 0 without throwing.
                int.TryParse(item.Diameter.Replace("DN", "").Trim(), out DN);
                AcadMLeader leader = CAD.ActiveDocument.HandleToObject(item.Handle) as AcadMLeader;
                double[] point = GetLeaderInsertPoint(CAD, leader);

                string dn = "DN" + gr.GetDN(point[0], point[1], "");
                SetLeaderAttrib(CAD, leader, "PIPE_SIZE", dn);
            }
        }

        /// <summary>
        /// A pre-pass over loop collector segments that only computes the largest DN and draws
        /// nothing. It starts from maxLoopDN and returns the maximum of that and every successful
        /// result. It also sets the Marked flags on the pairs it visits.
        /// </summary>
        private int GetMaxDNFromLoop(Gh gr, Sections s,string occupancyHazard, string sprinklerType, double minPressureAtSprinkler, int maxLoopDN)
        {
            for (var j = 0; j < gr.slistEl.Count; j++)
            {
                try
                {
                    for (var i = 0; i < gr.slistEl[j].Count; i++)
                    {
                        gr.slistEl[j][i].Marked = true;
                        gr.PointList[j].Marked = true;

                        if (gr.slistEl[j][i].IsLoop && gr.PointList[j].IsLoop)
                        {
                            if (gr.GetPipeType(gr.slistEl[j][i].X, gr.slistEl[j][i].Y, gr.PointList[j].X, gr.PointList[j].Y) == PipeType.Collectors)
                            {
                                double totalFlow = 0;       //zsumowany przepływ wody przez pion
                                double totalPressure = 0;
                                string sOccupancyHazardOnLine = string.Empty;
                                string sSprinkerType = string.Empty;
                                int liczbasp1 = CountSprinklerByLine(gr.slistEl[j][i].ID, gr, ref totalFlow, ref totalPressure, ref sOccupancyHazardOnLine, ref sSprinkerType);
                                // minPressureAtSprinkler is a value parameter, so reassigning it
                                // here does not change the caller's variable.
                                minPressureAtSprinkler = totalPressure / liczbasp1;
                                // Odd counts round up here. For example, 5 gives 3 and 6 gives 3,
                                // which contrasts with the round-down in AdjustDiameter.
                                if (liczbasp1 % 2 == 0)
                                    liczbasp1 /= 2;
                                else
                                    liczbasp1 = (liczbasp1 / 2) + 1;

                                // Dividing the flow by 1.75 keeps more flow than the halving used
                                // in the main loop, for example 35 becomes 20 instead of 17.5.
                                totalFlow /= 1.75;
                                //Odjęcie DN do wysokości pod którą biegnie pier wewnętrzny
                                int tempPier1DN = 0;
                                try
                                {
                                    tempPier1DN = Math.Max(int.Parse(CalculateDiameter(gr, j, i, liczbasp1, s.SectionList[Globals.CurrentSectionID].MaxDN, s.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial, s.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin, s.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial, s.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin, true, totalFlow, minPressureAtSprinkler).Remove(0, 3)), Globals.GetMinDN(sSprinkerType, false, true));
                                    // Failed segments are logged and skipped, so they leave
                                    // maxLoopDN unchanged.
                                    if (tempPier1DN > maxLoopDN)
                                        maxLoopDN = tempPier1DN;   
                                }
                                catch (Exception exp)
                                {
                                    logger.Error(exp.Message);
                                    Print("DN - error: " + exp.Message);
                                }
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    Print($"{exp.Message} i{j}");
                }
            }
            return maxLoopDN;
        }
        /// <summary>
        /// Metoda zwraca odpowiednią wartość długości z przeliczeniem z jednostki rysunku do milimetrów
        /// </summary>
        /// <param name="inValue">Wartość wejściowa jednostki rysunku</param>
        /// <returns>Wartość w milimetrach</returns>
        private static double ConvertLengthByUnit(double inValue)
        {
            // Drawing units are converted to millimetres: cm ×10, m ×1000. Any other unit returns
            // the input unchanged. For example, 2.5 m gives 2500.
            if (Globals.DwgUnits == Units.cm)
                return inValue * 10.0;
            else if (Globals.DwgUnits == Units.m)
                return inValue * 1000.0;
            else
                return inValue;
        }
    }
}
