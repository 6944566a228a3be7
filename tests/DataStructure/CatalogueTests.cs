/*
 * Checks that the shipped catalogues load into the static LIFEcadDatabase, that an edited
 * equivalent-length catalogue survives a write and a reload, and that a fitting block missing from
 * the catalogue is reported during a length walk. Every test starts with
 * SampleNetwork.LoadCatalogues, and the second one calls it again in finally, so each test begins
 * from the shipped data whatever the test before it changed.
 */
using System.Collections.Generic;
using System.Linq;
using DataStructure;
using Xunit;

namespace Tests.DataStructure
{
    /// <summary>
    /// xUnit runs tests of one collection one after another. These tests rewrite the static
    /// LIFEcadDatabase and Globals, so sharing "Globals" with the hydraulic tests keeps them from
    /// running at the same time.
    /// </summary>
    [Collection("Globals")]
    public class CatalogueTests
    {
        [Fact]
        public void LoadDataReadsTheShippedCatalogues()
        {
            // Empty pipe and equivalent-length catalogues go in first, so the assertions below
            // only pass if LoadCatalogues fills these two itself.
            LIFEcadDatabase.PipesDB = new Pipes();
            LIFEcadDatabase.EquivalentLengthDB = new EquivalenstLengths();
            SampleNetwork.LoadCatalogues();

            Assert.Equal(53.1, LIFEcadDatabase.PipesDB.PipeList.First(p => p.NominalPipeSize == "DN 50" && p.ConnectionType == "gwintowane lub rowki wycinane").InsideDiameter);
            Assert.Equal(80, LIFEcadDatabase.SprinklersDB.SprinklerList[1].KFactor);
            Assert.Equal(5, LIFEcadDatabase.PumpsDB.FindPumpParms("Pompa pożarowa 65-250").PumpParmList.Count);
            Assert.Equal(15, LIFEcadDatabase.SprinklerDNDB.SprinklerDNList.First(d => d.K == 80).DN);
            Assert.Equal("czerwony", LIFEcadDatabase.SprinklersStartTemperatureDB.SprinklerStartTemperatureList.First(t => t.NominalOperatingTemperature == "68").LiquidColorCode);
            // The equivalent lengths asserted next are the PN-EN 12845 ones, so the standard is
            // set before the lookups.
            Globals.CurrentSprinklerStandardString = "PN-EN 12845";
            // The same fitting kind at C 120 and DN 50 gives two different lengths depending on
            // the first argument: 0 with a tee gives 2.9 m, and 90 with a long-radius elbow gives
            // 0.69 m.
            Assert.Equal(2.9, Globals.GetEquivalentPipeLength(0, 120, "trójnik lub czwórnik", "50"));
            Assert.Equal(0.69, Globals.GetEquivalentPipeLength(90, 120, "kolano długi łuk", "50"));
        }

        // The user fills in a missing length; the catalogue is written and read back on the next load.
        [Fact]
        public void AChangedCatalogueIsWrittenAndReadBack()
        {
            SampleNetwork.LoadCatalogues();
            Globals.CurrentSprinklerStandardString = "PN-EN 12845";
            // The new entry exists only in memory at this point. Its NominalDiameter is "DN 50",
            // while the lookup below passes plain "50".
            LIFEcadDatabase.EquivalentLengthDB.EquivalentLengthList.Add(new EquivalentLength
                { Standard = "PN-EN 12845", Name = "sygnalizator przepływu", Dwg = "LIFEcad_spr_flow_switch", NominalDiameter = "DN 50", EquivalentForCValue120 = 1.2 });
            try
            {
                LIFEcadDatabase.SerializeEquivalentLength();
                // With an empty catalogue in place, the 1.2 m found below can only come from the
                // file that LoadData reads back.
                LIFEcadDatabase.EquivalentLengthDB = new EquivalenstLengths();
                LIFEcadDatabase.LoadData();

                Assert.Equal(1.2, Globals.GetEquivalentArmatureLength(120, "LIFEcad_spr_flow_switch", "50"));
            }
            finally
            {
                // The shipped catalogues are loaded again even when an assertion fails, so the
                // tests after this one do not see the added entry.
                SampleNetwork.LoadCatalogues();
            }
        }

        // GetEquivalentPipeLength's fittings take a block's length from the catalogue; a block that
        // is not there is reported, one whose length is a real 0 (the source) is not.
        [Theory]
        [InlineData("LIFEcad_spr_gate_valve_100", 2380, false)]
        [InlineData("LIFEcad_spr_source_100", 2000, false)]
        [InlineData("LIFEcad_spr_flow_switch_100", 2000, true)]
        public void AFittingMissingFromTheCatalogueIsReported(string block, double length, bool reported)
        {
            SampleNetwork.LoadCatalogues();
            Globals.CurrentSprinklerStandardString = "PN-EN 12845";
            // The points below are given in centimetres, so the 200 cm run from point 0 to point 2
            // comes back as 2000. Adding a fitting's length gives, for example, 2380 for the gate
            // valve, 380 more than the bare pipe.
            Globals.DwgUnits = Units.cm;
            Globals.FactorC = 120;
            // The warning box comes up only for the first missing fitting of a run; this run has had it.
            Globals.EquivalentArmatureLengthEmpty = new List<Armature> { new Armature { Dwg = "LIFEcad_spr_drain_valve", Dn1 = 50 } };
            List<Vertices> points = new List<Vertices> { new Vertices(0, 0, 0, 0, "a.dwg") { BlockName = block },
                new Vertices(1, 100, 0, 0, "a.dwg"), new Vertices(2, 200, 0, 0, "a.dwg") };
            // Each edge is added from both ends, building the chain 0–1–2 with the fitting block
            // at point 0.
            Gh gh = new Gh(points);
            gh.AddElement(0, points[1]);
            gh.AddElement(1, points[0]);
            gh.AddElement(1, points[2]);
            gh.AddElement(2, points[1]);
            string items = "";

            // The final 6 is the number of decimal places xUnit compares to, not a tolerance in
            // millimetres.
            Assert.Equal(length, gh.SPLengthPointToPoint(0, 2, ref items, true, 50), 6);
            // The report is looked up by the block name without its "_100" suffix and by Dn1 50.
            Assert.Equal(reported, Globals.EquivalentArmatureLengthEmpty.Any(a => a.Dwg == block.Replace("_100", "") && a.Dn1 == 50));
        }
    }
}
