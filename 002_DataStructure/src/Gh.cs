/*
 * Holds a pipe network as neighbour lists over a list of vertices and turns it into data for
 * sprinkler hydraulic calculation. Breadth-first walks (B, BforDiameter, BforFlow) orient links
 * away from a start point by deleting back-links. Several Dijkstra variants find the farthest
 * sprinkler, test reachability or measure a path; some of them move the found route into the
 * directed graph dG and record the vertices they touch. BforDiameter appends numbered rows to
 * Globals.CalculationData. It takes DN, elevation and pipe type from PipeList and LineList, and
 * fitting lengths from SPLengthPointToPoint. The Visited and SpVisited flags on vertices are
 * shared state, and vertex IDs double as list indexes throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NLog;

namespace DataStructure
{
    /// <summary>
    /// Every method indexes PointList and slistEl by vertex ID, so PointList[i].ID must equal i,
    /// and slistEl must hold exactly one list per point, as the constructor creates. Several
    /// methods also read and write Globals (FactorC, DivH, TotalP, TotalQ, MaxSprinklerID,
    /// CalculationData), so calls share state beyond this object.
    /// </summary>
    public class Gh
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        #region PoleKlasy

        /// <summary>
        /// Neighbour lists: slistEl[i] holds the entries linked to PointList[i], and each entry's
        /// ID is the neighbour's index. The walks read Visited from PointList[entry.ID], while
        /// BforDiameter and GetDN read DN from the entry itself. Links start in both directions,
        /// and the walks and routing delete reverse entries so that links point away from a start.
        /// </summary>
        public List<List<Vertices>> slistEl;

        /// <summary>
        /// Vertices indexed by ID. The constructor keeps the caller's list object itself, so flag
        /// and number changes made here are visible through that list.
        /// </summary>
        public List<Vertices> PointList;
        /// <summary>
        /// IDs of vertices that received an outgoing edge in dG while SP, SP_old or SPPointToPoint
        /// routed a path. SP and SP_old may add the same ID more than once, while SPPointToPoint
        /// checks Contains first.
        /// </summary>
        public List<int> pointListToCheck;
        #endregion PoleKlasy
        #region WlasciwosciKlasy

        /// <summary>
        /// Directed graph over the same points. B, SP, SP_old and SPPointToPoint add
        /// parent-to-child links to it. RemoveItemOutsideOfInstallation treats a vertex as part of
        /// the installation only if it appears as an entry in one of dG's lists.
        /// </summary>
        public DiGh dG
        {
            get;
        }

        /// <summary>
        /// Drawn lines queried by GetPipeType and GetPipeLayer. A segment matches a line when both
        /// of the segment's points lie on it according to Globals.IntersectWithPoint.
        /// </summary>
        public List<Line> LineList
        {
            get;
            set;
        }

        /// <summary>
        /// Pipe lines queried by GetDNfromLineList and GetZfromLineList. A query matches a pipe
        /// only by end-point equality within 0.001 on X and Y, in either orientation, within the
        /// same drawing.
        /// </summary>
        public List<Line> PipeList
        {
            get;
            set;
        }

        /// <summary>
        /// Set to the start ID by SP, SP_old and FindSprinklerToChangeValue, then moved to the
        /// farthest qualifying sprinkler their search finds.
        /// </summary>
        public int maxID
        {
            get;
            set;
        }
        #endregion WlasciwosciKlasy

        #region KonstruktorKlasy

        /// <summary>
        /// Creates one empty neighbour list per point, so slistEl.Count equals pointlist.Count from
        /// the start. Links are added later through AddElement. The DiGh is built from the same
        /// list instance.
        /// </summary>
        public Gh(List<Vertices> pointlist)
        {
            maxID = 0;
            slistEl = new List<List<Vertices>>();
            pointListToCheck = new List<int>();
            dG = new DiGh(pointlist);
            PointList = pointlist;
            LineList = new List<Line>();
            PipeList = new List<Line>();
            // Each list must exist before any AddElement call, because AddElement indexes slistEl
            // directly by parent ID.
            for (int i = 0; i < pointlist.Count; i++)
            {
                slistEl.Add(new List<Vertices>());
            }
        }

        #endregion KonstruktorKlasy

        #region Funkcje

        /// <summary>
        /// Keeps the first occurrence of each entry per list. Distinct uses the default equality
        /// comparer of Vertices, so whether two entries with the same ID count as duplicates
        /// depends on how Vertices defines equality.
        /// </summary>
        public void RemoveDuplicatesFromList()
        {
            for (int i = 0; i < slistEl.Count; i++)
            {
                slistEl[i] = slistEl[i].Distinct().ToList();
            }
        }

        /// <summary>
        /// Returns the DN of the first pipe in PipeList from the same drawing whose end points
        /// equal the given segment within 0.001 on X and Y, forward or reversed. Z is not compared.
        /// It returns 0 when no pipe matches, and callers treat that 0 as unknown. Example: a pipe
        /// from (0,0) to (5,0) matches the query (5.0004,0)–(0,0) through the reversed test.
        /// </summary>
        private double GetDNfromLineList(double startPointX, double startPointY,
            double endPointX, double endPointY, string dwg)
        {
            foreach (Line line in PipeList)
            {
                if (line.DWG != dwg)
                {
                    continue;
                }
                if (Math.Abs(line.StartPointX - startPointX) < 0.001 &&
                    Math.Abs(line.StartPointY - startPointY) < 0.001 &&
                    Math.Abs(line.EndPointX - endPointX) < 0.001 &&
                    Math.Abs(line.EndPointY - endPointY) < 0.001)
                {
                    return line.DN;
                }
                // Reversed orientation: the query's start matches the pipe's end, and the query's
                // end matches the pipe's start.
                if (Math.Abs(line.EndPointX - startPointX) < 0.001 &&
                    Math.Abs(line.EndPointY - startPointY) < 0.001 &&
                    Math.Abs(line.StartPointX - endPointX) < 0.001 &&
                    Math.Abs(line.StartPointY - endPointY) < 0.001)
                {
                    return line.DN;
                }
            }

            return 0;
        }

        /// <summary>
        /// Matches pipes exactly as GetDNfromLineList does but returns the pipe's Z. On no match it
        /// logs the drawing and both points and returns 0. The commas in the number text are
        /// replaced with dots, so coordinates print with a dot even under a culture that writes a
        /// comma.
        /// </summary>
        private double GetZfromLineList(double startPointX, double startPointY,
            double endPointX, double endPointY, string dwg)
        {
            foreach (Line line in PipeList)
            {
                if (line.DWG != dwg)
                {
                    continue;
                }
                if (Math.Abs(line.StartPointX - startPointX) < 0.001 &&
                    Math.Abs(line.StartPointY - startPointY) < 0.001 &&
                    Math.Abs(line.EndPointX - endPointX) < 0.001 &&
                    Math.Abs(line.EndPointY - endPointY) < 0.001)
                {
                    return line.Z;
                }
                if (Math.Abs(line.EndPointX - startPointX) < 0.001 &&
                    Math.Abs(line.EndPointY - startPointY) < 0.001 &&
                    Math.Abs(line.StartPointX - endPointX) < 0.001 &&
                    Math.Abs(line.StartPointY - endPointY) < 0.001)
                {
                    return line.Z;
                }
            }
            logger.Info("Line DN0 " + dwg);
            logger.Info(startPointX.ToString().Replace(",", ".") + "," + startPointY.ToString().Replace(",", "."));
            logger.Info(endPointX.ToString().Replace(",", ".") + "," + endPointY.ToString().Replace(",", "."));
            return 0;
        }

        /// <summary>
        /// Funkcja zwracająca średnicę punktu
        /// </summary>
        /// <param name="pointX">Współrzędna punktu X</param>
        /// <param name="pointY">Współrzędna punktu Y</param>
        /// <param name="dwg">Handle pliku</param>
        /// <returns>Zwraca DN punktu</returns>
        public double GetDN(double pointX, double pointY, string dwg = "")
        {
            // Scans every stored link for a segment that contains the point according to
            // Globals.IntersectWithPoint, and returns the DN held on that link's neighbour entry.
            // The first hit in point order wins, and 0 means no segment contains the point. When
            // dwg is non-empty, only links in that drawing count. Any exception is shown in a
            // message box and also yields 0.
            try
            {
                double[] point = { pointX, pointY };
                for (int i = 0; i < PointList.Count; i++)
                {
                    Vertices v1 = PointList[i];
                    double[] point1 = { v1.X, v1.Y };
                    for (int j = 0; j < slistEl[i].Count; j++)
                    {
                        Vertices v2 = slistEl[i][j];
                        // A link whose ends lie in different drawings is not tested. GetDistance3D
                        // likewise treats such a link as height rather than as planar distance.
                        if (v2.DWG != v1.DWG)
                        {
                            continue;
                        }
                        if (v2.DWG != dwg && dwg != "")
                        {
                            continue;
                        }

                        double[] point2 = { v2.X, v2.Y };
                        if (Globals.IntersectWithPoint(point1, point2, point))
                        {
                            return v2.DN;
                        }
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return 0;
        }


        /// <summary>
        /// Returns the type of the first line in LineList that contains both points and, when dwg
        /// is given, lies in that drawing. It returns PipeType.Other when no line qualifies. A
        /// containing line from another drawing is skipped and the search goes on, so a later line
        /// in the right drawing can still win.
        /// </summary>
        public PipeType GetPipeType(double firstPointX, double firstPointY, double secondPointX, double secondPointY,
            string dwg = null)
        {
            double[] firstPoint = { firstPointX, firstPointY };
            double[] secondPoint = { secondPointX, secondPointY };
            PipeType PType = PipeType.Other;
            foreach (Line line in LineList)
            {
                double[] p1 = { line.StartPointX, line.StartPointY };
                double[] p2 = { line.EndPointX, line.EndPointY };
                if (!(Globals.IntersectWithPoint(p1, p2, firstPoint) && Globals.IntersectWithPoint(p1, p2, secondPoint)))
                {
                    continue;
                }

                if (dwg != null && (dwg != line.DWG))
                {
                    continue;
                }
                else
                {
                    return line.PType;
                }
            }

            return PType;
        }

        /// <summary>
        /// Works like GetPipeType without the drawing filter. It returns the layer of the first
        /// line containing both points, or an empty string when none does.
        /// </summary>
        public string GetPipeLayer(double firstPointX, double firstPointY, double secondPointX, double secondPointY)
        {
            double[] firstPoint = { firstPointX, firstPointY };
            double[] secondPoint = { secondPointX, secondPointY };
            foreach (Line line in LineList)
            {
                double[] p1 = { line.StartPointX, line.StartPointY };
                double[] p2 = { line.EndPointX, line.EndPointY };
                if (Globals.IntersectWithPoint(p1, p2, firstPoint) && Globals.IntersectWithPoint(p1, p2, secondPoint))
                {
                    return line.LayerName;
                }
            }
            return "";
        }

        /// <summary>
        /// Resets Visited on every neighbour entry and every point. BforDiameter, BforFlow,
        /// BforPath and BforUnSetIsCalculated call this before walking. B, SP and the other
        /// Dijkstra methods do not, so flags left by an earlier call affect them.
        /// </summary>
        public void ClearVisited()
        {
            foreach (List<Vertices> list in slistEl)
            {
                foreach (Vertices v in list)
                {
                    v.Visited = false;
                }
            }

            foreach (Vertices v in PointList)
            {
                v.Visited = false;
            }
        }

        /// <summary>
        /// Resets SpVisited, the flag SPLengthPointToPoint uses to lower Globals.DivH only once per
        /// bend. It is separate from Visited because SP calls SPLengthPointToPoint inside its own
        /// loop, and SP relies on Visited to count each bend's height once.
        /// </summary>
        private void ClearSpVisited()
        {
            foreach (List<Vertices> list in slistEl)
            {
                foreach (Vertices v in list)
                {
                    v.SpVisited = false;
                }
            }

            foreach (Vertices v in PointList)
            {
                v.SpVisited = false;
            }
        }

        /// <summary>
        /// Removes, from each neighbour list, the first entry whose ID appears in no dG list, and
        /// reports whether anything was removed. The break after Remove is required because the
        /// list is being enumerated. As a result at most one entry per list goes in each pass, so B
        /// calls this until it returns false. Example: a list holding IDs 4 and 9, neither of them
        /// in dG, needs two passes.
        /// </summary>
        private bool RemoveItemOutsideOfInstallation()
        {
            bool status = false;
            foreach (List<Vertices> list in slistEl)
            {
                foreach (Vertices v in list)
                {
                    if (!CheckElementsExistenceInDiGh(v.ID))
                    {
                        list.Remove(v);
                        status = true;
                        break;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Linear search over all of dG's lists for an entry with this ID. A vertex that appears in
        /// no dG list as an entry counts as absent, even if its own dG list has outgoing links.
        /// </summary>
        private bool CheckElementsExistenceInDiGh(int verticesID)
        {
            foreach (List<Vertices> list in dG.slistEl)
            {
                foreach (Vertices v in list)
                {
                    if (v.ID == verticesID)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when dG already has a link from verticesID to endID. verticesID must be a valid
        /// index into dG.slistEl.
        /// </summary>
        private bool CheckLineExistenceInDiGh(int verticesID, int endID)
        {
            foreach (Vertices v in dG.slistEl[verticesID])
            {
                if (v.ID == endID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Appends without any duplicate check. RemoveDuplicatesFromList can remove repeated
        /// entries afterwards.
        /// </summary>
        public void AddElement(int parentID, Vertices v)
        {
            slistEl[parentID].Add(v);
        }

        /// <summary>
        /// Puts an entry back at a chosen index. DetectLoops uses this to restore a link at the
        /// position it was taken from, so its index-based loop stays aligned.
        /// </summary>
        private void InsertElement(int parentID, Vertices v, int index)
        {
            slistEl[parentID].Insert(index, v);
        }

        /// <summary>
        /// Removes the first entry with verticesID from parentID's list and returns true, or
        /// returns false when there is none. It enumerates a copy so the removal does not disturb
        /// the loop. One call removes one entry, so callers that must clear every copy repeat the
        /// call in a while loop.
        /// </summary>
        public bool RemoveElementFromList(int parentID, int verticesID)
        {
            foreach (Vertices v in slistEl[parentID].ToList())
            {
                if (v.ID == verticesID)
                {
                    try
                    {
                        slistEl[parentID].Remove(v);
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the ID of the first point, in list order, whose neighbour list contains ID. It
        /// returns -1 when no list contains it.
        /// </summary>
        public int FindPrevVertices(int ID)
        {
            for (int i = 0; i < slistEl.Count; i++)
            {
                foreach (Vertices v in slistEl[i])
                {
                    if (v.ID == ID)
                    {
                        return PointList[i].ID;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Breadth-first walk from startID that orients links into a tree. Each newly reached
        /// neighbour is added to dG under the vertex that reached it, and the neighbour's link back
        /// to that vertex is deleted. Visited is not cleared first, so a vertex still flagged by an
        /// earlier walk is treated as already reached and gets no dG link.
        /// </summary>
        public void B(int startID)
        {
            string s = "";
            Queue<int> queue = new Queue<int>();
            Vertices v = PointList[startID];
            v.Visited = true;
            queue.Enqueue(v.ID);
            int parentID;
            while (queue.Count > 0)
            {
                parentID = queue.Dequeue();
                s = s + "->" + parentID;
                // Only the child's list is shortened inside this loop, never slistEl[parentID], so
                // the index i stays valid while the loop runs.
                for (int i = 0; i < slistEl[parentID].Count; i++)
                {
                    if (!PointList[slistEl[parentID][i].ID].Visited)
                    {
                        PointList[slistEl[parentID][i].ID].Visited = true;

                        dG.AddElement(parentID, PointList[slistEl[parentID][i].ID]);
                        // Deleting the child's link back to its parent stops later walks over
                        // slistEl from travelling upstream.
                        RemoveElementFromList(PointList[slistEl[parentID][i].ID].ID, parentID);
                        queue.Enqueue(slistEl[parentID][i].ID);
                    }
                }
            }

            // Order matters here: the pruning below compares slistEl against dG, so dG must
            // already hold every edge the walk added.
            DiGhConvert();

            // Empty body: the call does the work, and the loop repeats because each pass removes
            // at most one entry per list.
            while (RemoveItemOutsideOfInstallation())
            {
            }
        }

        /// <summary>
        /// Funkcja obliczająca DN
        /// </summary>
        /// <param name="startID">Punkt zaczepienia</param>
        /// <param name="withNumbering">Numerowanie list kalkulacji</param>
        public void BforDiameter(int startID, bool withNumbering = false, Gh g = null, ProjectData pData = null)
        {

            // Breadth-first walk from startID. With withNumbering, it numbers vertices in visiting
            // order and appends one CalcData row per reached vertex, plus one per matching
            // sprinkler drop. g is a second graph over the same IDs that is used for path-length
            // searches; the numbering branch dereferences it, so it must be given when numbering.
            // With or without numbering, entries with DN 0 inherit a DN and back-links are deleted
            // as in B.
            ClearVisited();
            string s = "";
            int n = 0;
            Queue<int> queue = new Queue<int>();
            Vertices v = PointList[startID];
            v.Visited = true;
            queue.Enqueue(v.ID);
            int parentID = v.ID;
            // The start row has no incoming pipe, so its length is 0 and its height is the start's
            // default pipeline ordinate.
            if (withNumbering)
            {
                n++;
                PointList[startID].Number = n;
                CalcData cData = new CalcData(n, startID, startID);
                cData.H = PointList[startID].DefaultPipelineOrdinate;
                cData.L = 0;
                cData.ElemetType = PointList[startID].EType;
                Globals.CalculationData.Add(cData);
            }

            // DN of the neighbour entry handled just before, in BFS order across all branches. It
            // is used to fill entries whose DN is 0.
            double prevDN = 0;
            PipeType prevType = PipeType.Collectors;
            while (queue.Count > 0)
            {
                parentID = queue.Dequeue();
                s = s + "->" + parentID;
                for (int i = 0; i < slistEl[parentID].Count; i++)
                {
                    if (!PointList[slistEl[parentID][i].ID].Visited)
                    {
                        PointList[slistEl[parentID][i].ID].Visited = true;

                        #region Numbering

                        if (withNumbering)
                        {
                            n++;
                            PointList[slistEl[parentID][i].ID].Number = n;

                            // Row for the link from parentID to this child, holding number n, the
                            // child ID and the parent ID.
                            CalcData cData = new CalcData(n, slistEl[parentID][i].ID, PointList[parentID].ID);
                            cData.H = PointList[slistEl[parentID][i].ID].DefaultPipelineOrdinate;
                            cData.EndH = PointList[slistEl[parentID][i].ID].DefaultPipelineOrdinate;
                            // The height comes from the matching pipe's Z. A result of 0 means no
                            // pipe matched, so the default ordinate is kept; a pipe actually drawn
                            // at Z 0 also keeps the default.
                            double test = GetZfromLineList(slistEl[parentID][i].X, slistEl[parentID][i].Y,
                                PointList[parentID].X, PointList[parentID].Y, PointList[parentID].DWG);
                            if (test != 0)
                            {
                                cData.H = test;
                                cData.EndH = test;
                            }

                            // Length in thousandths of the converted distance. For example, if
                            // ConvertLengthByUnit returns 2400, L is 2.4.
                            cData.L = Globals.ConvertLengthByUnit(GetDistance3D(PointList[parentID],
                                slistEl[parentID][i])) / 1000;
                            cData.DN = GetDNfromLineList(slistEl[parentID][i].X, slistEl[parentID][i].Y,
                                PointList[parentID].X, PointList[parentID].Y, PointList[parentID].DWG);
                            // A link leaving a riser takes the riser's own DN and ends at the
                            // child's default ordinate, replacing the pipe lookup and the Z-based
                            // end height.
                            if (PointList[parentID].EType == ElemetType.Riser_UP ||
                                PointList[parentID].EType == ElemetType.Riser_UP_DOWN)
                            {
                                cData.DN = PointList[parentID].DN;
                                cData.EndH = PointList[slistEl[parentID][i].ID].DefaultPipelineOrdinate;
                            }

                            cData.DWG = PointList[parentID].DWG;
                            int vParentID = slistEl[parentID][i].ID;


                            Globals.CalculationData.Add(cData);
                            cData.PType = GetPipeType(PointList[parentID].X, PointList[parentID].Y,
                                PointList[vParentID].X, PointList[vParentID].Y, PointList[parentID].DWG);
                            // Globals.FactorC is global and is read by every equivalent-length
                            // lookup below. It must therefore be refreshed from this row's pipe
                            // type and DN before any SPLengthPointToPoint call.
                            if (pData != null)
                            {
                                Globals.FactorC = Globals.GetCFactor(pData, cData.PType, cData.DN);
                            }

                            // Only a child that has onward links gets a fitting-inclusive total. A
                            // child with no outgoing links gets TotalL equal to L, and its EL is
                            // not set.
                            if (slistEl[vParentID].Count > 0)
                            {
                                string items = "";
                                // Neither end is a riser. The total comes from a length search
                                // from the parent through the child to the child's next vertex,
                                // minus that onward segment.
                                if (PointList[vParentID].EType != ElemetType.Riser_UP &&
                                    PointList[vParentID].EType != ElemetType.Riser_UP_DOWN &&
                                    PointList[parentID].EType != ElemetType.Riser_UP &&
                                    PointList[parentID].EType != ElemetType.Riser_UP_DOWN)
                                {
                                    double val = 0;

                                    int pathCount = 0;


                                    //if poprzedni punkt jest kolanem
                                    //i poprzedni punkt ma jedną ścieżkę
                                    //i obecny punkt ma dwie lub więcej ścieżek
                                    if (PointList[vParentID].EType == ElemetType.Bend &&
                                        slistEl[PointList[vParentID].ID].Count == 1
                                        && g.slistEl[PointList[vParentID].ID].Count >= 2)
                                    {
                                        // A bend that continues along one link here but has two or
                                        // more links in g is handled as a junction. The parent's
                                        // first neighbour entry, which is not necessarily this
                                        // child, is retyped Other and loses IsBend.
                                        slistEl[parentID][0].EType = ElemetType.Other;
                                        slistEl[parentID][0].IsBend = false;
                                    }

                                    // Length of the onward segment from the child to the neighbour
                                    // used in the search. Subtracting it leaves the
                                    // parent-to-child part plus its fittings.
                                    double brWorkLength = 0;
                                    //jeśli nie jest kolanem to dojdź do tego punktu i pomniejsz długość o odległość do tego punktu
                                    if (PointList[vParentID].EType != ElemetType.Bend)
                                    {
                                        // g is searched first. A result of 0, meaning unreachable
                                        // or the same vertex, falls back to the same search on
                                        // this graph.
                                        val = g.SPLengthPointToPoint(PointList[parentID].ID,
                                            slistEl[vParentID][pathCount].ID, ref items, true, cData.DN);
                                        if (val == 0)
                                        {
                                            val = SPLengthPointToPoint(PointList[parentID].ID,
                                            slistEl[vParentID][pathCount].ID, ref items, true, cData.DN);
                                        }
                                        brWorkLength = Globals.ConvertLengthByUnit(GetDistance3D(
                                                        PointList[slistEl[parentID][i].ID], slistEl[vParentID][pathCount]));
                                        // When the child has a second onward link, the longer of
                                        // the two searches in g is kept, and that path's own
                                        // onward segment is the one subtracted.
                                        if (slistEl[vParentID].Count > 1)
                                        {
                                            string items2 = "";
                                            double val2 = g.SPLengthPointToPoint(PointList[parentID].ID,
                                                slistEl[vParentID][1].ID, ref items2, true, cData.DN);
                                            if (val2 > val)
                                            {
                                                val = val2;
                                                items = items2;
                                                brWorkLength = Globals.ConvertLengthByUnit(GetDistance3D(
                                                    PointList[slistEl[parentID][i].ID], slistEl[vParentID][1]));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        val = g.SPLengthPointToPoint(PointList[parentID].ID,
                                            slistEl[vParentID][pathCount].ID, ref items, true, cData.DN);
                                        brWorkLength = Globals.ConvertLengthByUnit(GetDistance3D(
                                                        PointList[slistEl[parentID][i].ID], slistEl[vParentID][pathCount]));
                                    }



                                    // Example: val 5400 and brWorkLength 3000 give TotalL 2.4.
                                    cData.TotalL = (val - brWorkLength) / 1000;
                                    // For a bend child, the bend height H/1000 is added to L as
                                    // vertical pipe and added to the end height. For example, H of
                                    // -1500 gives collH of -1.5, so L grows by 1.5 and EndH
                                    // becomes H - 1.5. The first BendOrRiserH assignment is
                                    // replaced by collH.
                                    if (PointList[vParentID].EType == ElemetType.Bend)
                                    {
                                        cData.BendOrRiserH = slistEl[parentID][pathCount].H / 1000;
                                        cData.ElemetType = ElemetType.Bend;
                                        double collH = PointList[vParentID].H / 1000;
                                        cData.L = cData.L + Math.Abs(collH);
                                        cData.BendOrRiserH = collH;
                                        cData.EndH = cData.H + collH;

                                    }

                                }
                                else
                                {
                                    // At least one end is a riser. The row is treated as a
                                    // collector, and FactorC is recomputed for that type before
                                    // searching.
                                    cData.PType = PipeType.Collectors;
                                    if (pData != null)
                                    {
                                        Globals.FactorC = Globals.GetCFactor(pData, cData.PType, cData.DN);
                                    }
                                    if (PointList[vParentID].EType == ElemetType.Riser_UP ||
                                        PointList[vParentID].EType == ElemetType.Riser_UP_DOWN)
                                    {
                                        // The child is the riser. The search runs from the parent
                                        // to the child itself with DN taken per fitting
                                        // (calculateDN). No onward segment needs removing, so
                                        // TotalL is the whole path.
                                        double val = g.SPLengthPointToPoint(PointList[parentID].ID,
                                            PointList[slistEl[parentID][i].ID].ID, ref items, true, 0, true);
                                        double removeLengthByRiser = 0;
                                        cData.TotalL = (val - removeLengthByRiser) / 1000;
                                    }
                                    else
                                    {
                                        // The parent is the riser. The search runs from the child
                                        // onward with toCalculate set, so an elbow at its first
                                        // vertex is counted. The child's own L is added because
                                        // the search starts at the child.
                                        double val = g.SPLengthPointToPoint(PointList[slistEl[parentID][i].ID].ID,
                                            slistEl[vParentID][0].ID, ref items, true, 0, true, true);

                                        double brWorkLength = Globals.ConvertLengthByUnit(GetDistance3D(
                                        PointList[slistEl[parentID][i].ID], slistEl[vParentID][0]));
                                        cData.TotalL = cData.L + (val - brWorkLength) / 1000;
                                    }
                                }

                                // items collects the fitting tags (T, K, KK, KL) met on the path.
                                // EL is the part of TotalL beyond the bare pipe length.
                                cData.BlockName += items;
                                cData.EL = cData.TotalL - cData.L;
                            }
                            else
                            {
                                cData.TotalL = cData.L;
                            }

                            cData.ElemetType = PointList[slistEl[parentID][i].ID].EType;
                            // Only a sprinkler listed in Globals.SprinklersToCalculate, matched
                            // within 0.01 on X and Y, gets an extra row for the drop from pipe to
                            // head. The first match ends the search.
                            if (PointList[slistEl[parentID][i].ID].EType == ElemetType.Sprinkler)
                            {
                                foreach (Vertices sv in Globals.SprinklersToCalculate)
                                {
                                    if (Math.Abs(sv.X - PointList[slistEl[parentID][i].ID].X) >= 0.01 ||
                                        Math.Abs(sv.Y - PointList[slistEl[parentID][i].ID].Y) >= 0.01)
                                    {
                                        continue;
                                    }

                                    // The drop row takes the next number, so drop rows interleave
                                    // with pipe rows in numbering. The vertex records that number
                                    // as SubNumber.
                                    n++;
                                    PointList[slistEl[parentID][i].ID].SubNumber = n;

                                    CalcData cDataSp = new CalcData(n, PointList[slistEl[parentID][i].ID].ID,
                                        PointList[slistEl[parentID][i].ID].ID);
                                    cDataSp.PType = PipeType.Distribution;
                                    cDataSp.H = PointList[slistEl[parentID][i].ID].DefaultPipelineOrdinate;
                                    // The drop runs from the pipe height to that height plus the
                                    // sprinkler's Elevation. The pipe Z held in test replaces the
                                    // default only when it is positive.
                                    cDataSp.EndH = PointList[slistEl[parentID][i].ID].DefaultPipelineOrdinate +
                                                   PointList[slistEl[parentID][i].ID].sSprinkler.Elevation;
                                    if (test > 0)
                                    {
                                        cDataSp.H = test;
                                        cDataSp.EndH = test + PointList[slistEl[parentID][i].ID].sSprinkler.Elevation;
                                    }

                                    cDataSp.DN = Globals.GetSprinklerDN(sv.sSprinkler.DNMm);

                                    double val = 0;
                                    string DN = cDataSp.DN.ToString();


                                    // A tee is charged when the sprinkler vertex still has links
                                    // in either graph; otherwise a 90° elbow is charged. Example:
                                    // Elevation -0.3 with a fitting length of 0.6 gives L 0.3, EL
                                    // 0.6 and TotalL 0.9.
                                    if (slistEl[PointList[slistEl[parentID][i].ID].ID].Count > 0 ||
                                        g.slistEl[PointList[slistEl[parentID][i].ID].ID].Count > 0)
                                    {
                                        val = Globals.GetEquivalentPipeLength(0, Globals.FactorC,
                                            "trójnik lub czwórnik", DN);
                                        cDataSp.BlockName += "T;";
                                    }
                                    else
                                    {
                                        val = Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", DN);
                                        cDataSp.BlockName += "K;";
                                    }

                                    cDataSp.TotalL = Math.Abs(PointList[slistEl[parentID][i].ID].sSprinkler.Elevation) + val;
                                    cDataSp.L = Math.Abs(PointList[slistEl[parentID][i].ID].sSprinkler.Elevation);
                                    cDataSp.EL = val;
                                    cDataSp.ElemetType = ElemetType.Sprinkler;
                                    cDataSp.DWG = PointList[parentID].DWG;
                                    cDataSp.Sprinkler = PointList[slistEl[parentID][i].ID].sSprinkler;
                                    Globals.CalculationData.Add(cDataSp);
                                    break;
                                }
                            }
                        }

                        #endregion Numbering

                        // Runs whether or not numbering is on. An entry without DN takes the DN of
                        // the entry handled just before it. The child's link back to its parent is
                        // then deleted so that later walks only go downstream.
                        if (slistEl[parentID][i].DN == 0 && prevDN != 0)
                        {
                            prevType = GetPipeType(slistEl[parentID][i].X, slistEl[parentID][i].Y,
                                PointList[slistEl[parentID][i].ID].X, PointList[slistEl[parentID][i].ID].Y);
                            slistEl[parentID][i].DN = prevDN;
                        }
                        prevDN = slistEl[parentID][i].DN;
                        RemoveElementFromList(PointList[slistEl[parentID][i].ID].ID, parentID);
                        queue.Enqueue(slistEl[parentID][i].ID);
                    }
                }
            }
        }

        /// <summary>
        /// Funkcja obliczająca ilość wody
        /// </summary>
        /// <param name="startID">Pkt zaczepienia</param>
        public double BforFlow(int startID)
        {
            // Sums Qt over every sprinkler reachable from startID. The walk also deletes each
            // reached vertex's link back to its parent, changing slistEl as B does but leaving dG
            // alone. Example: reaching two sprinklers with Qt 80 and 95 returns 175.
            ClearVisited();
            List<int> nodes = new List<int>();
            string s = "";
            Queue<int> queue = new Queue<int>();
            Vertices v = PointList[startID];
            v.Visited = true;
            queue.Enqueue(v.ID);
            int parentID = v.ID;
            double Q = 0;
            while (queue.Count > 0)
            {
                parentID = queue.Dequeue();
                nodes.Add(parentID);
                s = s + "->" + parentID;
                for (int i = 0; i < slistEl[parentID].Count; i++)
                {
                    if (!PointList[slistEl[parentID][i].ID].Visited)
                    {
                        PointList[slistEl[parentID][i].ID].Visited = true;
                        RemoveElementFromList(PointList[slistEl[parentID][i].ID].ID, parentID);
                        queue.Enqueue(slistEl[parentID][i].ID);
                    }
                }
            }

            // Flow counts only for vertices the walk reached; nodes holds their IDs in visiting
            // order.
            for (int i = 0; i < PointList.Count; i++)
            {
                if (nodes.Contains(i) && PointList[i].EType == ElemetType.Sprinkler)
                {
                    Q += PointList[i].sSprinkler.Qt;
                }
            }

            return Q;
        }

        /// <summary>
        /// Funkcja ustalająca po kolei nodes od punktu startID do każdego punktu end
        /// </summary>
        /// <param name="startID">Pkt startowy</param>
        /// <returns>Zwarca nodes od punktu startID do każdego punktu end</returns>
        public int[,] BforPath(int startID)
        {
            // Returns the BFS tree from startID as (parent, child) pairs in discovery order,
            // without changing slistEl. Example: the chain 0–1–2 walked from 0 gives rows (0,1)
            // and (1,2), and every later row is (-1,-1).
            ClearVisited();
            List<int> nodes = new List<int>();
            // A walk discovers at most PointList.Count - 1 vertices. At least one row per point,
            // and never fewer than 500, is therefore always enough.
            int rows = Math.Max(500, PointList.Count);
            int[,] countPath = new int[rows, 2];
            for (int i = 0; i < rows; i++)
            {
                countPath[i, 0] = -1;
                countPath[i, 1] = -1;
            }
            string s = "";
            Queue<int> queue = new Queue<int>();
            Vertices v = PointList[startID];
            int countTxt = 0;
            v.Visited = true;
            queue.Enqueue(v.ID);
            int parentID = v.ID;
            while (queue.Count > 0)
            {
                parentID = queue.Dequeue();
                nodes.Add(parentID);
                s = s + "->" + parentID;
                for (int i = 0; i < slistEl[parentID].Count; i++)
                {
                    if (!PointList[slistEl[parentID][i].ID].Visited)
                    {
                        PointList[slistEl[parentID][i].ID].Visited = true;
                        queue.Enqueue(slistEl[parentID][i].ID);
                        countPath[countTxt, 0] = parentID;
                        countPath[countTxt, 1] = slistEl[parentID][i].ID;
                        countTxt++;
                    }
                }
            }

            return countPath;
        }

        private void BforUnSetIsCalculated(int startID)
        {
            // Walks from startID and leaves Visited set on every reached vertex. Apart from those
            // flags, nothing outside the method changes.
            ClearVisited();
            string s = "";
            Queue<int> queue = new Queue<int>();
            Vertices v = PointList[startID];
            int count = 0;
            v.Visited = true;
            queue.Enqueue(v.ID);
            int parentID = v.ID;
            while (queue.Count > 0)
            {
                parentID = queue.Dequeue();
                s = s + "->" + parentID;
                for (int i = 0; i < slistEl[parentID].Count; i++)
                {
                    if (!PointList[slistEl[parentID][i].ID].Visited)
                    {
                        PointList[slistEl[parentID][i].ID].Visited = true;
                        queue.Enqueue(slistEl[parentID][i].ID);
                        count++;
                    }
                }
            }

        }

        public void DiGhConvert()
        {
            // Makes PointList.Count passes. In each pass, every point deletes itself from the list
            // of its first neighbour, one entry per call. A removal made for one point can change
            // which entry comes first in another point's list, so a later pass can remove links an
            // earlier pass did not reach.
            for (int i = 0; i < PointList.Count; i++)
            {
                foreach (Vertices v in PointList)
                {
                    // The break limits each point to its first neighbour in each pass.
                    foreach (Vertices v2 in slistEl[v.ID])
                    {
                        RemoveElementFromList(v2.ID, v.ID);
                        break;
                    }
                }
            }
        }

        //odległośc pomiędzy elementami w 3D
        private double GetDistance3D(Vertices A, Vertices B)
        {
            // Vertices in different drawings are joined vertically. The distance is A's height H
            // scaled to the drawing unit, so H of 2.5 gives 2500 in mm, and B's height is not
            // used. Any other unit falls through to the straight 3D distance, which for (0,0,0) to
            // (3,4,0) is 5.
            if (A.DWG != B.DWG)
            {
                if (Globals.DwgUnits == Units.cm)
                {
                    return A.H * 100;
                }
                if (Globals.DwgUnits == Units.mm)
                {
                    return A.H * 1000;
                }
                if (Globals.DwgUnits == Units.m)
                {
                    return A.H;
                }
            }

            return Math.Sqrt(Math.Pow(A.X - B.X, 2) + Math.Pow(A.Y - B.Y, 2) + Math.Pow(A.Z - B.Z, 2));
        }


        /// <summary>
        /// Funkcja wyszukująca pętle w grafie; jeżeli jest możliwy dojazd do poprzednika oznacza końcówkę jako pętla
        /// </summary>
        public bool DetectLoops()
        {
            // Each link i→j is taken out, and SPPointToPoint with onlyPipe false, which leaves
            // both graphs unchanged, checks whether j is still reachable from i. The link is then
            // put back at its original index. If j is still reachable, the link lies on a cycle
            // and both ends get IsLoop. Errors go to a message box, and the method returns true
            // either way.
            try
            {

                for (int i = 0; i < PointList.Count; i++)
                {
                    for (int j = 0; j < slistEl[i].Count; j++)
                    {
                        // The entry object is kept so the same object can be reinserted.
                        Vertices tab = slistEl[i][j];
                        //Usuń połączenie u poprzednika i sprawdź czy da się dojść do tego punktu
                        RemoveElementFromList(PointList[i].ID, slistEl[i][j].ID);
                        //Sprawdza czy punkty są połączone
                        bool spToPoint = SPPointToPoint(PointList[i].ID, tab.ID, false);
                        // SPPointToPoint marks the start Visited, so the flag is cleared before
                        // the next check.
                        ClearVisited();
                        if (spToPoint)
                        {
                            tab.IsLoop = true;
                            PointList[i].IsLoop = true;
                        }

                        //Dodajemy spowrotem połączenie
                        InsertElement(PointList[i].ID, tab, j);
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Counts sprinkler points whose Handle equals handle. An exception shows a message box and
        /// returns the count reached so far.
        /// </summary>
        public int CountSpOnLine(string handle)
        {
            int c = 0;
            try
            {
                foreach (var point in PointList)
                {
                    if (point.Handle == handle && point.EType == ElemetType.Sprinkler)
                    {
                        c++;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return c;
        }

        public void SP_old(int startID, string sprinklerType)
        {
            // Dijkstra from startID with integer weights of 7 × truncated GetDistance3D, followed
            // by the choice of the farthest reachable sprinkler of the given type and the routing
            // of its path into dG. An unreachable vertex is never picked as the minimum, because
            // Infinity is not below Infinity. When none is left, min stays on the last settled
            // vertex, and relaxing it again changes nothing.
            maxID = startID;
            Vertices v = PointList[startID];
            v.Visited = true;
            int parentID = v.ID;
            int Infinity = Int32.MaxValue;
            //inicjalizacja
            int countV = PointList.Count;
            int[] p = new int[countV];
            int[] u = new int[countV];
            bool[] S = new bool[countV];
            int[] walkList = new int[countV];

            int cTxt = 0;
            int min = 0;
            int j = 0;
            int k = 0;

            for (k = 0; k < countV; k++)
            {
                p[k] = Infinity;
                u[k] = -1;
                S[k] = false;

            }

            p[parentID] = 0;

            for (k = 0; k < countV; k++)
            {
                int minPath = Infinity;

                for (j = 0; j < S.Length; j++)
                {
                    //Minimum nie odwalone i rozwarzane
                    if (!S[j] && p[j] < minPath)
                    {
                        minPath = p[j];
                        min = j;
                    }
                }

                //Oznaczenie jako rozwarzane
                S[min] = true;
                //Dodawanie wszystkich wierzchołków (L)
                for (int c = 0; c < slistEl[min].Count; c++)
                {
                    // Example: a distance of 12.9 counts as 7 × 12 = 84, because the cast
                    // truncates before multiplying.
                    const int vel = 7;
                    //Obliczamy odległość
                    if (!S[slistEl[min][c].ID] &&
                        p[slistEl[min][c].ID] > p[min] + vel * (int)GetDistance3D(PointList[min], slistEl[min][c]))
                    {
                        //p[v] := p[u] + M[u, v];
                        p[slistEl[min][c].ID] = p[min] + vel * (int)GetDistance3D(PointList[min], slistEl[min][c]);
                        //u[v] := u
                        u[slistEl[min][c].ID] = min;
                    }
                }
            }

            //Drukujmy wyznaczoną trasę:
            string s = "";
            // For each vertex, the predecessor chain is walked into walkList and unwound again,
            // which leaves cTxt at 0, and then maxID is updated.
            for (k = 0; k < countV; k++)
            {
                s = k.ToString() + " : ";
                j = k;
                while (j > -1)
                {
                    walkList[cTxt++] = j;
                    j = u[j];
                }

                while (cTxt != 0)
                {
                    s = s + walkList[--cTxt] + " -> ";
                }

                if (PointList[k].sSprinkler != null)
                {
                    // && binds tighter than ||, so this reads as "farther and Type 1" or "current
                    // maxID has Type 0". While PointList[maxID].Type is 0, any reachable matching
                    // sprinkler replaces it; after that, only farther Type 1 sprinklers do.
                    if ((p[maxID] < p[k] && PointList[k].Type == 1 || PointList[maxID].Type == 0) &&
                        p[k] != Infinity && PointList[k].sSprinkler.SprinklerType.Contains(sprinklerType))
                    {
                        maxID = k;
                    }
                }

                s = s + "$" + p[k];
            }

            // Nothing is routed when the chosen vertex is at distance 0, such as the start itself,
            // or is unreachable.
            if (p[maxID] == 0 || p[maxID] == Infinity)
            {
                return;
            }

            // walkList now runs from maxID back to the start, so walkList[c] is the predecessor of
            // walkList[c - 1].
            j = maxID;
            while (j > -1)
            {
                walkList[cTxt++] = j;
                j = u[j];
            }

            s = "";
            int count = cTxt;
            cTxt = 0;
            while (cTxt < count)
            {
                s = s + walkList[cTxt] + " -> ";
                cTxt++;
                if (cTxt < count)
                {
                    // Both directions of each path link are removed, repeating until no copy is
                    // left. The link is then re-added to dG from the vertex nearer the start to
                    // the farther one, and the nearer vertex is recorded in pointListToCheck.
                    while (RemoveElementFromList(walkList[cTxt], walkList[cTxt - 1]))
                    {
                    }

                    while (RemoveElementFromList(walkList[cTxt - 1], walkList[cTxt]))
                    {
                    }
                }

                if (cTxt < count)
                {
                    dG.AddElement(walkList[cTxt], PointList[walkList[cTxt - 1]]);
                    pointListToCheck.Add(walkList[cTxt]);
                }
            }

            s = s + "$" + p[maxID];
        }

        public void FindSprinklerToChangeValue(int startID)
        {
            // Uses the same Dijkstra and selection as SP_old, but with weight 2, no sprinkler-type
            // filter and no change to either graph. Every edge is scaled by the same constant
            // after truncation, so the shortest paths equal those of SP_old. The result goes to
            // Globals.MaxSprinklerID, which is startID when the chosen vertex is unreachable or at
            // distance 0.
            maxID = startID;
            Vertices v = PointList[startID];
            v.Visited = true;
            int parentID = v.ID;
            int Infinity = Int32.MaxValue;
            //inicjalizacja
            int countV = PointList.Count;
            int[] p = new int[countV];
            int[] u = new int[countV];
            bool[] S = new bool[countV];
            int[] walkList = new int[countV];

            int cTxt = 0;
            int min = 0;
            int j = 0;
            int k = 0;

            for (k = 0; k < countV; k++)
            {
                p[k] = Infinity;
                u[k] = -1;
                S[k] = false;
            }

            p[parentID] = 0;

            for (k = 0; k < countV; k++)
            {
                int minPath = Infinity;

                for (j = 0; j < S.Length; j++)
                {
                    //Minimum nie odwalone i rozwarzane
                    if (!S[j] && p[j] < minPath)
                    {
                        minPath = p[j];
                        min = j;
                    }
                }

                //Oznaczenie jako rozwarzane
                S[min] = true;
                //Dodawanie wszystkich wierzchołków (L)
                for (int c = 0; c < slistEl[min].Count; c++)
                {
                    const int vel = 2;
                    //Obliczamy odległość
                    if (!S[slistEl[min][c].ID] &&
                        p[slistEl[min][c].ID] > p[min] + vel * (int)GetDistance3D(PointList[min], slistEl[min][c]))
                    {
                        //p[v] := p[u] + M[u, v];
                        p[slistEl[min][c].ID] = p[min] + vel * (int)GetDistance3D(PointList[min], slistEl[min][c]);
                        //u[v] := u
                        u[slistEl[min][c].ID] = min;
                    }
                }
            }

            //Drukujmy wyznaczoną trasę:
            string s = "";
            for (k = 0; k < countV; k++)
            {
                s = k.ToString() + " : ";
                j = k;
                while (j > -1)
                {
                    walkList[cTxt++] = j;
                    j = u[j];
                }

                while (cTxt != 0)
                {
                    s = s + walkList[--cTxt] + " -> ";
                }

                if (PointList[k].sSprinkler != null)
                {
                    // Uses the same precedence as in SP_old: (farther and Type 1) or current maxID
                    // has Type 0. There is no sprinkler-type test.
                    if ((p[maxID] < p[k] && PointList[k].Type == 1 || PointList[maxID].Type == 0) && p[k] != Infinity)
                    {
                        maxID = k;
                    }
                }

                s = s + "$" + p[k];
            }

            if (p[maxID] == 0 || p[maxID] == Infinity)
            {
                Globals.MaxSprinklerID = startID;
                return;
            }

            j = maxID;
            while (j > -1)
            {
                walkList[cTxt++] = j;
                j = u[j];
            }

            s = "";
            int count = cTxt;
            cTxt = 0;
            while (cTxt < count)
            {
                s = s + walkList[cTxt] + " -> ";
                cTxt++;
            }

            s = s + "$" + p[maxID];
            Globals.MaxSprinklerID = maxID;
        }

        public void SP(int startID, string sprinklerType)
        {
            // Dijkstra from startID whose edge cost is the friction loss of a pipe carrying
            // constQ, so the chosen sprinkler is the one with the highest loss to reach.
            // MaxSprinklerID starts at -1 and stays -1 when nothing is routed. The chosen path
            // moves into dG as in SP_old, and the losses of vertices lying on listed sprinklers
            // feed Globals.TotalP and Globals.TotalQ.
            Globals.MaxSprinklerID = -1;
            maxID = startID;

            // Flow per head used in every edge's loss: 160 by default, 260 for exactly "CMSA" and
            // 480 for exactly "ESFR".
            double constQ = 160;
            if (sprinklerType == "CMSA")
            {
                constQ = 260;
            }
            if (sprinklerType == "ESFR")
            {
                constQ = 480;
            }

            
            Vertices v = PointList[startID];
            // The start is marked Visited and Visited is not cleared here, so a bend at the start,
            // or one flagged by an earlier call, adds no height.
            v.Visited = true;
            int parentID = v.ID;
            // Infinity is int.MaxValue stored into double arrays. It converts to double exactly,
            // so the equality tests against it below still hold.
            const int Infinity = Int32.MaxValue;
            //inicjalizacja
            int countV = PointList.Count;
            double[] p = new double[countV];
            int[] u = new int[countV];
            bool[] S = new bool[countV];
            int[] walkList = new int[countV];

            int cTxt = 0;
            int min = 0;
            int j = 0;
            int k = 0;
            
            for (k = 0; k < countV; k++)
            {
                p[k] = Infinity;
                u[k] = -1;
                S[k] = false;
            }

            p[parentID] = 0;

            for (k = 0; k < countV; k++)
            {
                double minPath = Infinity;
                for (j = 0; j < S.Length; j++)
                {
                    //Minimum nie odwalone i rozwarzane
                    if (!S[j] && p[j] < minPath)
                    {
                        minPath = p[j];
                        min = j;
                    }
                }

                //Oznaczenie jako rozwarzane
                S[min] = true;
                //Dodawanie wszystkich wierzchołków (L)
                for (int c = 0; c < slistEl[min].Count; c++)
                {
                    
                        GetDN((PointList[min].X + slistEl[min][c].X) / 2, (PointList[min].Y + slistEl[min][c].Y) / 2,
                                "");
                        // DN of the pipe matching this link. When none matches (0 or less), DN
                        // falls back by line type: 65 for a Distribution line and 32 for any
                        // other.
                        double DN = GetDNfromLineList(slistEl[min][c].X, slistEl[min][c].Y,
                            PointList[min].X, PointList[min].Y, PointList[min].DWG);

                        if (DN <= 0)
                        {
                            DN = GetDNfromLineList(PointList[min].X, PointList[min].Y,
                            slistEl[min][c].X, slistEl[min][c].Y, PointList[min].DWG);
                            if (GetPipeType(PointList[min].X, PointList[min].Y,
                                slistEl[min][c].X, slistEl[min][c].Y) == PipeType.Distribution)
                            {
                                DN = 65.0;
                            }
                            else
                            {
                                DN = 32.0;
                            }
                        }

                    // Length in thousandths of the drawing distance; for example, 3000 gives 3.
                    double vel = GetDistance3D(PointList[min], slistEl[min][c])/1000;

                    // Every vertex except the start has a predecessor, and for those the fitting
                    // surcharge is added. The surcharge is SPLengthPointToPoint's
                    // fitting-inclusive length over this link minus the bare link length, both
                    // divided by 1000. Each such call resets Globals.DivH and all SpVisited flags.
                    if (u[PointList[min].ID]>=0)
                    { 
                        string items = "";
                        double a = SPLengthPointToPoint(PointList[min].ID, slistEl[min][c].ID, ref items, true, DN)/1000;
                        double b =
                            GetDistance3D(PointList[PointList[min].ID],
                                slistEl[min][c])/1000;
                        vel += a - b;
                    }

                    // A bend adds its height only while it is not yet Visited; the relaxation
                    // below sets that flag.
                    if (PointList[min].EType == ElemetType.Bend || PointList[min].IsBend)
                    {
                        if (!PointList[min].Visited)
                        {
                            vel += Math.Abs(PointList[min].H) / 1000;
                        }
                    }

                    // Hazen–Williams friction loss: 6.05×10^5 × L × Q^1.85 / (C^1.85 × DN^4.87),
                    // with C taken from Globals.FactorC. Example: C 120, DN 32, L 3 and Q 160 give
                    // about 0.14.
                    double pPipe =6.05 * Math.Pow(10,5)/(Math.Pow(Globals.FactorC,1.85)*Math.Pow(DN,4.87)) * vel* Math.Pow(constQ, 1.85);

                    logger.Info("Pp: " + Math.Round(pPipe, 1) + " l: " + Math.Round(vel, 1) + " DN: " + DN);

                        //Obliczamy odległość
                        if (!S[slistEl[min][c].ID] && p[slistEl[min][c].ID] > p[min] + pPipe)
                        {
                            if (PointList[min].EType == ElemetType.Bend || PointList[min].IsBend)
                            {
                                if (!PointList[min].Visited)
                                {
                                    p[slistEl[min][c].ID] = p[min] + pPipe;
                                    u[slistEl[min][c].ID] = min;
                                    Globals.DivH -= PointList[min].H;
                                    PointList[min].Visited = true;
                                    continue;
                                }
                            }

                            //p[v] := p[u] + M[u, v];
                            p[slistEl[min][c].ID] = p[min] + pPipe;
                            //u[v] := u
                            u[slistEl[min][c].ID] = min;

                        }
                }

                
            }

            //Drukujmy wyznaczoną trasę:
            string s = "";
            for (k = 0; k < countV; k++)
            {
                s = k.ToString() + " : ";
                j = k;
                while (j > -1)
                {
                    walkList[cTxt++] = j;
                    j = u[j];
                }

                while (cTxt != 0)
                {
                    s = s + walkList[--cTxt] + " -> ";
                }

                if (PointList[k].sSprinkler != null)
                {
                    if ((p[maxID] < p[k] && PointList[k].Type == 1 || PointList[maxID].Type == 0) &&
                        p[k] != Infinity && PointList[k].sSprinkler.SprinklerType.Contains(sprinklerType))
                    {
                        maxID = k;
                    }
                }

                s = s + "$" + p[k];
            }

            // Routing happens only when a sprinkler with a non-zero, finite loss was chosen. Its
            // path is moved into dG as in SP_old, and then the totals are summed.
            if (p[maxID] != 0 && p[maxID] != Infinity)
            {
                k = maxID;
                while (k > -1)
                {
                    walkList[cTxt++] = k;
                    k = u[k];
                }

                s = "";
                int count = cTxt;
                cTxt = 0;
                while (cTxt < count)
                {
                    s = s + walkList[cTxt] + " -> ";
                    cTxt++;
                    if (cTxt < count)
                    {
                        while (RemoveElementFromList(walkList[cTxt], walkList[cTxt - 1]))
                        {
                        }

                        while (RemoveElementFromList(walkList[cTxt - 1], walkList[cTxt]))
                        {
                        }
                    }

                    if (cTxt < count)
                    {
                        dG.AddElement(walkList[cTxt], PointList[walkList[cTxt - 1]]);
                        pointListToCheck.Add(walkList[cTxt]);
                    }
                }
                // Each vertex lying on a sprinkler from Globals.SprinklersToCalculate, within
                // 0.001 on X and Y, adds its loss to TotalP and constQ to TotalQ. Every
                // non-matching vertex–sprinkler pair writes one log line.
                for (int i = 0; i < p.Length; i++)
                {
                    foreach (Vertices v2 in Globals.SprinklersToCalculate)
                    {
                        if (Math.Abs(PointList[i].X - v2.X) < 0.001 && Math.Abs(PointList[i].Y - v2.Y) < 0.001)
                        {
                            Globals.TotalP += p[i];
                            Globals.TotalQ += constQ;
                        }
                        else
                        {
                            logger.Info("OutOffCalc");    
                        }
                        
                    }
                }
               

                s = s + "$" + p[maxID];
                logger.Info("Start ID -> " + startID + "->" + s);
                Globals.MaxSprinklerID = maxID;
            }

        }


        public bool SPPointToPoint(int startID, int endID, bool onlyPipe = true, bool tooCalculate = false)
        {
            // Dijkstra from startID that reports whether endID is reachable and can move the found
            // path into dG. Edge cost is the neighbour entry's W times the truncated distance.
            // With onlyPipe set, only entries of Type 0 are followed, and each path link loses one
            // copy in both directions and is added to dG. It returns false for negative IDs, for
            // endID equal to startID (distance 0) and for an unreachable endID.
            if (startID < 0 || endID < 0)
            {
                return false;
            }
            int startIDR = startID;
            Vertices v = PointList[startID];
            v.Visited = true;
            int parentID = v.ID;
            int Infinity = Int32.MaxValue;
            //inicjalizacja
            int countV = PointList.Count;
            int[] p = new int[countV];
            int[] u = new int[countV];
            bool[] S = new bool[countV];
            int[] walkList = new int[countV];

            int cTxt = 0;
            int min = 0;
            int j = 0;
            int k = 0;

            for (k = 0; k < countV; k++)
            {
                p[k] = Infinity;
                u[k] = -1;
                S[k] = false;
            }

            p[parentID] = 0;

            for (k = 0; k < countV; k++)
            {
                int minPath = Infinity;

                for (j = 0; j < S.Length; j++)
                {
                    //Minimum nie odwalone i rozwarzane
                    if (!S[j] && p[j] < minPath)
                    {
                        minPath = p[j];
                        min = j;
                    }
                }

                //Oznaczenie jako rozwarzane
                S[min] = true;
                //Dodawanie wszystkich wierzchołków (L)
                for (int c = 0; c < slistEl[min].Count; c++)
                {
                    if (onlyPipe)
                    {
                        //Obliczamy odległość
                        if (!S[slistEl[min][c].ID] &&
                            p[slistEl[min][c].ID] > p[min] +
                            slistEl[min][c].W * (int)GetDistance3D(PointList[min], slistEl[min][c]) &&
                            slistEl[min][c].Type == 0)
                        {
                            p[slistEl[min][c].ID] = p[min] +
                                                    slistEl[min][c].W *
                                                    (int)GetDistance3D(PointList[min], slistEl[min][c]);
                            u[slistEl[min][c].ID] = min;
                        }
                    }
                    else
                    {
                        if (!S[slistEl[min][c].ID] &&
                            p[slistEl[min][c].ID] > p[min] +
                            slistEl[min][c].W * (int)GetDistance3D(PointList[min], slistEl[min][c]))
                        {
                            p[slistEl[min][c].ID] = p[min] +
                                                    slistEl[min][c].W *
                                                    (int)GetDistance3D(PointList[min], slistEl[min][c]);
                            u[slistEl[min][c].ID] = min;
                        }
                    }
                }
            }

            for (k = 0; k < countV; k++)
            {
                j = k;
                while (j > -1)
                {
                    walkList[cTxt++] = j;
                    j = u[j];
                }

                for (; cTxt != 0; cTxt--)
                {
                }

                if (p[startIDR] < p[k] && p[k] != Infinity)
                {
                    startIDR = k;
                }

                if (startIDR == endID)
                {
                    break;
                }
            }

            if (p[endID] == 0 || p[endID] == Infinity)
            {
                return false;
            }

            // walkList receives endID's chain back to the start. cTxt is 0 here because the loop
            // above always unwinds it.
            startIDR = endID;
            j = startIDR;
            while (j > -1)
            {
                walkList[cTxt++] = j;
                j = u[j];
            }

            // count is the number of vertices on the path. Link c joins walkList[c], the nearer
            // vertex, to walkList[c - 1].
            int count = cTxt;
            cTxt = 0;
            if (onlyPipe)
                while (cTxt < count)
                {
                    cTxt++;
                    if (cTxt < count)
                    {
                        RemoveElementFromList(walkList[cTxt], walkList[cTxt - 1]);
                        RemoveElementFromList(walkList[cTxt - 1], walkList[cTxt]);
                        dG.AddElement(walkList[cTxt], PointList[walkList[cTxt - 1]]);
                    }
                }

            // The onlyPipe loop leaves cTxt equal to count, so this block adds edges only when
            // onlyPipe is false. It adds each path link to dG once, skipping links already there,
            // and records the nearer vertex once in pointListToCheck.
            if (tooCalculate)
            {
                while (cTxt < count)
                {
                    cTxt++;
                    if (cTxt < count)
                    {
                        if (!CheckLineExistenceInDiGh(walkList[cTxt], PointList[walkList[cTxt - 1]].ID))
                        {
                            dG.AddElement(walkList[cTxt], PointList[walkList[cTxt - 1]]);
                            if (!pointListToCheck.Contains(walkList[cTxt]))
                            {
                                pointListToCheck.Add(walkList[cTxt]);
                            }
                        }
                    }
                }
            }


            return true;
        }

        public double SPLengthPointToPoint(int startID, int endID, ref string items,
            bool addEquivalentLength = false, double dN = 0, bool calculateDN = false, bool toCalculate = false)
        {
            //inicjalizacja
            ClearSpVisited();
            // Returns the shortest-path length from startID to endID in converted drawing units.
            // Each link leaving a bend adds that bend's |H|, and with addEquivalentLength the
            // fitting lengths from GetEquivalentPipeLength are added, scaled by 1000. It returns 0
            // when endID is unreachable or equals startID. Globals.DivH is reset and lowered per
            // bend, SpVisited flags are reset and set, and items receives fitting tags.
            List<List<int>> path = new List<List<int>>();
            double equivalentLength = 0;
            // DivH is global and restarts at 0 on every call, so it reflects only the most recent
            // search.
            Globals.DivH = 0;
            double bendH = 0;

            int startIDR = startID;
            Vertices v = PointList[startID];
            v.SpVisited = true;
            int parentID = v.ID;
            int Infinity = Int32.MaxValue;
            int countV = PointList.Count;
            int[] p = new int[countV];
            int[] u = new int[countV];
            bool[] S = new bool[countV];
            int[] walkList = new int[countV];

            int cTxt = 0;
            int min = 0;
            int j = 0;
            int k = 0;

            for (k = 0; k < countV; k++)
            {
                p[k] = Infinity;
                u[k] = -1;
                S[k] = false;
            }

            p[parentID] = 0;

            for (k = 0; k < countV; k++)
            {
                int minPath = Infinity;

                for (j = 0; j < S.Length; j++)
                {
                    //Minimum nie odwalone i rozwarzane
                    if (!S[j] && p[j] < minPath)
                    {
                        minPath = p[j];
                        min = j;
                    }
                }

                //Oznaczenie jako rozwarzane
                S[min] = true;
                // When the global source vertex is a bend, its height is charged once: to DivH,
                // and to bendH, which is added to the result. The start is already marked
                // SpVisited, so a bend at the start never lowers DivH.
                if (min == Globals.SourceID)
                {
                    if (PointList[min].EType == ElemetType.Bend || PointList[min].IsBend)
                    {
                        if (!PointList[min].SpVisited)
                        {
                            Globals.DivH -= PointList[min].H;
                            PointList[min].SpVisited = true;
                            bendH = Math.Abs(PointList[min].H);
                        }
                    }
                }
                //Dodawanie wszystkich wierzchołków (L)
                for (int c = 0; c < slistEl[min].Count; c++)
                {
                    const int vel = 1;
                    //Obliczamy odległość
                    if (!S[slistEl[min][c].ID] && p[slistEl[min][c].ID] >
                        p[min] + vel * (int)Globals.ConvertLengthByUnit(GetDistance3D(PointList[min], slistEl[min][c])))
                    {
                        // The test compares the plain length, but the update adds the bend's |H|,
                        // truncated to int, on every link leaving a bend. SpVisited only makes
                        // sure DivH is lowered once per bend. Example: a 2000 link out of a bend
                        // with H of -300 costs 2300.
                        if (PointList[min].EType == ElemetType.Bend || PointList[min].IsBend)
                        {
                            if (!PointList[min].SpVisited)
                            {
                                //p[v] := u[v] + M[u, v];
                                p[slistEl[min][c].ID] = p[min] +
                                                        (int)Globals.ConvertLengthByUnit(GetDistance3D(PointList[min],
                                                            slistEl[min][c])) + Math.Abs((int)PointList[min].H);
                                Globals.DivH -= PointList[min].H;
                                PointList[min].SpVisited = true;
                            }
                            else
                            {
                                //p[v] := u[v] + M[u, v];
                                p[slistEl[min][c].ID] = p[min] +
                                                        (int)Globals.ConvertLengthByUnit(GetDistance3D(PointList[min],
                                                            slistEl[min][c])) + Math.Abs((int)PointList[min].H);
                            }
                        }
                        else
                        {
                            //p[v] := u[v] + M[u, v];

                            p[slistEl[min][c].ID] = p[min] +
                                                    (int)Globals.ConvertLengthByUnit(GetDistance3D(PointList[min],
                                                        slistEl[min][c]));
                        }

                        //u[v] := u
                        u[slistEl[min][c].ID] = min;
                    }
                }
            }

            // path[k] receives the vertices from start to k, which is the reversed predecessor
            // chain. The loop stops once the farthest vertex found so far is endID, which can
            // happen only at k = endID, so path[endID] always exists when it is used below.
            for (k = 0; k < countV; k++)
            {
                path.Add(new List<int>());
                j = k;
                while (j > -1)
                {
                    walkList[cTxt++] = j;
                    j = u[j];
                }

                while (cTxt != 0)
                {
                    cTxt--;
                    path[k].Add(walkList[cTxt]);
                }

                if (p[startIDR] < p[k] && p[k] != Infinity)
                {
                    startIDR = k;
                }

                if (startIDR == endID)
                {
                    break;
                }
            }

            // Unreachable or same vertex gives 0. BforDiameter reads this result as a cue to retry
            // the search on the other graph.
            if (p[endID] == 0 || p[endID] == Infinity)
            {
                return 0;
            }

            startIDR = endID;
            j = startIDR;
            while (j > -1)
            {
                walkList[cTxt++] = j;
                j = u[j];
            }

            cTxt = 0;
            if (addEquivalentLength)
            {
                // endID's path is passed as maxID. dN is passed by reference and can be replaced
                // at each fitting when calculateDN is set.
                GetEquivalentPipeLength(ref dN, path, ref equivalentLength, startIDR,
                    calculateDN, ref items, toCalculate);
            }

            // Example: p[endID] of 3800 (3500 of pipe plus a 300 bend), no source bend and 0.45 of
            // equivalent length give 3800 + 450 = 4250.
            return p[startIDR] + bendH + (equivalentLength * 1000);
        }

        private void GetEquivalentPipeLength(ref double DN, List<List<int>> pathList, ref double equivalentLength,
            int maxID, bool calculateDN, ref string items, bool toCalculate = false)
        {
            // Walks the path from start to end and adds equivalent lengths to equivalentLength for
            // armature blocks, elbows at bend or riser end points, and fittings at interior
            // vertices. Each fitting charged appends a tag to items. An interior vertex's fitting
            // depends on its remaining link count in slistEl, IsBend, IsLongArc and riser type,
            // and the angle Globals.GetAngle gives for the previous, current and next point. Every
            // lookup uses Globals.FactorC and the current DN as text.
            logger.Info("GetEquivalentPipeLength MaxID:" + maxID + "count: " + pathList[maxID].Count);
            for (int i = 0; i < pathList[maxID].Count; i++)
            {
                logger.Info(PointList[pathList[maxID][i]].EType.ToString() + PointList[pathList[maxID][i]].ID);
                // A vertex with a block name is treated as armature. With calculateDN, its DN
                // comes from the pipe under the block, or 65 if none is found.
                if (PointList[pathList[maxID][i]].BlockName != null &&
                    PointList[pathList[maxID][i]].BlockName != string.Empty)
                {
                    logger.Info(PointList[pathList[maxID][i]].BlockName);
                    if (calculateDN)
                    {
                        DN = GetDN(PointList[pathList[maxID][i]].X, PointList[pathList[maxID][i]].Y,
                            PointList[pathList[maxID][i]].DWG);
                        if (DN == 0)
                        {
                            DN =
                                65;
                        }
                    }

                    // The suffixes _50, _100 and _200 are stripped to form the lookup name. Each
                    // test starts from the full block name, so when several suffixes appear, only
                    // the last one tested is removed.
                    string filteredDWG = PointList[pathList[maxID][i]].BlockName;
                    if (PointList[pathList[maxID][i]].BlockName.Contains("_50"))
                    {
                        filteredDWG =
                            PointList[pathList[maxID][i]].BlockName.Replace(
                                "_50", "");
                    }

                    if (PointList[pathList[maxID][i]].BlockName.Contains("_100"))
                    {
                        filteredDWG =
                            PointList[pathList[maxID][i]].BlockName.Replace(
                                "_100", "");
                    }

                    if (PointList[pathList[maxID][i]].BlockName.Contains("_200"))
                    {
                        filteredDWG =
                            PointList[pathList[maxID][i]].BlockName.Replace(
                                "_200", "");
                    }
                    //Insert armature value
                    if (i == 0 || i < pathList[maxID].Count - 2 || pathList[maxID].Count > 3)
                    {
                        // Armature counts at index 0 and at every index of a path longer than 3
                        // vertices. In shorter paths it counts only at index 0, so with 3 vertices
                        // only index 0 counts. A negative lookup means no length is defined. In
                        // that case the warning shows only while
                        // Globals.EquivalentArmatureLengthEmpty is empty, and the armature is
                        // added to that list with its DN.
                        double vel = Globals.GetEquivalentArmatureLength(Globals.FactorC, filteredDWG, DN.ToString());
                        if (vel > 0)
                        {
                            equivalentLength += vel;
                        }

                        if (vel < 0)
                        {
                            if (Globals.EquivalentArmatureLengthEmpty.Count == 0)
                            {
                                MessageBox.Show("UWAGA: program napotkał armaturę bez zdefiniowanej długości zastępczej. \nUzupełnij wartość w tabeli.", @"LIFEcad", MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.DefaultDesktopOnly);
                            }

                            Armature armature = new Armature();
                            armature.Dwg = filteredDWG;
                            armature.Dn1 = DN;
                            Globals.EquivalentArmatureLengthEmpty.Add(armature);
                        }
                    }
                }

                // An end vertex with at most one remaining link gets an elbow if it is a bend or a
                // riser. With IsLongArc it is a long-arc elbow. Otherwise it is a 90° elbow,
                // unless this is the start without toCalculate, the path's last vertex is a bend,
                // or the path has exactly 3 vertices.
                if (i == 0 || i == pathList[maxID].Count - 1)
                {
                    if (slistEl[pathList[maxID][i]].Count == 1 || slistEl[pathList[maxID][i]].Count == 0)
                    {
                        if (!PointList[pathList[maxID][i]].IsLongArc)
                        {
                            if (PointList[pathList[maxID][i]].IsBend ||
                                PointList[pathList[maxID][i]].EType == ElemetType.Riser_UP_DOWN ||
                                PointList[pathList[maxID][i]].EType == ElemetType.Riser_UP ||
                                PointList[pathList[maxID][i]].EType == ElemetType.Riser_DOWN)
                            {
                                if (i == 0 && !toCalculate)
                                {
                                    logger.Info("P0");
                                }
                                else
                                {
                                    if (!PointList[pathList[maxID][pathList[maxID].Count - 1]].IsBend &&
                                        pathList[maxID].Count != 3)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", DN.ToString());
                                        items += "K;";
                                        logger.Info("p1 kolano");
                                    }
                                }
                            }
                        }

                        if (PointList[pathList[maxID][i]].IsLongArc && (PointList[pathList[maxID][i]].IsBend ||
                                                                        PointList[pathList[maxID][i]].EType ==
                                                                        ElemetType.Riser_UP_DOWN
                                                                        || PointList[pathList[maxID][i]].EType ==
                                                                        ElemetType.Riser_UP
                                                                        || PointList[pathList[maxID][i]].EType ==
                                                                        ElemetType.Riser_DOWN))
                        {
                            equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", DN.ToString());
                            items += "KL;";
                            logger.Info("p2 kolano długi łuk");
                        }
                    }
                }
                else
                {
                    // Interior vertex: with calculateDN, DN is taken at the previous vertex, or 65
                    // if none is found. The fitting then depends on how many links the vertex
                    // still has.
                    if (calculateDN)
                    {
                        DN = GetDN(PointList[pathList[maxID][i - 1]].X, PointList[pathList[maxID][i - 1]].Y,
                            PointList[pathList[maxID][i - 1]].DWG);
                        if (DN == 0)
                        {
                            DN =
                                65;
                        }
                    }

                    // One remaining link: Riser_UP and Riser_DOWN get a tee when the angle is
                    // strictly between 10 and 180. Riser_UP_DOWN gets two tees regardless of
                    // angle, a bend gets two elbows, and any other vertex gets elbows by angle.
                    if (slistEl[pathList[maxID][i]].Count == 1)
                    {
                        double angle = Globals.GetAngle(PointList[pathList[maxID][i - 1]].X,
                            PointList[pathList[maxID][i - 1]].Y,
                            PointList[pathList[maxID][i]].X, PointList[pathList[maxID][i]].Y,
                            PointList[pathList[maxID][i + 1]].X, PointList[pathList[maxID][i + 1]].Y);
                        // Previous and next points in different drawings give angle 0. That adds
                        // nothing unless the vertex is Riser_UP_DOWN or a bend.
                        if (PointList[pathList[maxID][i - 1]].DWG != PointList[pathList[maxID][i + 1]].DWG)
                        {
                            angle = 0;
                        }

                        if (PointList[pathList[maxID][i]].EType == ElemetType.Riser_DOWN ||
                            PointList[pathList[maxID][i]].EType == ElemetType.Riser_UP)
                        {
                            if (angle > 10 && angle < 180)
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                                items += "T;";
                                logger.Info("trójnik lub czwórnik");
                            }
                        }
                        else if (PointList[pathList[maxID][i]].EType == ElemetType.Riser_UP_DOWN)
                        {
                            equivalentLength += 2 * Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                            items += "T;";
                            items += "T;";
                            logger.Info("2x trójnik lub czwórnik");
                        }
                        else
                        {
                            if (!PointList[pathList[maxID][i]].IsLongArc)
                            {
                                if (PointList[pathList[maxID][i]].IsBend)
                                {
                                    equivalentLength += 2 * Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", DN.ToString());
                                    items += "K;";
                                    items += "K;";
                                    logger.Info("2x kolano");

                                }
                                else
                                {
                                    // Angle buckets: over 10 up to 55 adds one 45° elbow, over 55
                                    // up to 100 one 90° elbow, over 100 up to 145 one of each, and
                                    // over 145 below 180 two 90° elbows. Angles of 10 or less, or
                                    // of 180 or more, add nothing. Example: 90 adds one 90° elbow,
                                    // tagged K.
                                    if (angle > 10 && angle <= 55)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(45, Globals.FactorC, "kolano", DN.ToString());
                                        items += "KK;";

                                        logger.Info("kolano");
                                    }

                                    if (angle > 55 && angle <= 100)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", DN.ToString());
                                        items += "K;";

                                        logger.Info("kolano");
                                    }

                                    if (angle > 100 && angle <= 145)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(45, Globals.FactorC, "kolano", DN.ToString());
                                        equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", DN.ToString());
                                        items += "K;";
                                        items += "KK;";
                                        logger.Info("2x kolano");

                                    }

                                    if (angle > 145 && angle < 180)
                                    {
                                        equivalentLength += 2 * Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", DN.ToString());
                                        items += "K;";
                                        items += "K;";
                                        logger.Info("2x kolano");

                                    }
                                }
                            }

                            if (PointList[pathList[maxID][i]].IsLongArc)
                            {
                                if (PointList[pathList[maxID][i]].IsBend)
                                {
                                    equivalentLength += 2 * Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", DN.ToString());
                                    items += "KL;";
                                    items += "KL;";
                                    logger.Info("2x kolano długi łuk");

                                }
                                else
                                {
                                    // Long-arc version: the buckets are the same, and the 90°
                                    // parts are looked up as long-arc elbows, while the 45° part
                                    // stays a standard elbow.
                                    if (angle > 10 && angle <= 55)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(45, Globals.FactorC, "kolano", DN.ToString());
                                        items += "KK;";
                                        logger.Info("kolano");
                                    }

                                    if (angle > 55 && angle <= 100)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", DN.ToString());
                                        items += "KL;";
                                        logger.Info("kolano długi łuk");
                                    }

                                    if (angle > 100 && angle <= 145)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(45, Globals.FactorC, "kolano", DN.ToString());
                                        equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", DN.ToString());
                                        items += "KK;";
                                        items += "KL;";
                                        logger.Info("kolano");
                                        logger.Info("kolano długi łuk");

                                    }

                                    if (angle > 145 && angle < 180)
                                    {
                                        equivalentLength += 2 * Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", DN.ToString());
                                        logger.Info("2x kolano długi łuk");
                                        items += "KL;";
                                        items += "KL;";
                                    }
                                }
                            }
                        }
                    }

                    // Two remaining links: a non-long-arc bend gets a tee plus a 90° elbow. Any
                    // other non-long-arc vertex gets nothing for angles 0 to 10 (continue skips
                    // the rest of this vertex), one tee for 80 to 100, and a tee plus a standard
                    // 90° elbow otherwise. An IsLongArc vertex always gets a tee plus a long-arc
                    // elbow.
                    if (slistEl[pathList[maxID][i]].Count == 2)
                    {
                        double angle = Globals.GetAngle(PointList[pathList[maxID][i - 1]].X,
                            PointList[pathList[maxID][i - 1]].Y,
                            PointList[pathList[maxID][i]].X, PointList[pathList[maxID][i]].Y,
                            PointList[pathList[maxID][i + 1]].X, PointList[pathList[maxID][i + 1]].Y);

                        if (PointList[pathList[maxID][i - 1]].DWG != PointList[pathList[maxID][i + 1]].DWG)
                        {
                            angle = 0;
                        }

                        if (!PointList[pathList[maxID][i]].IsLongArc)
                        {
                            if (PointList[pathList[maxID][i]].IsBend)
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", DN.ToString());
                                items += "T;";
                                items += "K;";
                                logger.Info("trójnik lub czwórnik");
                                logger.Info("kolano");
                            }
                            else
                            {
                                if (angle >= 0 && angle <= 10)
                                {
                                    continue;
                                }

                                if (angle >= 80 && angle <= 100)
                                {
                                    equivalentLength += Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                                    items += "T;";
                                    logger.Info("trójnik lub czwórnik");
                                }
                                else
                                {
                                    equivalentLength += Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                                    equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", DN.ToString());
                                    items += "T;";
                                    items += "KL;";
                                    logger.Info("trójnik lub czwórnik");
                                    logger.Info("kolano długi łuk");

                                }
                            }

                        }
                        else if (PointList[pathList[maxID][i]].IsLongArc)
                        {
                            if (PointList[pathList[maxID][i]].IsBend)
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", DN.ToString());
                                items += "T;";
                                items += "KL;";
                                logger.Info("trójnik lub czwórnik");
                                logger.Info("kolano długi łuk");
                            }
                            else
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", DN.ToString());
                                items += "T;";
                                items += "KL;";
                                logger.Info("trójnik lub czwórnik");
                                logger.Info("kolano długi łuk");
                            }
                        }
                    }

                    // Three or more remaining links: a bend gets two tees plus an elbow, long-arc
                    // when IsLongArc. Any other vertex gets nothing for 0 to 10, one tee for 80 to
                    // 100, and two tees plus two 45° elbows for any other angle.
                    if (slistEl[pathList[maxID][i]].Count >= 3)
                    {
                        double angle = Globals.GetAngle(PointList[pathList[maxID][i - 1]].X,
                            PointList[pathList[maxID][i - 1]].Y,
                            PointList[pathList[maxID][i]].X, PointList[pathList[maxID][i]].Y,
                            PointList[pathList[maxID][i + 1]].X, PointList[pathList[maxID][i + 1]].Y);
                        if (PointList[pathList[maxID][i - 1]].DWG != PointList[pathList[maxID][i + 1]].DWG)
                        {
                            angle = 0;
                        }

                        if (PointList[pathList[maxID][i]].IsBend)
                        {
                            if (PointList[pathList[maxID][i]].IsLongArc)
                            {
                                equivalentLength += 2 * Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", DN.ToString());
                                items += "T;";
                                items += "T;";
                                items += "KL;";
                                logger.Info("2x trójnik lub czwórnik");
                                logger.Info("kolano długi łuk");
                            }
                            else
                            {
                                equivalentLength += 2 * Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", DN.ToString());
                                items += "T;";
                                items += "T;";
                                items += "K;";
                                logger.Info("2x trójnik lub czwórnik");
                                logger.Info("kolano");
                            }
                        }
                        else
                        {
                            if (angle >= 0 && angle <= 10)
                            {
                                continue;
                            }

                            if (angle >= 80 && angle <= 100)
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                                items += "T;";
                                logger.Info("trójnik lub czwórnik: " + equivalentLength);
                            }
                            else
                            {
                                equivalentLength += 2 * Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", DN.ToString());
                                equivalentLength += 2 * Globals.GetEquivalentPipeLength(45, Globals.FactorC, "kolano", DN.ToString());
                                items += "T;";
                                items += "T;";
                                items += "KK;";
                                items += "KK;";
                                logger.Info("2x trójnik lub czwórnik");
                                logger.Info("2x kolano");
                            }
                        }
                    }
                }
            }

            // The total is only logged here; the caller receives it through the ref parameter.
            logger.Info("TOTAL EL: " + equivalentLength);
        }

        #endregion Funkcje
    }
}
