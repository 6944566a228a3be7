/*
 * Builds a multi-page A4 PDF hydraulic calculation report for the current sprinkler section and
 * writes it to the temp path returned by configData.GetCalcPDFTempFile. saveToPDF reads shared
 * state from Globals: the calculated pipe segments, the sprinklers in the calculation area, the
 * current section index and name, and the pump name. It also takes the project data, plus result
 * values passed in as display strings that it parses into numbers. It builds every table first and
 * then adds them page by page: project, pipe and sprinkler data; storage data; the results table;
 * an optional pump curve page; and a legend. Because the page count is known only after layout,
 * the method writes the file once, reads the page count back into the report, and then calls
 * itself to write the file again with the footer handler attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using DataStructure;
using System.Threading;
using System.Web;

namespace _4PagesReport
{
    /// <summary>
    /// Generates the calculation PDF through a single entry point, saveToPDF. The static fields
    /// below are shared by every instance, so values set through one generator can be read through
    /// any other.
    /// </summary>
    public class ReportGeneratorCalc
    {

        /// <summary>
        /// Starts as null and is filled on the first read of GetBigRandom. From then on every
        /// instance gets the same string until something assigns a new value.
        /// </summary>
        private static string bigRandom;
        /// <summary>
        /// Holds the page count read back from the first pass of saveToPDF, kept as text. It is
        /// static, so it keeps the last report's count until the next first pass overwrites it.
        /// </summary>
        private static string numberOfPages;

        /// <summary>
        /// Static copy of the report's footer application name. saveToPDF refreshes it from the
        /// Report on every pass.
        /// </summary>
        private static string appNameOnFooter;

        /// <summary>
        /// While true, the next saveToPDF pass attaches the PDFFooterCalc page event and then
        /// resets this flag to false. Only the page-count branch at the end of saveToPDF sets it to
        /// true, just before the method calls itself. A first call with an already filled page
        /// counter therefore gets a footer only if a caller set this flag beforehand.
        /// </summary>
        public bool IsSecondRun
        {
            get;
            set;
        }

        public bool IsRomanian
        {
            get;
            set;
        }




        /// <summary>
        /// Lazily builds a 13-digit numeric string. The first part comes from Next(1000000,
        /// 9000000), a value from 1000000 to 8999999, and the second from Next(100000, 900000), a
        /// value from 100000 to 899999. For example, 4821937 and 305118 give "4821937305118". Both
        /// parts always have a fixed width, so the total length is always 13 while the field stays
        /// unset.
        /// </summary>
        public string GetBigRandom
        {
            get
            {
                // The string is built only when nothing is stored yet. After that, reads return
                // the cached value until the setter replaces it, and setting null makes the next
                // read build a new one.
                if(bigRandom==null)
                {
                    bigRandom=new Random().Next(1000000, 9000000).ToString();
                    // Each new Random() created without a seed may take its seed from the clock.
                    // Two instances created in the same clock tick would then repeat the same
                    // sequence, so the short pause separates the second instance from the first.
                    Thread.Sleep(20);
                    bigRandom+=new Random().Next(100000, 900000).ToString();
                }
                return bigRandom;
            }
            set
            {
                bigRandom=value;
            }
        }

        /// <summary>
        /// Plain accessor over the static page-count string. saveToPDF sets it from
        /// PdfReader.NumberOfPages during the page-count pass.
        /// </summary>
        public string NumberOfPages
        {
            get
            {
                return numberOfPages;
            }
            set
            {
                numberOfPages=value;
            }
        }

        /// <summary>
        /// Accessor over the static footer name. saveToPDF assigns it from report.AppNameOnFooter
        /// before the document opens, so it is current by the time any page event runs.
        /// </summary>
        public string AppNameOnFooter
        {
            get
            {
                return appNameOnFooter;
            }
            set
            {
                appNameOnFooter=value;
            }
        }

        /// <summary>
        /// Writes the calculation PDF for the current section. The label and combo box arguments
        /// arrive as display text: seven are parsed to doubles, while comboBoxPompWork and
        /// labelDiameterSuctionPipeVal are printed as given. The report supplies the footer name
        /// and the page counter, and pd supplies the project details and the section list.
        /// Everything else comes from Globals, which must already hold the finished calculation.
        /// Any exception, such as a missing image, font or chart file, or a bad section index,
        /// reaches the caller.
        /// </summary>
        public void saveToPDF(Report report, ProjectData pd, string labelQVal, string labelHVal, string labelVVal, string labelCalculatedFieldAreaVal, string labelPressureLossVal, string labelCapacityVal, string labelDiameterSuctionPipeVal, string comboBoxPompWork, string numericUpDownMaximumWaterSpeedInDistributionPipelines)
        {
            // Numeric results start at 0.0 so that a value that fails to parse prints as "0". The
            // hazard class falls back to "OH1" when no sprinklers are listed for calculation.
            double Q=0.0, H=0.0, V=0.0, calculatedFieldArea=0.0, capacity=0.0, maximumWaterSpeedInDistributionPipelinesVal=0.0, suctionPpLost=0.0;
            string hazardClass="OH1", pumpWork=comboBoxPompWork, wspadnicaSsawny=labelDiameterSuctionPipeVal, theMaximumSpeedIsBetweenNodess="";
            string sprinklerTypes="";
            // mSpeed stays 0 and the node range stays empty when Globals.GetMaxSpeed returns null,
            // so the report then prints a speed of "0" with no node pair.
            double mSpeed=0;
            // Holds the pump node number and remains 0 when no segment of type Pump exists.
            int pNode=0;
            // Reads the segment that Globals reports as having the highest velocity. Its V is
            // rounded to two places; for example, 3.456 becomes 3.46. Its start and end node
            // numbers are joined with a hyphen, so nodes 4 and 7 give "4-7".
            CalcData maxSpeed=Globals.GetMaxSpeed();
            if(maxSpeed!=null)
            {
                mSpeed=Math.Round(maxSpeed.V, 2);
                theMaximumSpeedIsBetweenNodess=maxSpeed.StartNumber.ToString()+"-"+maxSpeed.EndNumber.ToString();
            }


            // Each TryParse uses the current culture, so the label text must use that culture's
            // decimal separator. On failure the out variable is set to 0 and no exception is
            // thrown, which means an unparsable label prints as "0" in the report.
            double.TryParse(labelQVal, out Q);
            double.TryParse(labelHVal, out H);
            double.TryParse(labelVVal, out V);
            double.TryParse(labelCalculatedFieldAreaVal, out calculatedFieldArea);
            double.TryParse(labelPressureLossVal, out suctionPpLost);
            double.TryParse(labelCapacityVal, out capacity);
            double.TryParse(numericUpDownMaximumWaterSpeedInDistributionPipelines, out maximumWaterSpeedInDistributionPipelinesVal);

            // Scans every calculated segment and keeps the EndNumber of the last segment of type
            // Pump. If several pump segments exist, the last one in list order wins.
            foreach(CalcData cd in Globals.CalculationData)
            {
                if(cd.ElemetType == ElemetType.Pump)
                {
                    pNode=cd.EndNumber;
                }
            }
            // The hazard class comes from the first sprinkler in the list only. The loop then
            // builds a "; "-separated list of sprinkler descriptions, each made of the type,
            // orientation and "K" plus the K-factor. A description is appended only if the text
            // built so far does not already contain it, and each entry, including the last, ends
            // with "; ". For example, two identical sprinklers plus one different one give two
            // entries.
            if(Globals.SprinklersToCalculate.Count > 0)
            {
                hazardClass=Globals.SprinklersToCalculate[0].sSprinkler.OccupancyHazard;
                foreach(Vertices vert in Globals.SprinklersToCalculate)
                {
                    if(!sprinklerTypes.Contains(vert.sSprinkler.SprinklerType+" "+vert.sSprinkler.SprinklerOrientation+" - K"+vert.sSprinkler.KFactor))
                    {
                        sprinklerTypes+=vert.sSprinkler.SprinklerType+" "+vert.sSprinkler.SprinklerOrientation+" - K"+vert.sSprinkler.KFactor+"; ";
                    }
                }
            }

            // Both logos are loaded before the output file is opened. If an image is missing,
            // GetInstance throws before any file is created or truncated.
            iTextSharp.text.Image bigLogo=iTextSharp.text.Image.GetInstance(configData.GetImagePath("header.png"));
            iTextSharp.text.Image smallLogo=iTextSharp.text.Image.GetInstance(configData.GetImagePath("foot.png"));

            // Loads arial.ttf from the Windows Fonts folder with Identity-H encoding and embedding
            // turned on. CreateFont throws if the file is not there, again before the output
            // stream is opened.
            BaseFont bf=BaseFont.CreateFont(Environment.GetFolderPath(Environment.SpecialFolder.Fonts)+"\\arial.ttf", BaseFont.IDENTITY_H, true);



            // Creates the temp folder if it does not exist; CreateDirectory does nothing when the
            // folder is already there. The same path is written on both passes and read back
            // between them.
            string pdfPathName=configData.GetCalcPDFTempFile();
            Directory.CreateDirectory(Path.GetDirectoryName(pdfPathName));
            FileStream fs=null;
            try
            {
                // FileMode.Create truncates any existing file. If an exception is thrown before
                // the closes at the end, the catch closes this stream and passes the error on.
                fs=new FileStream(pdfPathName, FileMode.Create);

                // All fonts are built-in Helvetica with the CP1250 Central European code page,
                // which is what lets Polish letters such as ą, ł and ź in the labels print. Sizes
                // range from 6 to 15 points, and only the last font sets a colour (RGB 31, 70,
                // 109).
                Font footerFont=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 6f, Font.NORMAL);
                Font titileFontTextNormalBlack=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 8, Font.NORMAL);
                Font titileFontTextNormalBlackUnderline=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 8, Font.UNDERLINE);
                Font titileFontTextNormalBlackBold=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 8, Font.BOLD);
                Font titileFontTextNormalBlackBold2=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 10, Font.NORMAL);
                Font subTitleFontTextNormalBlack=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 11, Font.NORMAL);
                Font subTitleFontTextNormalBold=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 11, Font.BOLD);
                Font titileFontTextBigBlackBold=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 12, Font.BOLD);
                Font headerFontTextBigBlack=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 13, Font.NORMAL);
                Font headerFontTextHugeBlack=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 15, Font.NORMAL);
                Font headerFontTextHugeBlackBoldUnderline=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 15, Font.BOLD);
                Font headerFontTextHugeBlackUnderline=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 15, Font.BOLD|Font.UNDERLINE);
                Font headerFontTextHugeBlue=FontFactory.GetFont(FontFactory.HELVETICA, "CP1250", 15, Font.BOLD, new iTextSharp.text.BaseColor(31, 70, 109));


                // A4 page with 25-point left and right margins, a 30-point top margin and a
                // 102-point bottom margin. Body content therefore stops 102 points above the
                // bottom edge of every page.
                Document doc=new Document(PageSize.A4, 25f, 25f, 30f, 102f);
                // Binds the writer to the stream. This must happen before doc.Open, because the
                // writer has to be listening when the document starts producing pages.
                PdfWriter writer=PdfWriter.GetInstance(doc, fs);

                List<string> listForIds=new List<string>();


                // Copied on every pass, so the footer name always matches the Report passed in
                // rather than one from an earlier call.
                AppNameOnFooter=report.AppNameOnFooter;

                doc.AddAuthor("RentaVio");
                // The footer event is attached before doc.Open so that the handler also covers the
                // first page. The flag is reset right away, so a later first pass starts without a
                // footer.
                if(IsSecondRun)
                {
                    writer.PageEvent=new PDFFooterCalc();
                    IsSecondRun=false;
                }
                doc.Open();
                // Every table is locked to this width in points. Relative column widths are shared
                // out of 550, so a 5:8:9:3 split gives 110, 176, 198 and 66 points.
                float tableWidth=550.0f;
                float[] widthsFotTableMain={10f};
                float[] widths3={10f, 10f};

                // One-column table holding the small logo in a 40-point-high centred cell. The
                // logo is scaled to fit 240 by 70 points.
                PdfPTable tableMain=new PdfPTable(1);
                tableMain.TotalWidth=tableWidth;
                tableMain.LockedWidth=true;
                tableMain.SetWidths(widthsFotTableMain);

                // ScaleToFit keeps the aspect ratio and uses the smaller of the two scale factors.
                // An 800×130 image, for example, is scaled by min(1000/800, 65/130) = 0.5 to
                // 400×65. In practice the 65-point height is the limit. This same image object is
                // added at the top of every page.
                bigLogo.ScaleToFit(1000.0f, 65f);
                bigLogo.Alignment=iTextSharp.text.Image.ALIGN_RIGHT;
                bigLogo.SpacingAfter=1;
                bigLogo.SpacingBefore=1;

                smallLogo.ScaleToFit(240.0f, 70f);
                smallLogo.Alignment=iTextSharp.text.Image.ALIGN_RIGHT;
                smallLogo.SpacingAfter=1;
                smallLogo.SpacingBefore=1;

                PdfPCell cell1=new PdfPCell(smallLogo);
                cell1.FixedHeight=40f;
                cell1.HorizontalAlignment=PdfPCell.ALIGN_CENTER;
                cell1.VerticalAlignment=PdfPCell.ALIGN_MIDDLE;
                cell1.PaddingBottom=1f;
                cell1.PaddingTop=1f;

                tableMain.AddCell(cell1);

                // One-column block for the first page title, with 25 points of space above it. The
                // next two variables are only other names for this same table, so both AddCell
                // calls stack their cells in it, one row each.
                PdfPTable tableFirstPage=new PdfPTable(1);
                tableFirstPage.TotalWidth=tableWidth;
                tableFirstPage.LockedWidth=true;
                tableFirstPage.SpacingBefore=25f;

                PdfPTable tableFirstPageRaport=tableFirstPage;
                tableFirstPageRaport.AddCell(
                   new PdfPCell(new Paragraph("Raport z obliczeń hydraulicznych", headerFontTextHugeBlackBoldUnderline))
                   {
                       BorderWidth=0f,
                       HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                       MinimumHeight=30f
                   }
               );

                PdfPTable tableFirstPageSectionName=tableFirstPage;
                // Shows the current section name from Globals. String concatenation turns a null
                // name into just the label.
                tableFirstPageSectionName.AddCell(
                   new PdfPCell(new Paragraph("NAZWA SEKCJI: "+Globals.CurrentSectionName, titileFontTextBigBlackBold))
                   {
                       BorderWidth=0f,
                       HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                       MinimumHeight=30f
                   }
               );

                // Two-column heading row with a 15:14 split, about 284 and 266 points. The left
                // heading roughly spans the first two columns of the four-column table below (110
                // + 176 = 286), and the right heading spans the last two.
                PdfPTable tableProjectData=new PdfPTable(2);
                tableProjectData.TotalWidth=tableWidth;
                tableProjectData.LockedWidth=true;
                tableProjectData.SpacingBefore=25f;
                tableProjectData.SetWidths(new float[] { 15f, 14f });

                // The Left and Right variables both refer to tableProjectData. Cells fill the
                // table left to right in the order they are added, so the first cell becomes the
                // left heading and the second the right one.
                PdfPTable tableProjectDataLeft=tableProjectData;
                tableProjectDataLeft.AddCell(
                       new PdfPCell(new Paragraph("Dane projektu:", titileFontTextBigBlackBold))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
                   );

                PdfPTable tableProjectDataRight=tableProjectData;
                tableProjectDataRight.AddCell(
                        new PdfPCell(new Paragraph("Wyniki obliczeń źródła/pompy:", titileFontTextBigBlackBold))
                        {
                            BorderWidth=0f,
                            HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                            MinimumHeight=30f
                        }
                    );


                // Four-column grid with widths 5:8:9:3, giving 110, 176, 198 and 66 points. Every
                // variable assigned from nestedTable below is the same table. Cells wrap into rows
                // of four, each made of a project label and value on the left, then a pump or
                // source result label and value on the right. Ten such rows follow, so adding or
                // removing a single cell shifts every later cell into the wrong column.
                PdfPTable nestedTable=new PdfPTable(4);
                nestedTable.TotalWidth=tableWidth;
                nestedTable.LockedWidth=true;
                nestedTable.SetWidths(new float[] {5f, 8f, 9f, 3f });

                PdfPTable tableProjectDataLeftNested=nestedTable;
                // First row: project name pair, then the pump flow pair. Cells have no border, so
                // the grid is invisible and only the alignment shows.
                tableProjectDataLeftNested.AddCell(
                        new PdfPCell(new Paragraph("Nazwa projektu:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectNameData=nestedTable;
                tableProjectNameData.AddCell(
                        new PdfPCell(new Paragraph(pd.Name, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectPosterunekData=nestedTable;

                tableProjectPosterunekData.AddCell(
                        new PdfPCell(new Paragraph("Przepływ obliczeniowy pompy Q [l/min]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectPosterunekDataVal=nestedTable;
                // Prints the parsed Q with default double formatting in the current culture. A
                // label that failed to parse therefore appears as "0" rather than as the original
                // text.
                tableProjectPosterunekDataVal.AddCell(
                        new PdfPCell(new Paragraph(Q.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );



                PdfPTable tableProjectLocationNameData=nestedTable;
                tableProjectLocationNameData.AddCell(
                        new PdfPCell(new Paragraph("Adres Inwestycji:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectLocationNameDataVal=nestedTable;
                tableProjectLocationNameDataVal.AddCell(
                        new PdfPCell(new Paragraph(pd.Location, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectPumpWysokPodn=nestedTable;
                tableProjectPumpWysokPodn.AddCell(
                        new PdfPCell(new Paragraph("Wysokość podnoszenia pompy H [bar]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectPumpWysokPodnVal=nestedTable;
                tableProjectPumpWysokPodnVal.AddCell(
                        new PdfPCell(new Paragraph(H.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectDesignerNameData=nestedTable;
                tableProjectDesignerNameData.AddCell(
                        new PdfPCell(new Paragraph("Projektant:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );
                PdfPTable tableProjectDesignerNameDataVal=nestedTable;
                tableProjectDesignerNameDataVal.AddCell(
                        new PdfPCell(new Paragraph(pd.Designer, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectHoursOperatingTime=nestedTable;

                tableProjectHoursOperatingTime.AddCell(
                        new PdfPCell(new Paragraph("Czas działania instalacji [min]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectHoursOperatingTimeVal=nestedTable;
                // Reads the operating time of the section at Globals.CurrentSectionID. The same
                // indexed lookup is repeated for every section field below, so an invalid index
                // fails at the first of these lookups and ends the whole report.
                tableProjectHoursOperatingTimeVal.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].OperatingTime.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectInvestorNameDataCompany=nestedTable;
                tableProjectInvestorNameDataCompany.AddCell(
                        new PdfPCell(new Paragraph("Inwestor:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectInvestorNameDataCompanyVal=nestedTable;
                tableProjectInvestorNameDataCompanyVal.AddCell(
                        new PdfPCell(new Paragraph(pd.Investor, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectSectionBuildingType=nestedTable;
                tableProjectSectionBuildingType.AddCell(
                        new PdfPCell(new Paragraph("Rodzaj sekcji:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectSectionBuildingTypeVal=nestedTable;
                tableProjectSectionBuildingTypeVal.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].InstallationType, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectNoteLabel=nestedTable;
                tableProjectNoteLabel.AddCell(
                        new PdfPCell(new Paragraph("Uwagi:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectNoteText=nestedTable;
                tableProjectNoteText.AddCell(
                        new PdfPCell(new Paragraph(pd.Comments, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectHazardClass=nestedTable;

                // Right pair of the fifth row. It shows the hazard class taken from the first
                // listed sprinkler, or "OH1" when the list is empty.
                tableProjectHazardClass.AddCell(
                        new PdfPCell(new Paragraph("Klasa zagrożenia pożarowego:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectHazardClassVal=nestedTable;
                tableProjectHazardClassVal.AddCell(
                        new PdfPCell(new Paragraph(hazardClass, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectNoteLabelDescription=nestedTable;
                tableProjectNoteLabelDescription.AddCell(
                        new PdfPCell(new Paragraph("Opis:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectDescriptionText=nestedTable;
                tableProjectDescriptionText.AddCell(
                        new PdfPCell(new Paragraph(pd.Description, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectMinimumSourceCapacity=nestedTable;

                tableProjectMinimumSourceCapacity.AddCell(
                        new PdfPCell(new Paragraph("Minimalna pojemność źródła V [m3]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectMinimumSourceCapacityVal=nestedTable;
                // Prints the minimum source capacity parsed from labelVVal. The later "Pojemność
                // sekcji" row prints the separate capacity value parsed from labelCapacityVal.
                tableProjectMinimumSourceCapacityVal.AddCell(
                        new PdfPCell(new Paragraph(V.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectTypeOfBuilding=nestedTable;
                tableProjectTypeOfBuilding.AddCell(
                        new PdfPCell(new Paragraph("Rodzaj budynku:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectTypeOfBuildingVal=nestedTable;
                tableProjectTypeOfBuildingVal.AddCell(
                        new PdfPCell(new Paragraph(pd.BuildingType, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectAreaOfTheCalculationField=nestedTable;
                tableProjectAreaOfTheCalculationField.AddCell(
                        new PdfPCell(new Paragraph("Pow. pola obliczeniowego [m2]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectAreaOfTheCalculationFieldVal=nestedTable;
                // Prints the calculated field area parsed from labelCalculatedFieldAreaVal,
                // unrounded. Whatever precision the label carried survives the parse and
                // reformatting.
                tableProjectAreaOfTheCalculationFieldVal.AddCell(
                        new PdfPCell(new Paragraph(calculatedFieldArea.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectObjType=nestedTable;
                tableProjectObjType.AddCell(
                        new PdfPCell(new Paragraph("Typ budynku:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectObjTypeVal=nestedTable;
                // BuildingTypeVal and, below, pd.Norm are converted with ToString. If they are
                // enums this prints the member name, and for numbers it prints the number in the
                // current culture.
                tableProjectObjTypeVal.AddCell(
                        new PdfPCell(new Paragraph(pd.BuildingTypeVal.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectSourceCapacity=nestedTable;
                tableProjectSourceCapacity.AddCell(
                        new PdfPCell(new Paragraph("Pojemność sekcji [m3]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectSourceCapacityVal=nestedTable;
                tableProjectSourceCapacityVal.AddCell(
                        new PdfPCell(new Paragraph(capacity.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectObjStandard=nestedTable;
                tableProjectObjStandard.AddCell(
                        new PdfPCell(new Paragraph("Norma obliczeniowa:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectObjStandardVal=nestedTable;
                tableProjectObjStandardVal.AddCell(
                        new PdfPCell(new Paragraph(pd.Norm.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );


                PdfPTable tableProjectObj3=nestedTable;
                // A single-space label and value leave the right half of this row blank but keep
                // the four-cell rhythm, so the floor count row below still starts in the first
                // column.
                tableProjectObj3.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectObjT3Val=nestedTable;
                tableProjectObjT3Val.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectObjFloors=nestedTable;
                tableProjectObjFloors.AddCell(
                        new PdfPCell(new Paragraph("Ilość kondygnacji:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectObjFloorsVal=nestedTable;
                // Prints the number of entries in the project's floor list, not a value stored on
                // the section.
                tableProjectObjFloorsVal.AddCell(
                        new PdfPCell(new Paragraph(pd.FloorItems.FloorList.Count.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectObjF3=nestedTable;
                tableProjectObjF3.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableProjectObjF3Val=nestedTable;
                tableProjectObjF3Val.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                // Two-column heading row for the pipe section, with 25 points of space above it.
                // The Left and Right variables again refer to this one table.
                PdfPTable tableRurociągi1=new PdfPTable(2);
                tableRurociągi1.TotalWidth=tableWidth;
                tableRurociągi1.LockedWidth=true;
                tableRurociągi1.SpacingBefore=25f;

                PdfPTable tableRurociągi1Left=tableRurociągi1;
                tableRurociągi1Left.AddCell(
                       new PdfPCell(new Paragraph("Rurociągi:", titileFontTextBigBlackBold))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
                   );

                PdfPTable tableRurociągi1Right=tableRurociągi1;
                tableRurociągi1Right.AddCell(
                        new PdfPCell(new Paragraph("Obliczenia Przewodu ssawnego:", titileFontTextBigBlackBold))
                        {
                            BorderWidth=0f,
                            HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                            MinimumHeight=30f
                        }
                    );


                // Setting widths after the cells are added is fine, because PdfPTable applies
                // column widths at layout time. The 15:14 split matches the project data heading
                // above.
                tableRurociągi1.SetWidths(new float[] {15f, 14f});


                // Four-column grid with the same 5:8:9:3 widths as the project data block, so the
                // columns line up on the page. Four rows follow: pipe materials on the left, and
                // suction pipe flow, pump operation mode, pressure loss and diameter on the right.
                PdfPTable tableRurociągi1Nested=new PdfPTable(4);
                tableRurociągi1Nested.TotalWidth=tableWidth;
                tableRurociągi1Nested.LockedWidth=true;
                tableRurociągi1Nested.SetWidths(new float[] { 5f, 8f, 9f, 3f }); PdfPTable tableRurociągi1NestedLeft=tableRurociągi1Nested;


                tableRurociągi1NestedLeft.AddCell(
                        new PdfPCell(new Paragraph("Przewody rozdzielcze do średnicy DN 50:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeftVal1=tableRurociągi1Nested;
                // Each material cell joins the section's material and its joint type with " - ". A
                // null part becomes empty text, which leaves a bare " - ".
                tableRurociągi1NestedLeftVal1.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial+" - "+pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable pRurociągi1NestedLeftPsawLabelValue=tableRurociągi1Nested;
                pRurociągi1NestedLeftPsawLabelValue.AddCell(
                        new PdfPCell(new Paragraph("Przepływ na przewodzie ssawnym Q [l/min]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable pRurociągi1NestedLeftPsawValue=tableRurociągi1Nested;
                // The suction pipe carries the pump's flow Q.
                pRurociągi1NestedLeftPsawValue.AddCell(
                        new PdfPCell(new Paragraph(Q.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeft2=tableRurociągi1Nested;
                tableRurociągi1NestedLeft2.AddCell(
                        new PdfPCell(new Paragraph("Pozostałe przewody rozdzielcze:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeftVal2=tableRurociągi1Nested;
                tableRurociągi1NestedLeftVal2.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial+" - "+pd.SectionItems.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeftWorkOfPumpLabel=tableRurociągi1Nested;
                tableRurociągi1NestedLeftWorkOfPumpLabel.AddCell(
                        new PdfPCell(new Paragraph("Praca pompy:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeftPumpWork=tableRurociągi1Nested;
                // pumpWork holds the combo box text exactly as passed in, with no parsing or
                // checking.
                tableRurociągi1NestedLeftPumpWork.AddCell(
                        new PdfPCell(new Paragraph(pumpWork, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeft3=tableRurociągi1Nested;
                tableRurociągi1NestedLeft3.AddCell(
                        new PdfPCell(new Paragraph("Kolektory:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeftVal3=tableRurociągi1Nested;
                tableRurociągi1NestedLeftVal3.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial+" - "+pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeftPressureLossLabel=tableRurociągi1Nested;
                tableRurociągi1NestedLeftPressureLossLabel.AddCell(
                        new PdfPCell(new Paragraph("Strata ciśnienia w przewodzie [bar]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeftPressureLossValue=tableRurociągi1Nested;
                // Shows the pressure loss parsed from labelPressureLossVal, unrounded and in the
                // current culture's format.
                tableRurociągi1NestedLeftPressureLossValue.AddCell(
                        new PdfPCell(new Paragraph(suctionPpLost.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeft3A=tableRurociągi1Nested;
                // The left pair of the fourth row is blank, so the suction pipe diameter still
                // lands in the right-hand columns.
                tableRurociągi1NestedLeft3A.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeftVal3A=tableRurociągi1Nested;
                tableRurociągi1NestedLeftVal3A.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeftSawNetworkLabel=tableRurociągi1Nested;
                tableRurociągi1NestedLeftSawNetworkLabel.AddCell(
                        new PdfPCell(new Paragraph("Średnica przewodu ssawnego [mm]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableRurociągi1NestedLeftSawPipeNetworkValue=tableRurociągi1Nested;
                // The suction diameter string is printed as passed in, without parsing, so any
                // units or formatting in the label appear as they are.
                tableRurociągi1NestedLeftSawPipeNetworkValue.AddCell(
                        new PdfPCell(new Paragraph(wspadnicaSsawny, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                // One-column heading for the sprinkler list. It has the same 25-point spacing
                // above it as the other section headings.
                PdfPTable tableRurociągi2=new PdfPTable(1);
                tableRurociągi2.TotalWidth=tableWidth;
                tableRurociągi2.LockedWidth=true;

                tableRurociągi2.SpacingBefore=25f;

                PdfPTable tableRurociągi2Left=tableRurociągi2;

                tableRurociągi2Left.AddCell(
                       new PdfPCell(new Paragraph("Tryskacze:", titileFontTextBigBlackBold))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
                   );

                PdfPTable tableRurociągi2NestedMain=new PdfPTable(1);
                tableRurociągi2NestedMain.TotalWidth=tableWidth;
                tableRurociągi2NestedMain.LockedWidth=true;

                PdfPTable tableRurociągi2NestedLeft=tableRurociągi2NestedMain;

                // One borderless cell containing the "; "-separated sprinkler list built at the
                // start of the method. When no sprinklers are listed, the cell prints empty text.
                tableRurociągi2NestedLeft.AddCell(
                        new PdfPCell(new Paragraph(sprinklerTypes, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                // Two-column heading row for the storage page. Its 16:13 split, about 303 and 247
                // points, roughly matches the left two and right two columns of the storage grid
                // below (176 + 132 = 308).
                PdfPTable tableStorage=new PdfPTable(2);
                tableStorage.TotalWidth=tableWidth;
                tableStorage.LockedWidth=true;



                tableStorage.SpacingBefore=25f;

                PdfPTable tableStorageLeft=tableStorage;

                tableStorageLeft.AddCell(
                       new PdfPCell(new Paragraph("Składowanie:", titileFontTextBigBlackBold))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
                   );

                PdfPTable tableStorageRight=tableStorage;
                tableStorageRight.AddCell(
                            new PdfPCell(new Paragraph("Sposób składowania w regałach:", titileFontTextBigBlackBold))
                            {
                                BorderWidth=0f,
                                HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                                MinimumHeight=30f
                            }
                        );

                tableStorage.SetWidths(new float[] { 16, 13 });

                // Four-column storage grid with widths 8:6:10:1, giving 176, 132, 220 and 22
                // points. The narrow last column holds short values. The first eleven rows pair a
                // storage property with a rack or packaging flag, and each flag is shown through
                // Globals.GetXFromBool applied to a section's p0 to p10 field. The grid has
                // fifteen rows, sixty cells in all, so the cell count must stay a multiple of
                // four.
                PdfPTable tableStorageNested=new PdfPTable(4);
                tableStorageNested.TotalWidth=tableWidth;
                tableStorageNested.LockedWidth=true;
                tableStorageNested.SetWidths(new float[] { 8f, 6f, 10f, 1f });
                PdfPTable tableStorageNestedLeft=tableStorageNested;
                tableStorageNestedLeft.AddCell(
                        new PdfPCell(new Paragraph("Rodzaj składowanego materiału:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft2=tableStorageNested;
                tableStorageNestedLeft2.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfStoredMaterial, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft3=tableStorageNested;
                tableStorageNestedLeft3.AddCell(
                        new PdfPCell(new Paragraph("Regały pojedyncze:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft3V=tableStorageNested;
                // The first flag row uses field p0. Each later row uses the next field in order,
                // ending with p10 under the non-hermetic packaging label.
                tableStorageNestedLeft3V.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p0), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );


                PdfPTable tableStorageNestedLeft4=tableStorageNested;
                tableStorageNestedLeft4.AddCell(
                        new PdfPCell(new Paragraph("Klasyfikacja składowanego materiału:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft4V=tableStorageNested;
                tableStorageNestedLeft4V.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].ClassificationOfStoredMaterial, titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftR2=tableStorageNested;
                tableStorageNestedLeftR2.AddCell(
                        new PdfPCell(new Paragraph("Regały podwójne:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftR2V=tableStorageNested;
                tableStorageNestedLeftR2V.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p1), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft5=tableStorageNested;
                tableStorageNestedLeft5.AddCell(
                        new PdfPCell(new Paragraph("Wysokość składowania [m]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft5V=tableStorageNested;
                tableStorageNestedLeft5V.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].StorageHeight.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftR2V2=tableStorageNested;
                tableStorageNestedLeftR2V2.AddCell(
                        new PdfPCell(new Paragraph("Regały wielorzędowe:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftV2=tableStorageNested;
                tableStorageNestedLeftV2.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p2), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );


                PdfPTable tableStorageNestedLeft6=tableStorageNested;
                tableStorageNestedLeft6.AddCell(
                        new PdfPCell(new Paragraph("Powierzchnia składowania [m2]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft6V=tableStorageNested;
                tableStorageNestedLeft6V.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].StorageArea.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );


                PdfPTable tableStorageNestedLeftR2V3=tableStorageNested;
                tableStorageNestedLeftR2V3.AddCell(
                        new PdfPCell(new Paragraph("Standardowe palety drewniane:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftV3=tableStorageNested;
                tableStorageNestedLeftV3.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p3), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft7=tableStorageNested;
                tableStorageNestedLeft7.AddCell(
                        new PdfPCell(new Paragraph("Szerokość przejść [m]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft7V=tableStorageNested;
                tableStorageNestedLeft7V.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].WidthOfPassages.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftR2V4=tableStorageNested;
                tableStorageNestedLeftR2V4.AddCell(
                        new PdfPCell(new Paragraph("Standardowe palety plastikowe:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftV4=tableStorageNested;
                tableStorageNestedLeftV4.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p4), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft8=tableStorageNested;
                tableStorageNestedLeft8.AddCell(
                        new PdfPCell(new Paragraph("Odleg. od stropu do góry skł. mat [m]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft8V=tableStorageNested;
                tableStorageNestedLeft8V.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].DistanceFromTheCeilingUpMaterial.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftR2V5=tableStorageNested;
                tableStorageNestedLeftR2V5.AddCell(
                        new PdfPCell(new Paragraph("Palety pełne:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftV5=tableStorageNested;
                tableStorageNestedLeftV5.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p5), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftSP=tableStorageNested;
                tableStorageNestedLeftSP.AddCell(
                        new PdfPCell(new Paragraph("Sposób składowania:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftSPV=tableStorageNested;
                // The storage method label has no value of its own, so a single-space cell fills
                // its value column.
                tableStorageNestedLeftSPV.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftP6=tableStorageNested;
                tableStorageNestedLeftP6.AddCell(
                        new PdfPCell(new Paragraph("Składowanie automatyczne:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftV6=tableStorageNested;
                tableStorageNestedLeftV6.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p6), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftVan=tableStorageNested;
                tableStorageNestedLeftVan.AddCell(
                        new PdfPCell(new Paragraph("- w stosach [%]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftVanVal=tableStorageNested;
                tableStorageNestedLeftVanVal.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].InStack.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftP8=tableStorageNested;
                tableStorageNestedLeftP8.AddCell(
                        new PdfPCell(new Paragraph("Półki pełne:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftV8=tableStorageNested;
                tableStorageNestedLeftV8.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p7), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftVan2=tableStorageNested;
                tableStorageNestedLeftVan2.AddCell(
                        new PdfPCell(new Paragraph("- na paletach [%]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftVanVal2=tableStorageNested;
                tableStorageNestedLeftVanVal2.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].OnPallets.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftP6V=tableStorageNested;
                tableStorageNestedLeftP6V.AddCell(
                        new PdfPCell(new Paragraph("Pólki otwarte:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftP6G=tableStorageNested;
                tableStorageNestedLeftP6G.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p8), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftPVan=tableStorageNested;
                tableStorageNestedLeftPVan.AddCell(
                        new PdfPCell(new Paragraph("- w regałach na pólkach pełnych [%]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftPVanVal=tableStorageNested;
                tableStorageNestedLeftPVanVal.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].InFullShelves.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftP6X=tableStorageNested;
                tableStorageNestedLeftP6X.AddCell(
                        new PdfPCell(new Paragraph("Składowanie w opakowaniu hermetycznym:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftP6XG=tableStorageNested;
                tableStorageNestedLeftP6XG.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p9), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );


                PdfPTable tableStorageNestedLeftP6XGV=tableStorageNested;
                tableStorageNestedLeftP6XGV.AddCell(
                        new PdfPCell(new Paragraph("- w regałach otwartych [%]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftP6XGG=tableStorageNested;
                tableStorageNestedLeftP6XGG.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].InOpenShelves.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftP6YG=tableStorageNested;
                tableStorageNestedLeftP6YG.AddCell(
                        new PdfPCell(new Paragraph("Składowanie w opakowaniu niehermetycznym:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftP6YA=tableStorageNested;
                tableStorageNestedLeftP6YA.AddCell(
                        new PdfPCell(new Paragraph(Globals.GetXFromBool(pd.SectionItems.SectionList[Globals.CurrentSectionID].p10), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );


                PdfPTable tableStorageNestedLeftP14Y=tableStorageNested;
                // After the last flag row, the right-hand pair switches to numeric values such as
                // the break widths, number of barriers and barrier heights. These values print in
                // the 22-point column, so long numbers wrap inside that narrow cell.
                tableStorageNestedLeftP14Y.AddCell(
                        new PdfPCell(new Paragraph("Szerokość półek [m]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftP14YV=tableStorageNested;
                tableStorageNestedLeftP14YV.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].ShelfWidth.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftL16=tableStorageNested;
                tableStorageNestedLeftL16.AddCell(
                        new PdfPCell(new Paragraph("Szerokość wzdłużna przerw [mm]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeftL16V=tableStorageNested;
                tableStorageNestedLeftL16V.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].WidthOfBreaks.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft99=tableStorageNested;
                // The blank left pairs in the last three rows keep the remaining right-hand label
                // and value pairs aligned under the earlier right-hand columns.
                tableStorageNestedLeft99.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft99V=tableStorageNested;
                tableStorageNestedLeft99V.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );



                PdfPTable tableStorageNestedLeft17=tableStorageNested;
                tableStorageNestedLeft17.AddCell(
                        new PdfPCell(new Paragraph("Szerokość poprzeczna przerw [mm]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft17V=tableStorageNested;
                tableStorageNestedLeft17V.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].SpacingWidth.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );


                PdfPTable tableStorageNestedLeft18=tableStorageNested;
                tableStorageNestedLeft18.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft18V=tableStorageNested;
                tableStorageNestedLeft18V.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );


                PdfPTable tableStorageNestedLeft19=tableStorageNested;
                tableStorageNestedLeft19.AddCell(
                        new PdfPCell(new Paragraph("Ilość barier: [szt.]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft19V=tableStorageNested;
                tableStorageNestedLeft19V.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].NumberOfBarriers.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft24=tableStorageNested;
                tableStorageNestedLeft24.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft24V=tableStorageNested;
                tableStorageNestedLeft24V.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );


                PdfPTable tableStorageNestedLeft21=tableStorageNested;
                tableStorageNestedLeft21.AddCell(
                        new PdfPCell(new Paragraph("Rzędne barier (od podłogi) [m]:", titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                PdfPTable tableStorageNestedLeft21V=tableStorageNested;
                // Converts RowsOfBarriers with ToString. For a collection type that would print
                // the type name rather than the contents, so the output depends on how the section
                // model defines this field.
                tableStorageNestedLeft21V.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].RowsOfBarriers.ToString(), titileFontTextNormalBlackBold2))
                        {
                            BorderWidth=0f
                        }
                    );

                // One-column block with the storage comments label and text in 11-point normal
                // type, added on the storage page after the grid.
                PdfPTable tableStorageU=new PdfPTable(1);
                tableStorageU.TotalWidth=tableWidth;
                tableStorageU.LockedWidth=true;



                tableStorageU.SpacingBefore=25f;

                PdfPTable tableStorageULeft=tableStorageU;
                tableStorageULeft.AddCell(
                        new PdfPCell(new Paragraph("Uwagi:", subTitleFontTextNormalBlack))

                        {
                            BorderWidth=0f

                        }

                    );

                PdfPTable tableStorageUUleft2=tableStorageU;
                tableStorageUUleft2.AddCell(
                        new PdfPCell(new Paragraph(pd.SectionItems.SectionList[Globals.CurrentSectionID].StorageComments, subTitleFontTextNormalBlack))

                        {
                            BorderWidth=0f

                        }

                    );

                // Centred heading that opens the results page.
                PdfPTable tableReport=new PdfPTable(1);
                tableReport.TotalWidth=tableWidth;
                tableReport.LockedWidth=true;



                tableReport.SpacingBefore=25f;

                PdfPTable tableReportRCenter=tableReport;
                tableReportRCenter.AddCell(
                        new PdfPCell(new Paragraph("Obliczenia hydrauliczne", titileFontTextBigBlackBold))
                        {
                            BorderWidth=0f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            MinimumHeight=30f
                        }
                    );


                // Two-column row showing the project name and the designer side by side. No widths
                // are set, so each column gets an equal 275 points.
                PdfPTable tableReportInfo=new PdfPTable(2);
                tableReportInfo.TotalWidth=tableWidth;
                tableReportInfo.LockedWidth=true;
                tableReportInfo.SpacingBefore=25f;

                PdfPTable tableReportLeft=tableReportInfo;
                tableReportLeft.AddCell(
                       new PdfPCell(new Paragraph("Projekt: "+pd.Name, titileFontTextBigBlackBold))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
                );

                PdfPTable tableReportRight=tableReportInfo;
                tableReportRight.AddCell(
                            new PdfPCell(new Paragraph("Projektant: "+pd.Designer, titileFontTextBigBlackBold))
                            {
                                BorderWidth=0f,
                                HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                                MinimumHeight=30f
                            }
                        );

                // One-column block of summary lines that sit above the results grid: two bold
                // subheadings and two lines of text.
                PdfPTable tableReport2=new PdfPTable(1);
                tableReport2.TotalWidth=tableWidth;
                tableReport2.LockedWidth=true;

                tableReport2.SpacingBefore=25f;

                PdfPTable tableReport2Left=tableReport2;
                tableReport2Left.AddCell(
                        new PdfPCell(new Paragraph("Wyniki obliczeń dla przewodów", subTitleFontTextNormalBold))

                        {
                            BorderWidth=0f,
                            HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                            MinimumHeight=30f

                        }

                    );

                PdfPTable tableReport2Left2=tableReport2;
                // Joins the rounded maximum velocity with the node range found earlier. For
                // example, V = 2.718 between nodes 3 and 9 prints "2.72, na odcinku pomiędzy
                // węzłami 3-9".
                tableReport2Left2.AddCell(
                        new PdfPCell(new Paragraph("Maksymalna prędkość wody [m/s] – "+mSpeed.ToString()+", na odcinku pomiędzy węzłami "+theMaximumSpeedIsBetweenNodess, subTitleFontTextNormalBlack))

                        {
                            BorderWidth=0f,
                            HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                            MinimumHeight=30f

                        }

                    );

                PdfPTable tableReport2Left3=tableReport2;
                // Prints the pump node found in the segment scan, or 0 when no pump segment
                // exists.
                tableReport2Left3.AddCell(
                        new PdfPCell(new Paragraph("Numer węzła pompy - "+pNode.ToString(), subTitleFontTextNormalBlack))

                        {
                            BorderWidth=0f,
                            HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                            MinimumHeight=30f

                        }

                    );

                PdfPTable tableReport2Left4=tableReport2;
                tableReport2Left4.AddCell(
                        new PdfPCell(new Paragraph("Tabela wyników", subTitleFontTextNormalBold))

                        {
                            BorderWidth=0f,
                            HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                            MinimumHeight=30f

                        }

                    );

                // Nine-column results grid with widths 1:2:1:2:2:2:2:2:2, which add up to 16 parts
                // of about 34.4 points each. Each segment takes exactly three rows of nine cells,
                // and the three header rows below name the cells in the same positions. A change
                // to one header position needs the matching change in the data rows inside the
                // loop.
                PdfPTable tableReport2Left5=new PdfPTable(9);
                tableReport2Left5.TotalWidth=tableWidth;
                tableReport2Left5.LockedWidth=true;
                tableReport2Left5.SetWidths(new float[] { 1f, 2f, 1f, 2f, 2f, 2f, 2f, 2f, 2f });
                tableReport2Left5.SpacingBefore=10f;
                // The header rows use light grey, and the same variable then drives the row
                // striping. Because it starts as LightGray, the first segment prints on white.
                iTextSharp.text.BaseColor lastColor=iTextSharp.text.BaseColor.LightGray;
                PdfPTable tableReportTable=tableReport2Left5;
                // First header row, nine cells in order: start node, flow, elevation, nominal
                // diameter, pipe length, pipe type, pressure at node A, gravity pressure and
                // remarks.
                tableReportTable.AddCell(
                        new PdfPCell(new Paragraph("Numer węzła", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left6=tableReport2Left5;
                tableReport2Left6.AddCell(
                        new PdfPCell(new Paragraph("Przepływ na odcinku [l/min]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );


                PdfPTable tableReport2Left7=tableReport2Left5;
                tableReport2Left7.AddCell(
                        new PdfPCell(new Paragraph("Rzędna [m]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );


                PdfPTable tableReport2Left8=tableReport2Left5;
                tableReport2Left8.AddCell(
                        new PdfPCell(new Paragraph("Średnica nominalna", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );


                PdfPTable tableReport2Left9=tableReport2Left5;
                tableReport2Left9.AddCell(
                        new PdfPCell(new Paragraph("Długość rury [m]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left10=tableReport2Left5;
                tableReport2Left10.AddCell(
                        new PdfPCell(new Paragraph("Rodzaj rury", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left11=tableReport2Left5;
                tableReport2Left11.AddCell(
                        new PdfPCell(new Paragraph("Ciśnienie w węźle A [bar]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left12=tableReport2Left5;
                tableReport2Left12.AddCell(
                        new PdfPCell(new Paragraph("Ciśnienie grawitacyjne [bar]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left13=tableReport2Left5;
                tableReport2Left13.AddCell(
                        new PdfPCell(new Paragraph("UWAGI", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left14=tableReport2Left5;
                // Second header row begins with an empty cell, placed above the "do" cell that
                // each segment prints in the same position.
                tableReport2Left14.AddCell(
                        new PdfPCell(new Paragraph("", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );


                PdfPTable tableReport2Left15=tableReport2Left5;
                tableReport2Left15.AddCell(
                        new PdfPCell(new Paragraph("Wypływ w węźle [l/min]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left16=tableReport2Left5;
                // Blank header cell above the blank third cell of each segment's second row.
                tableReport2Left16.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );


                PdfPTable tableReport2Left17=tableReport2Left5;
                tableReport2Left17.AddCell(
                        new PdfPCell(new Paragraph("Średnica wewnętrzna [mm]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );


                PdfPTable tableReport2Left18=tableReport2Left5;
                tableReport2Left18.AddCell(
                        new PdfPCell(new Paragraph("Długość zastępcza [m]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );


                PdfPTable tableReport2Left19=tableReport2Left5;
                tableReport2Left19.AddCell(
                        new PdfPCell(new Paragraph("Kształtki, armatura", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left20=tableReport2Left5;
                tableReport2Left20.AddCell(
                        new PdfPCell(new Paragraph("Strata ciśnienie na odcinku [bar]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );


                PdfPTable tableReport2Left21=tableReport2Left5;
                tableReport2Left21.AddCell(
                        new PdfPCell(new Paragraph("Jednostkowa strata ciśnienia [bar/m]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left22=tableReport2Left5;
                // Density column heading in mm/min. One litre per minute spread over one square
                // metre equals one millimetre per minute, so dividing a flow in l/min by an area
                // in m² gives a value in these units.
                tableReport2Left22.AddCell(
                        new PdfPCell(new Paragraph("Intensywność zraszania [mm/min]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left23=tableReport2Left5;

                // Third header row, lined up with each segment's third row: end node, K-factor,
                // end elevation, velocity, total length, C factor, pressure at node B, a blank
                // cell and the mean sprinkler area.
                tableReport2Left23.AddCell(
                        new PdfPCell(new Paragraph("Numer węzła", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left24=tableReport2Left5;
                tableReport2Left24.AddCell(
                        new PdfPCell(new Paragraph("Współczynnik wypływu", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left25=tableReport2Left5;
                tableReport2Left25.AddCell(
                        new PdfPCell(new Paragraph("Rzędna [m]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left26=tableReport2Left5;
                tableReport2Left26.AddCell(
                        new PdfPCell(new Paragraph("Prędkość przepływu na odcinku [m/s]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left27=tableReport2Left5;
                tableReport2Left27.AddCell(
                        new PdfPCell(new Paragraph("Długość łącznie [m]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left28=tableReport2Left5;
                tableReport2Left28.AddCell(
                        new PdfPCell(new Paragraph("Współczynnik C", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );
                PdfPTable tableReport2Left29=tableReport2Left5;
                tableReport2Left29.AddCell(
                        new PdfPCell(new Paragraph("Ciśnienie w węźle B [bar]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                PdfPTable tableReport2Left30=tableReport2Left5;
                tableReport2Left30.AddCell(
                        new PdfPCell(new Paragraph(" ", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );
                PdfPTable tableReport2Left31=tableReport2Left5;
                tableReport2Left31.AddCell(
                        new PdfPCell(new Paragraph("Średnia powierzchnia działania tryskacza [m2]", titileFontTextNormalBlackBold))
                        {
                            BorderWidth=1f,
                            HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                            BackgroundColor=lastColor
                        }
                    );

                // Writes three rows of nine cells for each segment, in the order of
                // Globals.CalculationData.
                foreach(CalcData cal in Globals.CalculationData)
                {
                    // Segments whose start and end node are the same produce no rows and do not
                    // switch the stripe colour.
                    if(cal.StartNumber!=cal.EndNumber)
                    {
                        // Switches between white and light grey before each printed segment, so
                        // all three rows of one segment share a colour. This only works because
                        // lastColor is only ever set to these two static colours.
                        if(lastColor==iTextSharp.text.BaseColor.LightGray)
                        {
                            lastColor=iTextSharp.text.BaseColor.White;
                        }
                        else
                        {
                            lastColor=iTextSharp.text.BaseColor.LightGray;
                        }

                        // Segments without a sprinkler show "-" for the K-factor, the density and
                        // the mean area, and 0 for the sprinkler flow.
                        string tKfactor="-", tSprSpacing="-", tKfactorCalc="-";
                        double tQt=0;
                        if(cal.Sprinkler!=null)
                        {
                            tKfactor=cal.Sprinkler.KFactor.ToString();

                            // The calculation area in Globals.CalculationPow is split evenly over
                            // all listed sprinklers, converted with ConvertAreaByUnit and divided
                            // by 1,000,000. For example, a converted share of 12,000,000 gives an
                            // area of 12. The area column shows this value rounded to one decimal.
                            if(Globals.SprinklersToCalculate.Count > 0)
                            {
                                tSprSpacing=Math.Round((Globals.ConvertAreaByUnit(Globals.CalculationPow/Globals.SprinklersToCalculate.Count))/1000000, 1).ToString();
                                // The unrounded per-sprinkler area is the divisor for the density.
                                // For example, Qt = 80 and area = 12.0 give 80 / 12 = 6.666…,
                                // printed as "6.7".
                                double straspr=(Globals.ConvertAreaByUnit(Globals.CalculationPow/Globals.SprinklersToCalculate.Count))/1000000;
                                tKfactorCalc=Math.Round((cal.Sprinkler.Qt)/straspr, 1).ToString();
                            }
                            // The sprinkler's own flow, rounded to one decimal, is printed in the
                            // second column of the segment's second row.
                            tQt=Math.Round((double)cal.Sprinkler.Qt, 1);
                        }
                        string tps="";
                        // Marks the segment that starts at the pump node found earlier. When no
                        // pump segment exists, that node is 0, so a segment starting at node 0 is
                        // also labelled.
                        if(cal.StartNumber==pNode)
                        {
                            tps="Pompa";
                        }

                        // This check comes after the pump check, so a bend (uskok) label replaces
                        // the pump label when both apply.
                        if(cal.ElemetType==ElemetType.Bend)
                        {
                            tps="Uskok";
                        }

                        PdfPTable tableReport2Left2011=tableReport2Left5;
                        // First data row: start node, total flow to one decimal, elevation, DN,
                        // pipe length, material, start pressure, Ps and the pump or offset note.
                        tableReport2Left2011.AddCell(
                                new PdfPCell(new Paragraph(cal.StartNumber.ToString(), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );
                        PdfPTable tableReport2Left2012=tableReport2Left5;
                        tableReport2Left2012.AddCell(
                                new PdfPCell(new Paragraph(Math.Round((double)cal.TotalQ, 1).ToString(), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2013=tableReport2Left5;
                        tableReport2Left2013.AddCell(
                                new PdfPCell(new Paragraph(String.Format("{0:N2}", cal.H.ToString("F2")), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2014=tableReport2Left5;
                        tableReport2Left2014.AddCell(
                                new PdfPCell(new Paragraph("DN"+cal.DN.ToString(), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2015=tableReport2Left5;
                        tableReport2Left2015.AddCell(
                                new PdfPCell(new Paragraph(String.Format("{0:N2}", Math.Round((double)cal.L, 2).ToString("F2")), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2016=tableReport2Left5;
                        tableReport2Left2016.AddCell(
                                new PdfPCell(new Paragraph(cal.PMaterial, titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2017=tableReport2Left5;
                        tableReport2Left2017.AddCell(
                                new PdfPCell(new Paragraph(String.Format("{0:N3}", Math.Round((double)cal.PpStart, 3).ToString("F3")), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2018=tableReport2Left5;
                        tableReport2Left2018.AddCell(
                                new PdfPCell(new Paragraph(String.Format("{0:N3}", Math.Round((double)cal.Ps, 3).ToString("F3")), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2019=tableReport2Left5;
                        tableReport2Left2019.AddCell(
                                new PdfPCell(new Paragraph(tps, titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2020=tableReport2Left5;
                        // Second data row starts with "do" under the empty header cell, so the row
                        // reads as the start of a span from the start node to the end node printed
                        // below.
                        tableReport2Left2020.AddCell(
                                new PdfPCell(new Paragraph("do", titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2021=tableReport2Left5;
                        tableReport2Left2021.AddCell(
                                new PdfPCell(new Paragraph(tQt.ToString(), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );


                        PdfPTable tableReport2Left2021NC=tableReport2Left5;
                        tableReport2Left2021NC.AddCell(
                                new PdfPCell(new Paragraph(" ", titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2022=tableReport2Left5;
                        tableReport2Left2022.AddCell(
                                new PdfPCell(new Paragraph(cal.DNin.ToString(), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2023=tableReport2Left5;
                        // Equivalent length is rounded to two places before formatting, which
                        // gives the same text as formatting the raw value with F2.
                        tableReport2Left2023.AddCell(
                                new PdfPCell(new Paragraph(String.Format("{0:N2}", Math.Round((double)cal.EL, 2).ToString("F2")), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2024=tableReport2Left5;
                        tableReport2Left2024.AddCell(
                                new PdfPCell(new Paragraph(cal.BlockName, titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2025=tableReport2Left5;
                        tableReport2Left2025.AddCell(
                                new PdfPCell(new Paragraph(String.Format("{0:N3}", Math.Round((double)cal.PpLost, 3).ToString("F3")), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2026=tableReport2Left5;
                        // Unit loss is the segment's pressure loss divided by its total length.
                        // For example, 0.045 over 15 gives 0.003. This column's header sits in the
                        // same position of the second header row as the pressure loss per metre.
                        tableReport2Left2026.AddCell(
                                new PdfPCell(new Paragraph(String.Format("{0:N3}", Math.Round(cal.PpLost/cal.TotalL, 3).ToString("F3")), titileFontTextNormalBlack))

                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2027=tableReport2Left5;
                        // Density cell, which is "-" unless the segment has a sprinkler and at
                        // least one sprinkler is listed for calculation.
                        tableReport2Left2027.AddCell(
                                new PdfPCell(new Paragraph(tKfactorCalc, titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2027B=tableReport2Left5;
                        // Third data row: end node, K-factor, end elevation, velocity to two
                        // places, total length, C factor, end pressure, a blank cell and the mean
                        // sprinkler area.
                        tableReport2Left2027B.AddCell(
                                new PdfPCell(new Paragraph(cal.EndNumber.ToString(), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2029=tableReport2Left5;
                        tableReport2Left2029.AddCell(
                                new PdfPCell(new Paragraph(tKfactor, titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );
                        PdfPTable tableReport2Left2030=tableReport2Left5;
                        tableReport2Left2030.AddCell(
                                new PdfPCell(new Paragraph(String.Format("{0:N2}", cal.EndH.ToString("F2")), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2031=tableReport2Left5;
                        tableReport2Left2031.AddCell(
                                new PdfPCell(new Paragraph(Math.Round((double)cal.V, 2).ToString(), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );


                        PdfPTable tableReport2Left2032=tableReport2Left5;
                        tableReport2Left2032.AddCell(
                                new PdfPCell(new Paragraph(String.Format("{0:N2}", (Math.Round(cal.L, 2)+Math.Round(cal.EL, 2)).ToString("F2")), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2033=tableReport2Left5;
                        tableReport2Left2033.AddCell(
                                new PdfPCell(new Paragraph(cal.CFactor.ToString(), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2034=tableReport2Left5;
                        tableReport2Left2034.AddCell(
                                new PdfPCell(new Paragraph(String.Format("{0:N3}", Math.Round((double)cal.PpEnd, 3).ToString("F3")), titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2035=tableReport2Left5;
                        tableReport2Left2035.AddCell(
                                new PdfPCell(new Paragraph(" ", titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                        PdfPTable tableReport2Left2036=tableReport2Left5;
                        // Last cell of the segment's third row, and of the whole segment. It
                        // completes the 27 cells, so the next segment starts again in the first
                        // column.
                        tableReport2Left2036.AddCell(
                                new PdfPCell(new Paragraph(tSprSpacing, titileFontTextNormalBlack))
                                {
                                    BorderWidth=1f,
                                    HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                                    BackgroundColor=lastColor
                                }
                            );

                    }
                }
                // One-column pump block with a heading and the pump name. A chart cell is added to
                // it only if a pump name is set, and the block reaches the page only in that case.
                PdfPTable tableResultsTable2=new PdfPTable(1);
                tableResultsTable2.TotalWidth=tableWidth;
                tableResultsTable2.LockedWidth=true;

                tableResultsTable2.SpacingBefore=25f;

                PdfPTable tableResultsTable2Left=tableResultsTable2;

                tableResultsTable2Left.AddCell(
                       new PdfPCell(new Paragraph("Charakterystyka pracy pompy", titileFontTextBigBlackBold))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_CENTER,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTable2Left2=tableResultsTable2;


                // Plain concatenation, so an empty pump name prints just the label. This block is
                // only added when the name is set, though.
                tableResultsTable2Left2.AddCell(
                           new PdfPCell(new Paragraph("Krzywa zespołu pompowego: "+Globals.PumpName, subTitleFontTextNormalBold))
                           {
                               BorderWidth=0f,
                               HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                               MinimumHeight=30f
                           }
                   );

                // Legend block added on the last page: a heading, then pipe material abbreviations
                // and fitting abbreviations. Each entry is one borderless cell with a 30-point
                // minimum height.
                PdfPTable tableResultsTableLegend=new PdfPTable(1);
                tableResultsTableLegend.TotalWidth=tableWidth;
                tableResultsTableLegend.LockedWidth=true;

                tableResultsTableLegend.SpacingBefore=25f;

                PdfPTable tableResultsTableLegendLeft=tableResultsTableLegend;
                tableResultsTableLegendLeft.AddCell(
                       new PdfPCell(new Paragraph("Legenda:", titileFontTextBigBlackBold))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft2=tableResultsTableLegend;
                tableResultsTableLegendLeft2.AddCell(
                       new PdfPCell(new Paragraph("Rury:", subTitleFontTextNormalBold))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );

                PdfPTable tableResultsTableLegendLeft3=tableResultsTableLegend;
                // Pipe abbreviations explained to the reader: steel, cast iron, copper and PE-HD.
                // They are fixed text, not read from the data.
                tableResultsTableLegendLeft3.AddCell(
                       new PdfPCell(new Paragraph("St – stal", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft4=tableResultsTableLegend;
                tableResultsTableLegendLeft4.AddCell(
                       new PdfPCell(new Paragraph("Żel. – żeliwo", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );

                PdfPTable tableResultsTableLegendLeft5=tableResultsTableLegend;
                tableResultsTableLegendLeft5.AddCell(
                       new PdfPCell(new Paragraph("Cu – miedź", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft6=tableResultsTableLegend;
                tableResultsTableLegendLeft6.AddCell(
                       new PdfPCell(new Paragraph("PE-HD – plastik, polietylen o dużej gęstości", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );

                PdfPTable tableResultsTableLegendLeft7=tableResultsTableLegend;
                tableResultsTableLegendLeft7.AddCell(
                       new PdfPCell(new Paragraph("Kształtki, armatura:", subTitleFontTextNormalBold))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft8=tableResultsTableLegend;
                // Fitting and valve abbreviations, also fixed text. They explain the codes that
                // can appear in the segments' BlockName column.
                tableResultsTableLegendLeft8.AddCell(
                       new PdfPCell(new Paragraph("K – kolano 90", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );

                PdfPTable tableResultsTableLegendLeft9=tableResultsTableLegend;
                tableResultsTableLegendLeft9.AddCell(
                       new PdfPCell(new Paragraph("KK – kolano 45", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft10=tableResultsTableLegend;
                tableResultsTableLegendLeft10.AddCell(
                       new PdfPCell(new Paragraph("T – trójnik, czwórnik", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );

                PdfPTable tableResultsTableLegendLeft11=tableResultsTableLegend;
                tableResultsTableLegendLeft11.AddCell(
                       new PdfPCell(new Paragraph("KL – długi łuk 90", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft12=tableResultsTableLegend;
                tableResultsTableLegendLeft12.AddCell(
                       new PdfPCell(new Paragraph("ZS – zasuwa", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );

                PdfPTable tableResultsTableLegendLeft13=tableResultsTableLegend;
                tableResultsTableLegendLeft13.AddCell(
                       new PdfPCell(new Paragraph("ZO – zawór odcinający", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft14=tableResultsTableLegend;
                tableResultsTableLegendLeft14.AddCell(
                       new PdfPCell(new Paragraph("ZOG – zwór odcinający grzybkowy", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );

                PdfPTable tableResultsTableLegendLeft15=tableResultsTableLegend;
                tableResultsTableLegendLeft15.AddCell(
                       new PdfPCell(new Paragraph("RC – reduktor ciśnienia", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft16=tableResultsTableLegend;
                tableResultsTableLegendLeft16.AddCell(
                       new PdfPCell(new Paragraph("ZZW – zawór zwrotny", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft17=tableResultsTableLegend;
                tableResultsTableLegendLeft17.AddCell(
                       new PdfPCell(new Paragraph("ZKA – zawór kontrolno alarmowy", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft18=tableResultsTableLegend;
                tableResultsTableLegendLeft18.AddCell(
                       new PdfPCell(new Paragraph("ZWS – zwężka symetryczna", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );

                PdfPTable tableResultsTableLegendLeft19=tableResultsTableLegend;
                tableResultsTableLegendLeft19.AddCell(
                       new PdfPCell(new Paragraph("ZWNS – zwężka niesymetryczna", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );
                PdfPTable tableResultsTableLegendLeft20=tableResultsTableLegend;
                tableResultsTableLegendLeft20.AddCell(
                       new PdfPCell(new Paragraph("P – przepustnica, zawór motylkowy", titileFontTextNormalBlackBold2))
                       {
                           BorderWidth=0f,
                           HorizontalAlignment=PdfPCell.ALIGN_LEFT,
                           MinimumHeight=30f
                       }
               );


                // Page 1: logo, title and section name, project data grid, pipe grid and sprinkler
                // list. iText ignores NewPage while the current page is still empty, so calling it
                // right after Open does not leave a blank first page.
                doc.NewPage();
                doc.Add(bigLogo);
                doc.Add(tableFirstPage);
                doc.Add(tableProjectData);
                doc.Add(nestedTable);
                doc.Add(tableRurociągi1);
                doc.Add(tableRurociągi1Nested);
                doc.Add(tableRurociągi2);
                doc.Add(tableRurociągi2NestedMain);

                // Page 2 holds the storage data. A table taller than the space left on a page
                // continues onto the next page, so any of these sections can take more than one
                // page.
                doc.NewPage();
                doc.Add(bigLogo);
                doc.Add(tableStorage);
                doc.Add(tableStorageNested);
                doc.Add(tableStorageU);

                // Page 3 holds the results. A long segment list flows onto further pages, which is
                // why the page count is measured rather than assumed.
                doc.NewPage();
                doc.Add(bigLogo);
                doc.Add(tableReport);
                doc.Add(tableReportInfo);
                doc.Add(tableReport2);
                doc.Add(tableReport2Left5);


                // The pump curve page is added only when a pump name is set. The chart image must
                // already exist in the application temp folder, or loading it throws and the catch
                // below ends the whole report.
                if(Globals.PumpName!="")
                {
                    // The chart file is read from the application temp folder under a fixed name.
                    // Whatever chart.png is there at this moment goes into the report, so it must
                    // come from the current calculation.
                    Image chart=Image.GetInstance(configData.GetAppTempPath()+"\\chart.png");
                    chart.ScaleToFit(350.0f, 300f);
                    chart.Alignment=Image.ALIGN_CENTER;
                    chart.SpacingAfter=1;
                    chart.SpacingBefore=1;


                    // The chart is added as a third cell of the pump block, after the heading and
                    // the pump name.
                    PdfPTable tableImagInfo=tableResultsTable2;
                    PdfPCell cellImage=new PdfPCell(chart);
                    // The cell is fixed at 350 points high with 30 points of top padding. The
                    // image is scaled to fit 350×300 and centred inside it.
                    cellImage.FixedHeight=350f;
                    cellImage.HorizontalAlignment=PdfPCell.ALIGN_CENTER;
                    cellImage.VerticalAlignment=PdfPCell.ALIGN_MIDDLE;
                    cellImage.PaddingTop=30f;
                    cellImage.BorderWidth=0f;

                    tableImagInfo.AddCell(cellImage);

                    doc.NewPage();
                    doc.Add(bigLogo);
                    doc.Add(tableResultsTable2);
                }

                // The legend always gets its own final page, whether or not the pump page was
                // added.
                doc.NewPage();
                doc.Add(bigLogo);
                doc.Add(tableResultsTableLegend);

                // Closing the document first makes iText finish the last page and write the PDF
                // structure. Only then are the writer and the file stream closed, so the file is
                // complete before it is read back for the page count.
                doc.Close();
                writer.Close();
                fs.Close();

            }
            catch(Exception)
            {
                // The stream is closed so the file handle is released even after a failure, and
                // throw keeps the original exception and stack trace for the caller.
                if(fs!=null)
                {
                    fs.Close();
                }
                throw;
            }


            // The page count is unknown until the whole document has been laid out once. When the
            // counter is empty or "0", the file just written is read back, its page count is
            // stored in the report, and the method calls itself once more. On that second call the
            // counter is no longer empty, so the recursion stops after exactly one extra pass. If
            // the first pass failed, the catch above has already rethrown, so no second pass
            // happens.
            if(string.IsNullOrWhiteSpace(report.MainInformation.Details.PageCounter)||report.MainInformation.Details.PageCounter=="0")
            {
                // Arms the footer for the next pass, which is the recursive call just below.
                IsSecondRun=true;
                // Reads the finished file to get its real page count. The reader is closed before
                // the second pass, which reopens the same path with FileMode.Create to overwrite
                // it.
                PdfReader pdfReader=new PdfReader(pdfPathName);
                NumberOfPages=pdfReader.NumberOfPages.ToString();
                // Writing the count into the report is what makes the next call skip this branch.
                // The count is also kept in the static NumberOfPages for the footer to read.
                report.MainInformation.Details.PageCounter=NumberOfPages;
                pdfReader.Close();

                // Rebuilds the whole report from the same arguments and Globals state. Because the
                // footer sits in the 102-point bottom margin, the body layout and so the page
                // count stay the same on this pass.
                saveToPDF(report, pd, labelQVal, labelHVal, labelVVal, labelCalculatedFieldAreaVal, labelPressureLossVal, labelCapacityVal, labelDiameterSuctionPipeVal, comboBoxPompWork, numericUpDownMaximumWaterSpeedInDistributionPipelines);
            }
        }

        /// <summary>
        /// Draws a filled dot of radius 3 points (6 points across) centred at x, y on the given
        /// content layer. It then puts the line width back to 1, so callers that rely on a
        /// different width must set it again.
        /// </summary>
        private void drawBlackDot(PdfContentByte c, float x, float y)
        {
            c.SetLineWidth(2);
            c.Circle(x, y, 3);
            c.Fill();
            c.Stroke();
            c.SetLineWidth(1);
        }
    }
}
