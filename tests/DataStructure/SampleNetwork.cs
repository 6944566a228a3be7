using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DataStructure;

namespace Tests.DataStructure
{
    /// <summary>
    /// A small made-up network (drawing units cm), fed in the way the AutoCAD bridge's GPDNew reads a
    /// drawing, then calculated the way its mode 6 does:
    ///
    ///   S (0,0) ==== DN 50 collector, 10 m ==== T (1000,0) -- DN 32, 3 m -- B (1300,0) -- DN 32, 3 m -- C (1600,0)
    ///                                           |
    ///                                           DN 25, 3 m
    ///                                           |
    ///                                           A (1000,300)
    ///
    /// S is the source block; A, B and C are K80 sprinklers (min. 0.5 bar, 5 mm/min over 9 m² each).
    /// Calculate leaves the result in Globals.CalculationData, like the bridge does.
    /// </summary>
    public static class SampleNetwork
    {
        public const string Dwg = "sample.dwg";

        /// <summary>
        /// Does what the program's start does (configData.Load, the profile's Data folder), puts the
        /// shipped catalogues there (the test host is not the program's folder, so LoadData cannot
        /// seed them itself) and loads them.
        /// </summary>
        public static void LoadCatalogues()
        {
            configData.Load();
            string profileData = Path.Combine(configData.GetAppTempPath(), "Data");
            Directory.CreateDirectory(profileData);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), "*.xml"))
                File.Copy(file, Path.Combine(profileData, Path.GetFileName(file)), true);
            LIFEcadDatabase.LoadData();
        }

        public static ProjectData Project()
        {
            ProjectData pd = new ProjectData();
            pd.FloorItems.FloorList.Add(new Floor("Parter") { DwgFile = Dwg, HeightFloor = 4, DefaultPipelineOrdinate = 3 });
            pd.SectionItems.SectionList.Add(new Section("A"));
            return pd;
        }

        /// <summary>
        /// The job's entry: sets the globals the program sets before GPDNew, reads the network and
        /// runs the calculation. Returns the directed calculation graph (directedGh in GPDNew).
        /// </summary>
        public static Gh Calculate(ProjectData pd)
        {
            Globals.CurrentSprinklerStandard = pd.Norm;
            Globals.CurrentSprinklerStandardString = pd.Norm.StandardToString();
            Globals.CurrentSectionID = 0;
            Globals.CurrentSectionName = pd.SectionItems.SectionList[0].Name;
            Globals.FloorItems = pd.FloorItems;
            Globals.DwgUnits = Units.cm;
            Globals.DwgName = Dwg;
            Globals.CalculationData = new List<CalcData>();
            Globals.SprinklersToCalculate = new List<Vertices>();
            Globals.CalculationPow = 270000; // 27 m² in cm², 9 m² per sprinkler
            Globals.H = pd.FloorItems.FloorList[0].DefaultPipelineOrdinate;

            // What GPDNew takes from the drawing: lines (with the DN of their pipe tags) and blocks.
            var lines = new[]
            {
                new Line(0, 0, 1000, 0, "LIFEcad_spr_A_kolektory", "1", Dwg) { DN = 50 },
                new Line(1000, 0, 1600, 0, "LIFEcad_spr_A_rozdzielcze", "2", Dwg) { DN = 32 },
                new Line(1000, 0, 1000, 300, "LIFEcad_spr_A_rozdzielcze", "3", Dwg) { DN = 25 },
            };
            List<Vertices> points = new List<Vertices>();
            foreach (Line l in lines)
            {
                AddPoint(points, l.StartPointX, l.StartPointY);
                AddPoint(points, l.EndPointX, l.EndPointY);
            }
            // AddBlocks: the source and the sprinklers update the point they sit on or add one.
            Vertices source = AddPoint(points, 0, 0);
            source.Type = 3;
            source.BlockName = "LIFEcad_spr_source_100";
            Globals.SourceID = source.ID;
            foreach (double[] xy in new[] { new double[] { 1000, 300 }, new double[] { 1300, 0 }, new double[] { 1600, 0 } })
            {
                Vertices v = AddPoint(points, xy[0], xy[1]);
                v.Type = 1;
                v.EType = ElemetType.Sprinkler;
                v.BlockName = "LIFEcad_spr_0001_100";
                v.sSprinkler = new Sprinkler { Name = "K80 OH wiszący", SprinklerType = "rozpryskowy", SprinklerOrientation = "wiszący",
                    OccupancyHazard = "OH1", KFactor = 80, DNMm = 15, MinimumPressureAtSprinkler = 0.5, MinimumDensity = 5 };
                Globals.SprinklersToCalculate.Add(new Vertices(-1, v.X, v.Y, 0, Dwg) { sSprinkler = v.sSprinkler });
            }

            Gh connectGh = new Gh(points);
            connectGh.LineList = lines.ToList();
            foreach (Line l in lines)
            {
                // AddPointsToGh: the points on one line, chained both ways in order along it.
                List<Vertices> onLine = points.Where(p => Globals.IntersectWithPoint(new[] { l.StartPointX, l.StartPointY },
                    new[] { l.EndPointX, l.EndPointY }, new[] { p.X, p.Y }))
                    .OrderBy(p => System.Math.Abs(p.X - l.StartPointX) + System.Math.Abs(p.Y - l.StartPointY))
                    .Select(p => new Vertices(p.ID, p.X, p.Y, p.Z, Dwg) { Type = p.Type, W = p.W }).ToList();
                for (int i = 0; i < onLine.Count - 1; i++) connectGh.AddElement(onLine[i].ID, onLine[i + 1]);
                for (int i = onLine.Count - 1; i > 0; i--) connectGh.AddElement(onLine[i].ID, onLine[i - 1]);
            }
            // Mode 6 records the DN and Z of every edge.
            for (int i = 0; i < connectGh.PointList.Count; i++)
            {
                foreach (Vertices e in connectGh.slistEl[i])
                {
                    Vertices s = connectGh.PointList[i];
                    e.DN = lines.First(l => Globals.IntersectWithPoint(new[] { l.StartPointX, l.StartPointY }, new[] { l.EndPointX, l.EndPointY }, new[] { s.X, s.Y })
                        && Globals.IntersectWithPoint(new[] { l.StartPointX, l.StartPointY }, new[] { l.EndPointX, l.EndPointY }, new[] { e.X, e.Y })).DN;
                    connectGh.PipeList.Add(new Line(s.X, s.Y, e.X, e.Y, e.DN, Dwg, 0));
                }
            }

            // From here on the calls are GPDNew's, mode 6, for one floor (ConnectDWG returns connectGh).
            Gh ghNoDuplicates = new Gh(connectGh.PointList);
            for (int i = 0; i < connectGh.slistEl.Count; i++)
                ghNoDuplicates.slistEl[i].AddRange(connectGh.slistEl[i]);
            foreach (Vertices sv in Globals.SprinklersToCalculate)
            {
                sv.ID = points.First(p => p.Compare(sv)).ID;
                foreach (List<Vertices> list in connectGh.slistEl)
                    foreach (Vertices e in list)
                        if (e.ID == sv.ID)
                            e.W = 2;
            }
            foreach (Vertices sv in Globals.SprinklersToCalculate)
                connectGh.SPPointToPoint(Globals.SourceID, sv.ID, false, true);
            connectGh.BforDiameter(Globals.SourceID);
            connectGh.DiGhConvert();
            connectGh.pointListToCheck.Reverse();
            Gh directedGh = new Gh(connectGh.dG.PointList);
            directedGh.slistEl = connectGh.dG.slistEl;
            directedGh.LineList = connectGh.LineList;
            directedGh.PipeList = connectGh.PipeList;
            ghNoDuplicates.RemoveDuplicatesFromList();
            ghNoDuplicates.BforDiameter(Globals.SourceID);
            directedGh.RemoveDuplicatesFromList();
            directedGh.BforDiameter(Globals.SourceID, true, ghNoDuplicates, pd);
            int maxDN = 0;
            int.TryParse(pd.SectionItems.SectionList[Globals.CurrentSectionID].MaxDN.Replace("DN", ""), out maxDN);
            foreach (Vertices p in directedGh.PointList)
                if (p.sSprinkler != null && Globals.SprinklersToCalculate.Any(sv => Globals.ComparePoints(p.X, p.Y, sv.X, sv.Y)))
                    p.sSprinkler.SetDefaultQtAndPressure();
            foreach (CalcData cd in Globals.CalculationData)
            {
                cd.StartNumber = directedGh.PointList[cd.StartID].Number;
                PipeType pipeType = connectGh.GetPipeType(directedGh.PointList[cd.EndID].X, directedGh.PointList[cd.EndID].Y,
                    directedGh.PointList[cd.StartID].X, directedGh.PointList[cd.StartID].Y, cd.DWG);
                cd.BlockName += cd.GetBlockShortName(directedGh.PointList[cd.StartID].BlockName);
                if (cd.BlockName == "")
                    cd.EL = 0.0;
                Floor floor = pd.FloorItems.FloorList[pd.GetFloorIDByDwg(cd.DWG)];
                cd.H += floor.OrdinateFloor;
                cd.EndH += floor.OrdinateFloor;
                Bridge("SetPipeMaterial", pd, maxDN, cd, pipeType);
                cd.CFactor = Globals.GetCFactor(pd, cd.PType, cd.DN);
                if (cd.DN > 0.0)
                    cd.DNin = (double)Bridge("GetInsidePipeDiameter", "DN " + cd.DN, cd.PMaterial, cd.PConnType);
                cd.PMaterial = cd.GetPipeMaterialShortName(cd.PMaterial);
                if (cd.Sprinkler != null)
                    cd.Sprinkler.SetDefaultQtAndPressure();
            }
            int[,] paths = directedGh.BforPath(Globals.SourceID);
            directedGh.RemoveDuplicatesFromList();
            Globals.BalanceNode(directedGh, paths, true);
            foreach (CalcData cd in Globals.CalculationData)
            {
                if (cd.Sprinkler != null)
                {
                    cd.PpEnd = cd.Sprinkler.CalculatedPressureAtSprinkler;
                    cd.Ps = 0.098 * cd.Sprinkler.Elevation;
                    cd.PpStart = cd.PpEnd + cd.PpLost + cd.Ps;
                    cd.TotalQ = cd.Sprinkler.Qt;
                }
                cd.CalculateV();
            }
            return directedGh;
        }

        static Vertices AddPoint(List<Vertices> points, double x, double y)
        {
            Vertices v = points.FirstOrDefault(p => Globals.ComparePoints(p.X, p.Y, x, y));
            if (v == null)
            {
                v = new Vertices(points.Count, x, y, 0, Dwg);
                points.Add(v);
            }
            return v;
        }

        // The AutoCAD bridge's own catalogue lookups, which it keeps private; they need no drawing.
        static readonly TallaRio.commCAD bridge = new TallaRio.commCAD();

        static object Bridge(string method, params object[] args)
        {
            return typeof(TallaRio.commCAD).GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(bridge, args);
        }
    }
}
