using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataStructure;
using Xunit;

namespace Tests.DataStructure
{
    [Collection("Globals")]
    public class HydraulicCalculationTests
    {
        // Hand working (Hazen-Williams as EN 12845 writes it, p [bar] = 6.05e5·L·Q^1.85 / (C^1.85·d^4.87),
        // Q [l/min], d [mm], C 120; a sprinkler gives Q = K·√p):
        //  C: p 0.5 (the most remote one), Q 56.57; its elbow DN 25 (0.77 m, d 27.3) 0.0117, pipe B–C
        //     (3 m, d 36.0) 0.0119, so node B 0.5236.
        //  B: p + loss of its tee DN 25 (1.5 m) = 0.5236 gives p 0.5007, Q 56.61; pipe T–B (3 m, d 36.0,
        //     113.18 l/min) 0.0429, so node T 0.5666.
        //  A: p + loss of its elbow and the 3 m DN 25 branch = 0.5666 gives p 0.5082, Q 57.03.
        //  S–T: 170.21 l/min over 10 m + the tee DN 50 (2.9 m), d 54.5: 0.0521, so the source 0.6187.
        //  Velocity Q / 60000 / (π·d²/4): S–T 1.22, T–B 1.85, B–C 0.93, T–A 1.62 m/s.
        // The balancing stops within 0.0002 bar, hence the tolerances.
        [Fact]
        public void CalculatesTheSampleNetworkLikeTheBridge()
        {
            SampleNetwork.LoadCatalogues();
            // As in CatalogueTests: the run's warning box for a missing fitting has been shown already.
            Globals.EquivalentArmatureLengthEmpty = new List<Armature> { new Armature() };
            Gh gh = SampleNetwork.Calculate(SampleNetwork.Project());

            int S = Id(gh, 0, 0), T = Id(gh, 1000, 0), A = Id(gh, 1000, 300), B = Id(gh, 1300, 0), C = Id(gh, 1600, 0);
            CalcData st = Globals.GetCalcDataById(T, S), ta = Globals.GetCalcDataById(A, T), tb = Globals.GetCalcDataById(B, T),
                bc = Globals.GetCalcDataById(C, B);
            Sprinkler a = gh.PointList[A].sSprinkler, b = gh.PointList[B].sSprinkler, c = gh.PointList[C].sSprinkler;

            Assert.Single(Globals.EquivalentArmatureLengthEmpty); // the source's length is a real 0
            Near(0.5, c.CalculatedPressureAtSprinkler, 0.0002);
            Near(0.5007, b.CalculatedPressureAtSprinkler, 0.001);
            Near(0.5082, a.CalculatedPressureAtSprinkler, 0.001);
            Near(56.57, c.Qt, 0.1);
            Near(56.61, b.Qt, 0.1);
            Near(57.03, a.Qt, 0.1);
            Near(113.18, tb.TotalQ, 0.1);
            Near(170.21, st.TotalQ, 0.1);
            Near(0.5666, ta.PpStart, 0.001);
            Near(0.5666, tb.PpStart, 0.001);
            Near(0.6187, st.PpStart, 0.001);
            Near(1.22, st.V, 0.01);
            Near(1.85, tb.V, 0.01);
            Near(0.93, bc.V, 0.01);
            Near(1.62, ta.V, 0.01);
        }

        // The density rule: below MinimumDensity the pressure rises 1 % at a time until Q / area reaches
        // the density + 0.05. K80 at 0.35 bar gives 47.3 l/min, 3.94 mm/min over 12 m²; 0.35·1.01^49 =
        // 0.5699 bar gives 5.03, 0.35·1.01^50 = 0.5756 bar gives 60.70 l/min, 5.06 mm/min.
        [Fact]
        public void ASprinklerBelowTheDensityIsRaisedToIt()
        {
            Globals.DwgUnits = Units.cm;
            Globals.CalculationPow = 240000;
            Globals.SprinklersToCalculate = new List<Vertices> { new Vertices(0, 0, 0, 0, ""), new Vertices(1, 100, 0, 0, "") };
            Sprinkler s = new Sprinkler { KFactor = 80, MinimumPressureAtSprinkler = 0.35, MinimumDensity = 5 };

            s.SetDefaultQtAndPressure();

            Near(0.5756, s.CalculatedPressureAtSprinkler, 0.0001);
            Near(60.70, s.Qt, 0.01);
        }

        // The density rule needs a pressure to raise: a catalogue sprinkler without a minimum pressure
        // keeps it at 0 instead of hanging the calculation.
        [Fact]
        public async Task ASprinklerWithoutAMinimumPressureDoesNotHangTheCalculation()
        {
            Globals.DwgUnits = Units.cm;
            Globals.CalculationPow = 240000;
            Globals.SprinklersToCalculate = new List<Vertices> { new Vertices(0, 0, 0, 0, "") };
            Sprinkler s = new Sprinkler { KFactor = 80, MinimumPressureAtSprinkler = 0, MinimumDensity = 5 };

            Task run = Task.Run(s.SetDefaultQtAndPressure);
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(5000)));
            Assert.Equal(0, s.CalculatedPressureAtSprinkler);
        }

        // A straight pipe of 600 points: more edges than BforPath's old fixed 500 rows, and a route
        // from one end to the other that passes every point.
        [Fact]
        public void ALongPipeIsWalkedAndRoutedToItsEnd()
        {
            List<Vertices> points = Enumerable.Range(0, 600).Select(i => new Vertices(i, i * 100, 0, 0, "")).ToList();
            Gh gh = new Gh(points);
            for (int i = 0; i < 599; i++)
            {
                gh.AddElement(i, new Vertices(i + 1, (i + 1) * 100, 0, 0, ""));
                gh.AddElement(i + 1, new Vertices(i, i * 100, 0, 0, ""));
            }

            int[,] paths = gh.BforPath(0);
            Assert.Equal(new[] { 598, 599 }, new[] { paths[598, 0], paths[598, 1] });

            Assert.True(gh.SPPointToPoint(0, 599));
            Assert.All(gh.slistEl, l => Assert.Empty(l));
            Assert.Equal(599, gh.dG.slistEl.Sum(l => l.Count));
        }

        // Round a loop in a drawing in metres the direct 5 m pipe beats the 3 m + 4 m way round.
        [Fact]
        public void TheShortestLengthRoundALoopIsTakenInTheDrawingsUnits()
        {
            Globals.DwgUnits = Units.m;
            Globals.SourceID = -1;
            List<Vertices> points = new List<Vertices> { new Vertices(0, 0, 0, 0, ""), new Vertices(1, 0, 3, 0, ""), new Vertices(2, 4, 3, 0, "") };
            Gh gh = new Gh(points);
            foreach (int[] e in new[] { new[] { 0, 1 }, new[] { 1, 2 }, new[] { 0, 2 } })
            {
                gh.AddElement(e[0], new Vertices(e[1], points[e[1]].X, points[e[1]].Y, 0, ""));
                gh.AddElement(e[1], new Vertices(e[0], points[e[0]].X, points[e[0]].Y, 0, ""));
            }
            string items = "";

            Assert.Equal(5000, gh.SPLengthPointToPoint(0, 2, ref items));
        }

        static void Near(double expected, double actual, double tolerance) =>
            Assert.InRange(actual, expected - tolerance, expected + tolerance);

        static int Id(Gh gh, double x, double y) => gh.PointList.First(p => p.X == x && p.Y == y).ID;
    }
}
