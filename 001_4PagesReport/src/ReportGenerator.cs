/*
 * Builds a PDF materials report with iTextSharp and saves it to the project's temporary PDF path.
 * The report holds a header image, a title, a project-data table, a bill-of-materials table filled
 * from Globals.BomList, and a closing note. saveToPDF writes the file. If the report's page
 * counter is still empty or "0", it reads the page count back from the written file, stores it,
 * sets IsSecondRun and calls itself. That second call attaches PDFFooter, which draws the footer
 * image, date, application name and "page/total" on each page. The footer values reach PDFFooter
 * through static fields shared by every ReportGenerator instance, so they must be set before the
 * document is opened.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using DataStructure;
using Translator;


namespace _4PagesReport
{
    /// <summary>
    /// Writes the report to configData.GetProjectPDFTempFile() in two passes. The
    /// first pass runs without footers and counts the pages; the second pass rewrites the file with
    /// "page/total" footers.
    /// </summary>
    public class ReportGenerator
    {
        /// <summary>
        /// Instance flag that is set just before the recursive call. saveToPDF clears it as soon as
        /// it attaches the footer handler, so only that one pass gets footers.
        /// </summary>
        public bool IsSecondRun { get; set; }
        public bool IsRomanian { get; set; }
        /// <summary>
        /// Static, so every instance sees the same value. It is built lazily on the first get.
        /// </summary>
        static String bigRandom;
        public String GetBigRandom
        {
            get
            {
                // Joins a 7-digit number (1000000–8999999) and a 6-digit number (100000–899999)
                // into a 13-digit string, for example "4123456" + "567890". The pause lets the
                // second clock-seeded Random get a different seed from the first.
                if (bigRandom == null)
                {
                    bigRandom = new Random().Next(1000000, 9000000).ToString();
                    System.Threading.Thread.Sleep(20);
                    bigRandom += new Random().Next(100000, 900000).ToString();
                }
                return bigRandom;
            }
            // Sets the value for all instances. Assigning null makes the next get build a new
            // number.
            set { bigRandom = value; }
        }

        /// <summary>
        /// Written after the first pass with the counted page total. PDFFooter reads it through a
        /// new ReportGenerator.
        /// </summary>
        static String numberOfPages;
        public String NumberOfPages { get { return numberOfPages; } set { numberOfPages = value; } }

        /// <summary>
        /// Shared statically for the same reason as numberOfPages: PDFFooter reads it from its own
        /// generator instance.
        /// </summary>
        static String appNameOnFooter;
        public String AppNameOnFooter { get { return appNameOnFooter; } set { appNameOnFooter = value; } }

        /// <summary>
        /// Writes the whole document, then decides whether a second pass is needed. If PageCounter
        /// is already set when this is first called, only one pass runs, and it has footers only if
        /// IsSecondRun was already true. The second pass stores a non-empty counter, so the
        /// recursion stops after one extra call.
        /// </summary>
        public void saveToPDF(Report report, ProjectData pd)
        {
            //Loading the header image
            iTextSharp.text.Image image_header =
                iTextSharp.text.Image.GetInstance(DataStructure.configData.GetImagePath("header.png"));
            //Loading the footer image
            iTextSharp.text.Image image_footer =
                iTextSharp.text.Image.GetInstance(DataStructure.configData.GetImagePath("foot.png"));
            //Loading a font
            BaseFont bf = BaseFont.CreateFont(
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts) +
                "\\arial.ttf", BaseFont.IDENTITY_H, true);

            //Create Your PDF Path     PDFs saved in C/User/{user}/AppData/Roaming/LifeCAD/
            String path = configData.GetProjectPDFTempFile();
            // Creates the parent folder if it is missing so the FileStream below can be opened. It
            // does nothing if the folder exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            FileStream fs = null;

            try
            {
                // FileMode.Create truncates any existing file, so the second pass replaces the
                // first pass's output at the same path.
                fs = new FileStream(path, FileMode.Create);

                // CP1250 encoding lets the Polish labels (ł, ż, ś) render in Helvetica. The
                // numbers in the variable names are not the point sizes; for example, font10Normal
                // is 8 pt and font10SBold is 11 pt.
                Font font8Normal = FontFactory.GetFont("Helvetica", "CP1250", 6, iTextSharp.text.Font.NORMAL);
                Font font10Normal = FontFactory.GetFont("Helvetica", "CP1250", 8, iTextSharp.text.Font.NORMAL);
                Font font10Underline = FontFactory.GetFont("Helvetica", "CP1250", 8, iTextSharp.text.Font.UNDERLINE);
                Font font10SNormal = FontFactory.GetFont("Helvetica", "CP1250", 11, iTextSharp.text.Font.NORMAL);
                Font font10SBold = FontFactory.GetFont("Helvetica", "CP1250", 11, iTextSharp.text.Font.BOLD);
                Font font12Bold = FontFactory.GetFont("Helvetica", "CP1250", 12, iTextSharp.text.Font.BOLD);
                Font font12Normal = FontFactory.GetFont("Helvetica", "CP1250", 13, iTextSharp.text.Font.NORMAL);
                Font font15Normal = FontFactory.GetFont("Helvetica", "CP1250", 15, iTextSharp.text.Font.NORMAL);
                Font font15Bold = FontFactory.GetFont("Helvetica", "CP1250", 15, iTextSharp.text.Font.BOLD);
                Font font15BigUnderlineBold = FontFactory.GetFont("Helvetica", "CP1250", 15, iTextSharp.text.Font.BOLD | iTextSharp.text.Font.UNDERLINE);
                Font font15BigUnderlineBoldBlue = FontFactory.GetFont("Helvetica", "CP1250", 15, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(31, 70, 109));

                // A4 page with margins left 25, right 25, top 30 and bottom 102. The tall bottom
                // margin keeps body content clear of the footer that PDFFooter draws below
                // document.Bottom.
                Document doc1 = new Document(PageSize.A4, 25f, 25f, 30f, 102f);
                PdfWriter writer = PdfWriter.GetInstance(doc1, fs);

                //Set attributes here
                doc1.AddAuthor("RentaVio");

                // Must be copied into the static field before Open, because PDFFooter reads it
                // while pages are ending.
                AppNameOnFooter = report.AppNameOnFooter;
                
                // The page event has to be attached before Open so that every page, including the
                // first, triggers OnEndPage.
                if (IsSecondRun)
                {
                    writer.PageEvent = new PDFFooter();
                    IsSecondRun = false;
                }

                doc1.Open();

                //Seting the table width and cell width
                float tableWidth = 550f;
                // With a single column, the relative width 10 simply becomes the full 550 pt.
                float[] widths1 = new float[] { 10f };

                PdfPTable headTable = new PdfPTable(1);
                headTable.TotalWidth = tableWidth;
                headTable.LockedWidth = true;
                headTable.SetWidths(widths1);

                // ScaleToFit keeps the aspect ratio, so the 65 pt height limit usually decides the
                // size.
                image_header.ScaleToFit(1000f, 65f);
                image_header.Alignment = iTextSharp.text.Element.ALIGN_RIGHT;
                image_header.SpacingAfter = 1f;
                image_header.SpacingBefore = 1f;

                image_footer.ScaleToFit(240f, 70f);
                image_footer.Alignment = iTextSharp.text.Element.ALIGN_RIGHT;
                image_footer.SpacingAfter = 1f;
                image_footer.SpacingBefore = 1f;

                headTable.AddCell(new PdfPCell(image_footer){ FixedHeight = 40, HorizontalAlignment = PdfPCell.ALIGN_CENTER, VerticalAlignment = PdfPCell.ALIGN_MIDDLE, PaddingBottom = 1f, PaddingTop = 1f });

                //Place a table 2
                PdfPTable zestawienieMat = new PdfPTable(1) { TotalWidth = tableWidth, LockedWidth = true, SpacingBefore = 25 };
                zestawienieMat.AddCell(new PdfPCell(new Phrase("Zestawienie materiałów", font15Bold)) { BorderWidth = 0, HorizontalAlignment = PdfPCell.ALIGN_CENTER, MinimumHeight = 30 });

                //Place a table 3
                PdfPTable dane_projektu = new PdfPTable(1) { TotalWidth = tableWidth, LockedWidth = true, SpacingBefore = 25 };
                dane_projektu.AddCell(new PdfPCell(new Phrase("Dane projektu:", font12Bold)) { BorderWidth = 0, HorizontalAlignment = PdfPCell.ALIGN_LEFT, MinimumHeight = 30 });

                PdfPTable project_info = new PdfPTable(2) { TotalWidth = tableWidth, LockedWidth = true };
                project_info.SetWidths(new float[] { 3f, 11f });
                project_info.AddCell(new PdfPCell(new Phrase("Nazwa projektu:", font10SNormal)) { BorderWidth = 0f });
                project_info.AddCell(new PdfPCell(new Phrase(pd.Name, font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase("Adres Inwestycji:", font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase(pd.Location, font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase("Projektant:", font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase(pd.Designer, font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase("Inwestor:", font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase(pd.Investor, font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase("Uwagi:", font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase(pd.Comments, font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase("Opis:", font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase(pd.Description, font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase("Rodzaj budynku:", font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase(pd.BuildingType, font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase("Typ budynku:", font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase(pd.BuildingTypeVal.ToString(), font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase("Norma obliczeniowa:", font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase(pd.Norm.ToString(), font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase("Ilość kondygnacji:", font10SNormal)) { BorderWidth = 0 });
                project_info.AddCell(new PdfPCell(new Phrase(pd.FloorItems.FloorList.Count.ToString(), font10SNormal)) { BorderWidth = 0 });

                // Seven columns with relative widths summing to 16. For example, the "Typ" column
                // gets 4/16 of 550 = 137.5 pt.
                PdfPTable materialy = new PdfPTable(7) { TotalWidth = tableWidth, LockedWidth = true, SpacingBefore = 20 };
                //Elementy wspisane do tabeli pokazują żądane wymiary.
                materialy.SetWidths(new float[] { 1f, 3f, 2f, 4f, 2f, 2f, 2f });

                materialy.AddCell(new PdfPCell(new Phrase("Lp.", font10SBold)) { BorderWidth = 1, HorizontalAlignment = PdfPCell.ALIGN_CENTER });
                materialy.AddCell(new PdfPCell(new Phrase("Nazwa", font10SBold)) { BorderWidth = 1, HorizontalAlignment = PdfPCell.ALIGN_CENTER });
                materialy.AddCell(new PdfPCell(new Phrase("Materiał", font10SBold)) { BorderWidth = 1, HorizontalAlignment = PdfPCell.ALIGN_CENTER });
                materialy.AddCell(new PdfPCell(new Phrase("Typ", font10SBold)) { BorderWidth = 1, HorizontalAlignment = PdfPCell.ALIGN_CENTER });
                materialy.AddCell(new PdfPCell(new Phrase("Średnica", font10SBold)) { BorderWidth = 1, HorizontalAlignment = PdfPCell.ALIGN_CENTER });
                materialy.AddCell(new PdfPCell(new Phrase("Jednostka", font10SBold)) { BorderWidth = 1, HorizontalAlignment = PdfPCell.ALIGN_CENTER });
                materialy.AddCell(new PdfPCell(new Phrase("Ilość", font10SBold)) { BorderWidth = 1, HorizontalAlignment = PdfPCell.ALIGN_CENTER });

                // Each row needs at least seven strings; a shorter row throws, and the catch below
                // closes the stream and rethrows. An empty list leaves only the header row.
                foreach (List<String> row in Globals.BomList)
                {
                    materialy.AddCell(new PdfPCell(new Phrase(row[0], font10Normal)) { BorderWidth = 1, HorizontalAlignment = PdfPCell.ALIGN_RIGHT});
                    materialy.AddCell(new PdfPCell(new Phrase(row[1], font10Normal)) { BorderWidth = 1 });
                    materialy.AddCell(new PdfPCell(new Phrase(row[2], font10Normal)) { BorderWidth = 1 });
                    materialy.AddCell(new PdfPCell(new Phrase(row[3], font10Normal)) { BorderWidth = 1 });
                    materialy.AddCell(new PdfPCell(new Phrase(row[4], font10Normal)) { BorderWidth = 1 });
                    materialy.AddCell(new PdfPCell(new Phrase(row[5], font10Normal)) { BorderWidth = 1, HorizontalAlignment = PdfPCell.ALIGN_CENTER });
                    materialy.AddCell(new PdfPCell(new Phrase(row[6], font10Normal)) { BorderWidth = 1, HorizontalAlignment = PdfPCell.ALIGN_RIGHT });
                }
                PdfPTable podsumowanie = new PdfPTable(1) { TotalWidth = tableWidth, LockedWidth = true, SpacingBefore = 25 };
                podsumowanie.AddCell(new PdfPCell(new Phrase("W ZALEŻNOŚCI OD ZŁOŻONOŚCI PROJEKTU I DOKŁADNOŚCI WYKONANIA RYSUNKU PODANE ILOŚCI MOGĄ NIEZNACZNIE RÓŻNIĆ SIĘ OD STANU FAKTYCZNEGO.", font10SBold)) { BorderWidth = 0, HorizontalAlignment = PdfPCell.ALIGN_LEFT, MinimumHeight = 30 });



                //add to the PDF, this section could be in a seperare method

                doc1.NewPage();
                // The order of these Add calls is the order in which the blocks appear in the PDF.
                doc1.Add(image_header);
                doc1.Add(zestawienieMat);
                doc1.Add(dane_projektu);
                doc1.Add(project_info);
                doc1.Add(materialy);
                doc1.Add(podsumowanie);

                // Closing the document finishes the last page, which fires the final OnEndPage
                // when a footer is attached.
                doc1.Close();
                //Finally close the writer
                writer.Close();

                fs.Close();

            }
            catch (Exception)
            {
                // On any failure the stream is closed and the exception rethrown. The page-count
                // step below is then skipped, and a partial file may remain at the path.
                if (fs != null)
                {
                    fs.Close();
                }
                throw;
            }
            // An empty or "0" counter means the pages have not been counted yet. For example, if
            // the file has 3 pages, "3" goes into both NumberOfPages and the report. The recursive
            // call then sees "3", does not recurse again, and prints "n/3" footers.
            if (string.IsNullOrWhiteSpace(report.MainInformation.Details.PageCounter) || report.MainInformation.Details.PageCounter == "0")
            {
                IsSecondRun = true;
                PdfReader myEdit = new PdfReader(path);
                NumberOfPages = myEdit.NumberOfPages.ToString();
                report.MainInformation.Details.PageCounter = NumberOfPages;
                myEdit.Close();
                saveToPDF(report, pd);

                return;
            }
        }

        /// <summary>
        /// Fills a circle of radius 3 at (x, y) with line width 2. It then resets the width to 1,
        /// so later strokes on the same content byte are not thickened.
        /// </summary>
        private void drawBlackDot(PdfContentByte c, float x, float y) //For pdf points, radius 3.0f
        {
            c.SetLineWidth(2f);
            c.Circle(x, y, 3f);
            c.Fill();
            c.Stroke();
            c.SetLineWidth(1f);
            return;
        }
        public ReportGenerator()
        {
        }
    }

    /// <summary>
    /// Page event that iTextSharp calls as each page ends, drawing the footer on the second pass.
    /// </summary>
    public class PDFFooter : PdfPageEventHelper
    {
        /// <summary>
        /// A fresh generator is enough here, because the values it reads are static and were set
        /// by the generator before the document was opened. PDFFooterCalc reads its own generator.
        /// </summary>
        protected virtual string AppNameOnFooter => new ReportGenerator().AppNameOnFooter;
        protected virtual string NumberOfPages => new ReportGenerator().NumberOfPages;

        /// <summary>
        /// The footer image is loaded again on every page end. The fonts and colours are also
        /// rebuilt each time.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            //Loading the footer image
            iTextSharp.text.Image image_footer =
                iTextSharp.text.Image.GetInstance(DataStructure.configData.GetImagePath("foot.png"));

            iTextSharp.text.BaseColor gray = new iTextSharp.text.BaseColor(85, 85, 85);
            iTextSharp.text.Font fNormal = FontFactory.GetFont("Helvetica", "CP1250", 8, iTextSharp.text.Font.NORMAL, gray);

            base.OnEndPage(writer, document);

            //Added to fit image on footer part
            image_footer.SetAbsolutePosition(0, 0);
            // DirectContent draws above the page body. The image sits at the origin of a 500×50
            // template, and the template is placed at (50, 30), so anything beyond 500×50 is
            // clipped.
            iTextSharp.text.pdf.PdfContentByte cb = writer.DirectContent;
            PdfTemplate tp = cb.CreateTemplate(500, 50);
            tp.AddImage(image_footer);
            cb.AddTemplate(tp, 50, 30);

            // Three columns of equal default width across 500 pt. WriteSelectedRows needs
            // TotalWidth set to lay the rows out.
            PdfPTable footer = new PdfPTable(3) { TotalWidth = 500 };

            // Only the top border is kept, which gives a gray rule above the footer text.
            footer.AddCell(new PdfPCell(new Phrase(Translator.Trans.T("Data:") + " " + DateTime.Today.ToShortDateString(), fNormal)) { BorderWidthBottom = 0, BorderWidthLeft = 0, BorderWidthRight = 0, BorderColor = gray, HorizontalAlignment = PdfPCell.ALIGN_LEFT });
            footer.AddCell(new PdfPCell(new Phrase(AppNameOnFooter, fNormal)) { BorderWidthBottom = 0, BorderWidthLeft = 0, BorderWidthRight = 0, BorderColor = gray, HorizontalAlignment = PdfPCell.ALIGN_CENTER });
            // writer.PageNumber is the page being finished. On page 2 of a 3-page report this
            // prints "2/3".
            footer.AddCell(new PdfPCell(new Phrase(writer.PageNumber + "/" + NumberOfPages, fNormal)) { BorderWidthBottom = 0, BorderWidthLeft = 0, BorderWidthRight = 0, BorderColor = gray, HorizontalAlignment = PdfPCell.ALIGN_RIGHT });

            // Writes all rows (0 to -1) with the left edge at x = 50 and the top edge at the
            // bottom-margin line, so the footer hangs into the margin above the image template.
            footer.WriteSelectedRows(0, -1, 50, document.Bottom, writer.DirectContent);
        }
        /// <summary>
        /// Adds nothing beyond the base behaviour.
        /// </summary>
        public override void OnCloseDocument(PdfWriter writer, Document document)
        {
            base.OnCloseDocument(writer, document);
        }
    }
}
