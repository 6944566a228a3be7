/*
 * Builds PDF reports and checks their page text. Covered are the sample program run under mono, a
 * bill of materials built from Globals.BomList, and the hydraulic calculation report. The
 * constructor reloads configuration, points the image folder at the tests' own folder and empties
 * the shared Globals, so no test inherits another's rows. Pages decodes each page's raw content
 * stream with code page 1250. That is why the asserts look for PDF string literals, such as
 * "(1/1)", complete with their parentheses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using _4PagesReport;
using _4PagesReport.ElementaryObjects;
using _4PagesReport.PageObjects;
using DataStructure;
using iTextSharp.text.pdf;
using Tests.DataStructure;
using Xunit;

namespace Tests.Reports
{
    [Collection("Globals")]
    public class ReportsTests
    {
        /// <summary>
        /// xUnit makes a new class instance for every test, so this reset runs before each one.
        /// </summary>
        public ReportsTests()
        {
            configData.Load();
            ImagesBesideTests();
            Globals.BomList.Clear();
            Globals.CalculationData.Clear();
            Globals.SprinklersToCalculate.Clear();
            Globals.PumpName = "";
            Globals.CurrentSectionID = 0;
        }

        /// <summary>
        /// configData.Load() roots the images at Application.StartupPath, the test host's folder
        /// here; the program's images are copied beside the tests.
        /// </summary>
        static void ImagesBesideTests()
        {
            // Must run after configData.Load, which sets the same private static field, or Load
            // would put the path back.
            typeof(configData).GetField("imagePath", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image"));
        }

        /// <summary>Page texts as the content streams hold them, in the reports' CP1250.</summary>
        static List<string> Pages(string path)
        {
            PdfReader reader = new PdfReader(path);
            List<string> pages = new List<string>();
            // PdfReader numbers pages from 1, so the loop runs up to and including NumberOfPages.
            for (int i = 1; i <= reader.NumberOfPages; i++)
                pages.Add(Encoding.GetEncoding(1250).GetString(reader.GetPageContent(i)));
            reader.Close();
            return pages;
        }

        static Report NewReport()
        {
            // A minimal report with empty details. The footer's application name is set
            // explicitly.
            return new Report { MainInformation = new MainInformation { Details = new DetailsItem() }, AppNameOnFooter = "LIFEcad" };
        }

        static ProjectData NewProject()
        {
            ProjectData pd = new ProjectData { Name = "Hala A", Designer = "Jan Nowak" };
            // One section, S1, is enough for the generators that take a project.
            pd.SectionItems.SectionList.Add(new Section("S1") { OperatingTime = 60, InstallationType = "Mokra" });
            return pd;
        }

        [Fact]
        public void SampleProgram_WritesItsReportWithPageFooter()
        {
            string path = configData.GetProjectPDFTempFile();
            // Deleting the file first means a file left by an earlier run cannot pass the checks.
            File.Delete(path);

            // The README's start command: MONO_IOMAP=all mono 4PagesReport.exe
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "4PagesReport.exe");
            // The path is quoted so folders with spaces stay one argument. UseShellExecute must be
            // false for the environment variables set below to apply.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process program = Process.Start(start))
            {
                // Waits at most 120 000 ms, so a hung program fails the test instead of blocking
                // the run.
                Assert.True(program.WaitForExit(120000));
                Assert.Equal(0, program.ExitCode);
            }

            List<string> pages = Pages(path);
            Assert.Single(pages);
            Assert.Contains("(Projekt osiedla)", pages[0]);
            // "(1/1)" is the footer's page number out of the page count.
            Assert.Contains("(1/1)", pages[0]);
        }

        [Fact]
        public void BillOfMaterials_ListsTheBomRows()
        {
            string path = configData.GetProjectPDFTempFile();
            File.Delete(path);
            // Each bill-of-materials row is a list of seven strings.
            Globals.BomList.Add(new List<string> { "1", "Rura", "Stal", "ocynk", "DN 50", "m", "12.5" });
            Globals.BomList.Add(new List<string> { "2", "Tryskacz", "Mosiądz", "stojący K80", "DN 15", "szt.", "24" });

            new ReportGenerator().saveToPDF(NewReport(), NewProject());

            List<string> pages = Pages(path);
            Assert.Single(pages);
            Assert.Contains("(Hala A)", pages[0]);
            // A match on "ą" only works if the report was written in the same CP1250 that Pages
            // decodes with.
            Assert.Contains("(stojący K80)", pages[0]);
            Assert.Contains("(12.5)", pages[0]);
            Assert.Contains("(1/1)", pages[0]);
        }

        [Fact]
        public void CalculationReport_AfterTheCalculation_WritesEveryPageWithItsFooter()
        {
            SampleNetwork.LoadCatalogues();
            // Called again after LoadCatalogues, so the report draws its images from the test
            // folder.
            ImagesBesideTests();
            // As in HydraulicCalculationTests: the run's warning box for a missing fitting has been shown already.
            Globals.EquivalentArmatureLengthEmpty = new List<Armature> { new Armature() };
            ProjectData pd = SampleNetwork.Project();
            SampleNetwork.Calculate(pd);
            string path = configData.GetCalcPDFTempFile();
            File.Delete(path);

            new ReportGeneratorCalc().saveToPDF(NewReport(), pd, "170.2", "0.62", "10", "27", "0.01", "1", "80", "Automatyczna", "6");

            List<string> pages = Pages(path);
            // The report is expected to run to four pages, with footers "(1/4)" on the first page
            // and "(4/4)" on the last.
            Assert.Equal(4, pages.Count);
            Assert.Contains("(1/4)", pages[0]);
            Assert.Contains("(rozpryskowy wiszący - K80;", pages[0]);
            Assert.Contains("(Maksymalna prędkość wody [m/s] – 1.85, na odcinku pomiędzy węzłami 2-5)", pages[2]);
            Assert.Contains("(4/4)", pages[3]);
        }

        [Fact]
        public void CalculationReport_WithAPumpAndNoPumpChart_PassesTheErrorOn()
        {
            Globals.PumpName = "Pompa P1";
            // With a pump named and no chart.png in the temp folder, the generator has no pump
            // chart to place.
            File.Delete(Path.Combine(configData.GetAppTempPath(), "chart.png"));

            // ThrowsAny accepts any exception type, including derived ones; the test only needs
            // the error to come out of saveToPDF.
            Assert.ThrowsAny<Exception>(() => new ReportGeneratorCalc().saveToPDF(NewReport(), NewProject(), "250", "3.5", "30", "72", "0.1", "40", "80", "Automatyczna", "6"));
        }

        [Fact]
        public void CalculationReport_MarksPumpAndBendSegmentsAndShowsPumpFlowOnSuctionPipe()
        {
            // The pump's entry names its node; the segment that starts there is the pump's.
            Globals.CalculationData.Add(new CalcData(1, 0, 0) { StartNumber = 1, EndNumber = 1, ElemetType = ElemetType.Pump });
            // This segment starts at node 1, the pump's node, and its flow of 250 is the value
            // expected beside the suction-pipe text.
            Globals.CalculationData.Add(new CalcData(2, 0, 0) { StartNumber = 1, EndNumber = 2, TotalQ = 250 });
            Globals.CalculationData.Add(new CalcData(3, 0, 0) { StartNumber = 2, EndNumber = 3, ElemetType = ElemetType.Bend, TotalQ = 250 });
            string path = configData.GetCalcPDFTempFile();
            File.Delete(path);

            new ReportGeneratorCalc().saveToPDF(NewReport(), NewProject(), "250", "3.5", "30", "72", "0.1", "40", "80", "Automatyczna", "6");

            List<string> pages = Pages(path);

            // [^(]* skips the operators between literals without reaching into the next string, so
            // 250 must be the literal that follows "[l/min]:".
            Assert.Matches(@"ssawnym Q\)Tj[^(]*\(\[l/min\]:\)Tj[^(]*\(250\)", pages[0]);
            // The third page must label the Pump entry "Pompa" and the Bend entry "Uskok".
            Assert.Contains("(Pompa)", pages[2]);
            Assert.Contains("(Uskok)", pages[2]);
        }
    }
}
