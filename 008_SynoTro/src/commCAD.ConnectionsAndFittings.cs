/*
 * Lets the user connect selected sprinkler blocks to a chosen main line in the running CAD session
 * by drawing branch lines, and adds up the equivalent pipe length of the fittings along one path
 * of a pipe graph. ConnectSprinklers works through the CAD COM interface and a temporary named
 * selection set: it takes the farthest remaining sprinkler, draws a line from it to its
 * perpendicular foot on the main line, and drops every sprinkler lying on that line, repeating
 * until the set is empty. GetBOMFittings walks the vertices of one path and picks elbow and tee
 * lookups from each vertex's connection count, bend and long-arc flags, riser type and turning
 * angle. Two small helpers read a hashtable attribute and print vertex lists.
 */
using Bridge;
using DataStructure;
using Globals = DataStructure.Globals;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Translator;
using NLog;
using GcadVbaLib;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using System.Linq.Expressions;

namespace SynoTro
{
    public partial class commCAD : IBridgeCAD
    {
        /// <summary>
        /// One NLog logger shared by every instance of the class; GetBOMFittings writes a trace
        /// line to it for each fitting it adds.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so every commCAD instance reads and writes the same error list.
        /// </summary>
        public static List<string> errorList = new List<string>();

        /// <summary>
        /// Pairs a setting name (ID) with the integer value to apply, plus a backup slot for
        /// another value.
        /// </summary>
        private class store
        {
            public string ID;
            public int value;
            public object backup;
        }

        /// <summary>
        /// The names are CAD system variables, each with the value to apply; every backup starts as
        /// null.
        /// </summary>
        private List<store> insertEnv = new List<store>()
        {
            new store()
            {
                ID = "cmdecho",
                value = 1,
                backup = null
            },
            new store()
            {
                ID = "regenmode",
                value = 0,
                backup=null
            },
            new store()
            {
                ID = "ATTREQ",
                value = 0,
                backup=null
            },
            new store()
            {
                ID = "EXPERT",
                value =2,
                backup=null
            },
            new store()
            {
                ID="OSNAPCOORD",
                value=1,
                backup=null
            }
        };

        #region HF

        /// <summary>
        /// Returns false only when the pick of the main line fails, the picked object is not a
        /// line, or the on-screen selection is empty. It also returns true when no CAD application
        /// or no active document is found, so true does not prove that any line was drawn.
        /// </summary>
        public bool ConnectSprinklers()
        {
            // Attaches to the CAD instance already running under the CAD_COM_LIBRARY ProgID; the
            // as-cast gives null when the returned object is not a GcadApplication.
            GcadVbaLib.GcadApplication acad = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;
            if (acad != null)
            {
                if (acad.ActiveDocument != null)
                {
                    // Sends an escape character before the prompts, so that an active command does
                    // not take the pick input.
                    SendCmd("\x1b"); //escape away any active commands...

                    GcadVbaLib.GcadSelectionSet ssSelectionSet;
                    GcadEntity pnent;
                    double[] startPoint = null;
                    double[] endPoint = null;
                    double[] mainPoint = null;
                    double[] cpoint = null;
                    // Only X and Y of the perpendicular foot are copied into cp, so every branch
                    // line ends at Z = 0 on the main line.
                    double[] cp = new double[3];
                    double[] entPoint;
                    GcadVbaLib.GcadBlockReference branch;
                    GcadEntity ent;
                    // Starts below any real distance, so on each pass the first sprinkler that is
                    // kept becomes the candidate, even one at distance 0.
                    double maxDist = -1;
                    object pickedObject = new object();
                    object point = new object();
                    bool cPointOk = false;

                    GcadEntity[] remove = new GcadEntity[1];
                    GcadEntity[] remove2 = new GcadEntity[1];

                    // Each failure exit below clears and deletes this set before returning, and so
                    // does the normal end of the method.
                    ssSelectionSet = acad.ActiveDocument.SelectionSets.Add("RentaVioSSSprinklersToConnect");

                    try
                    {
                        // Any exception thrown during the pick is treated as a wrong selection.
                        acad.ActiveDocument.Utility.GetEntity(out pickedObject, out point, "Wybierz kolektor do którego mają zostać podłączone tryskacze:");
                    }
                    catch(Exception)
                    {
                        Print("Wybrano niewłaściwy obiekt.");
                        ssSelectionSet.Clear();
                        ssSelectionSet.Delete();
                        return false;
                    }

                    pnent = (GcadEntity)pickedObject;
                    // Only a plain line is accepted as the main line; its two end points define
                    // the line that every sprinkler is projected onto.
                    if (pnent.ObjectName == "AcDbLine")
                    {
                        GcadLine ln = pnent as GcadLine;
                        startPoint = ln.StartPoint;
                        endPoint = ln.EndPoint;
                    }
                    else
                    {
                        Print("Wybrano niewłaściwy obiekt.");
                        ssSelectionSet.Clear();
                        ssSelectionSet.Delete();
                        return false;
                    }
                        

                    Print(Trans.T("Wybierz tryskacze do połączenia:"));                    

                    // Brings the CAD window to the front so that the user can make the on-screen
                    // selection.
                    Interaction.AppActivate(acad.Caption);

                    ssSelectionSet.Clear();
                    ssSelectionSet.SelectOnScreen();

                    // Nothing selected: the set is removed and the method ends without drawing.
                    if (ssSelectionSet.Count == 0)
                    {
                        ssSelectionSet.Clear();
                        ssSelectionSet.Delete();
                        return false;
                    }

                    Print("Proszę czekać...");
                    int cycle = 0;
                    // Each pass of this loop draws at most one branch line, and leaves only when
                    // every item has been removed from the set.
                    while (ssSelectionSet.Count > 0)
                    {
                        for (int i = 0; i < ssSelectionSet.Count; i++)
                        {
                            ent = ssSelectionSet.Item(i);

                            // Anything that is not a block reference on a layer whose name
                            // contains "_tryskacze" is removed in the else branch.
                            if (ent.ObjectName == "AcDbBlockReference" && ent.Layer.Contains("_tryskacze"))
                            {
                                //remove tryskacze which are on main line
                                
                                branch = ssSelectionSet.Item(i) as GcadVbaLib.GcadBlockReference;
                                // The block-type attribute is checked only on the first pass,
                                // because blocks that fail it are removed then and cannot come
                                // back in later passes.
                                if (cycle == 0)
                                {
                                    string attrBlockType = GetAllAttribs(branch)[configData.GetBlockTypeAttrib()] as string;
                                    if (attrBlockType == null || attrBlockType == string.Empty || attrBlockType != ElemetType.Sprinkler.ToString())
                                    {
                                        remove[0] = ent;
                                        ssSelectionSet.RemoveItems(remove);
                                        // RemoveItems shifts the later items down one place, so i
                                        // is stepped back to read the item that now sits at this
                                        // index.
                                        i--;
                                        continue;
                                    }
                                }
                                entPoint = branch.InsertionPoint;

                                // Foot of the perpendicular from the sprinkler's insertion point
                                // onto the infinite line through startPoint and endPoint.
                                mainPoint = GetPerpendicularPoint(startPoint, endPoint, entPoint);
                                // Keeps the sprinkler farthest from the main line as the branch
                                // start. Example: distances 2, 5, 3 in that order make the first
                                // the candidate, then the second replaces it, and the third is
                                // tested against the branch from the second.
                                if (Math.Abs(GetDistance3D(entPoint, mainPoint)) > maxDist)
                                {
                                    maxDist = Math.Abs(GetDistance3D(entPoint, mainPoint));
                                    cpoint = entPoint;
                                    cp[0] = mainPoint[0];
                                    cp[1] = mainPoint[1];
                                    cPointOk = true;
                                }
                                else
                                {
                                    // A sprinkler that is not farther than the current candidate
                                    // is removed when IntersectWithPoint reports it on the
                                    // candidate branch from cp to cpoint.
                                    if (IntersectWithPoint(cp, cpoint, entPoint))
                                    {
                                        remove[0] = ent;
                                        ssSelectionSet.RemoveItems(remove);
                                        i--;
                                    }
                                }
                            }
                            else
                            {
                                // Non-sprinkler items leave the set here, and Update is called
                                // after the removal.
                                remove2[0] = ent;
                                ssSelectionSet.RemoveItems(remove2);
                                ssSelectionSet.Update();
                                i--;
                            }
                        }

                        // A branch is drawn only when some sprinkler was kept on this pass.
                        if (cPointOk == true)
                        {
                            acad.ActiveDocument.ModelSpace.AddLine(cpoint, cp);
                            cPointOk = false;

                            // Repeats full sweeps of the set until one sweep removes nothing.
                            // Every item that IntersectWithPoint places on the new branch is
                            // dropped, and so is any remaining non-sprinkler item.
                            do
                            {
                                cPointOk = false;
                                for (int i = 0; i < ssSelectionSet.Count; i++)
                                {
                                    ent = ssSelectionSet.Item(i);
                                    if (ent.ObjectName == "AcDbBlockReference" && ent.Layer.Contains("_tryskacze"))
                                    {
                                        //remove tryskacze which are on main line                                
                                        branch = ssSelectionSet.Item(i) as GcadVbaLib.GcadBlockReference;

                                        if (IntersectWithPoint(cp, cpoint, branch.InsertionPoint) == true)
                                        {
                                            remove[0] = ent;
                                            ssSelectionSet.RemoveItems(remove);
                                            cPointOk = true;
                                        }
                                    }
                                    else
                                    {
                                        remove2[0] = ent;
                                        ssSelectionSet.RemoveItems(remove2);
                                        ssSelectionSet.Update();
                                        cPointOk = true;
                                    }
                                }
                            }
                            while (cPointOk);

                        }

                        // Resets the candidate so that the next pass measures from scratch over
                        // the sprinklers still in the set.
                        maxDist = -1;
                        cpoint = null;

                        cycle++;
                    }

                    // The selection set is removed from the document when the work is done.
                    ssSelectionSet.Clear();
                    ssSelectionSet.Delete();
                    Print("Gotowe");
                }

            }
            // Also reached when there is no application or no active document.
            return true;
        }

        /// <summary>
        /// Returns an empty string when the key is missing or its value is null; otherwise returns
        /// the value's ToString().
        /// </summary>
        public string GetAttribFromHashtable(string attribName, Hashtable ht)
        {
            if (ht[attribName] == null || ht[attribName] == null) return "";
            return ht[attribName].ToString();
        }

        /// <summary>
        /// Prints one line per vertex, in list order, as ID-&gt;BlockName-&gt;EType-&gt;IsBend
        /// between two dashed separator lines; an empty list prints only the two separators.
        /// </summary>
        public void PrintVet(List<Vertices> vlist)
        {
            Print("-------------------------------------------------------");
            foreach (Vertices v in vlist)
            {
                Print(v.ID.ToString()
                        + "->" + v.BlockName
                        + "->" + v.EType.ToString()
                        + "->" + v.IsBend.ToString());
            }
            Print("-------------------------------------------------------");
        }


        /// <summary>
        /// Adds fitting losses to equivalentLength (it never resets it) for the vertex path
        /// pathList[maxID], reading vertex data from gr.PointList and connection lists from
        /// gr.slistEl, both indexed by vertex ID. The path's end vertices can add only 90-degree
        /// elbows. Interior vertices need a predecessor and a successor for the angle, and the
        /// count of their connections picks the branch: 1 for elbows, 2 for a single tee, 3 or more
        /// for double tees. dN is passed by ref, so a recalculated diameter is handed back to the
        /// caller.
        /// </summary>
        private void GetBOMFittings(ref double dN, List<List<int>> pathList, ref double equivalentLength, int maxID, bool calculateDN,  Gh gr)
        {
            logger.Info("GetEquivalentPipeLength");
            // A zero diameter falls back to 65; the value is passed to each lookup as text, so 65
            // becomes "65".
            if (dN == 0) dN = 65;
            // An empty path adds nothing; a single-vertex path is handled only by the end-point
            // branch.
            for (int g = 0; g < pathList[maxID].Count; g++)
            {
                if (gr.PointList[pathList[maxID][g]].BlockName != null && gr.PointList[pathList[maxID][g]].BlockName != string.Empty)
                {
                    if (gr.PointList[pathList[maxID][g]].BlockName.Contains("_50")) gr.PointList[pathList[maxID][g]].BlockName.Replace("_50", "");
                    if (gr.PointList[pathList[maxID][g]].BlockName.Contains("_100")) gr.PointList[pathList[maxID][g]].BlockName.Replace("_100", "");
                    if (gr.PointList[pathList[maxID][g]].BlockName.Contains("_200")) gr.PointList[pathList[maxID][g]].BlockName.Replace("_200", "");
                }

                // Path ends get no tee and no angle test: only an end vertex with 0 or 1
                // connections that is a bend or any riser type adds one 90-degree elbow.
                if (g == 0 || g == pathList[maxID].Count - 1)
                {
                    // Short-radius case: the "kolano" entry at 90 degrees.
                    if ((gr.slistEl[pathList[maxID][g]].Count == 1 || gr.slistEl[pathList[maxID][g]].Count == 0)
                        && gr.PointList[pathList[maxID][g]].IsLongArc == false
                        && (gr.PointList[pathList[maxID][g]].IsBend == true || gr.PointList[pathList[maxID][g]].EType == ElemetType.Riser_UP_DOWN || gr.PointList[pathList[maxID][g]].EType == ElemetType.Riser_UP || gr.PointList[pathList[maxID][g]].EType == ElemetType.Riser_DOWN))
                    {
                        equivalentLength += Globals.GetEquivalentPipeLength(90,
                                            Globals.FactorC, "kolano", dN.ToString());
                        logger.Info("p1 kolano");
                    }
                    // Long-arc case: the same conditions as above but with IsLongArc true, so at
                    // most one of these two blocks adds an elbow.
                    if ((gr.slistEl[pathList[maxID][g]].Count == 1 || gr.slistEl[pathList[maxID][g]].Count == 0)
                    && gr.PointList[pathList[maxID][g]].IsLongArc == true && (gr.PointList[pathList[maxID][g]].IsBend == true || gr.PointList[pathList[maxID][g]].EType == ElemetType.Riser_UP_DOWN || gr.PointList[pathList[maxID][g]].EType == ElemetType.Riser_UP || gr.PointList[pathList[maxID][g]].EType == ElemetType.Riser_DOWN))
                    {
                        equivalentLength += Globals.GetEquivalentPipeLength(90,
                                            Globals.FactorC, "kolano długi łuk", dN.ToString());
                        logger.Info("p2 kolano długi łuk");
                    }

                }
                else
                {
                    //when pipe diameters change, calculate the data again
                    if (calculateDN == true)
                    {
                        // When calculateDN is set, the diameter is read at the predecessor
                        // vertex's X,Y before this vertex is priced, and a result of 0 falls back
                        // to 65 again. The new value carries on to the following vertices and to
                        // the caller.
                        dN = gr.GetDN(gr.PointList[pathList[maxID][g-1]].X, gr.PointList[pathList[maxID][g-1]].Y, "");
                        if (dN == 0) dN = 65;
                    }

                    // One connection: the vertex is priced as a change of direction, with the
                    // angle taken at this vertex between the predecessor and the successor.
                    if (gr.slistEl[pathList[maxID][g]].Count == 1)
                    {
                        double angle = Globals.GetAngle(gr.PointList[pathList[maxID][g - 1]].X,
                                        gr.PointList[pathList[maxID][g - 1]].Y,
                                        gr.PointList[pathList[maxID][g]].X,
                                        gr.PointList[pathList[maxID][g]].Y,
                                        gr.PointList[pathList[maxID][g + 1]].X,
                                        gr.PointList[pathList[maxID][g + 1]].Y);

                        // A riser up or down adds one tee only for an angle above 10 and up to
                        // 180. The continue skips the elbow rules, so a riser never also adds an
                        // elbow.
                        if (gr.PointList[pathList[maxID][g]].EType == ElemetType.Riser_DOWN ||
                            gr.PointList[pathList[maxID][g]].EType == ElemetType.Riser_UP)
                        {
                            //trojnik lub czwornik pod kątem
                            
                            if (angle > 10 && angle <= 180)
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0,
                                        Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                            }
                            continue;
                        }
                        // Riser up-and-down counts as two tees whatever the angle.
                        if (gr.PointList[pathList[maxID][g]].EType == ElemetType.Riser_UP_DOWN)
                        {
                            //trojnik + trojnik (1 punkty wewnątrz rurociągu - płaskie spotkanie rurociągów)
                            equivalentLength += ((double)2) * Globals.GetEquivalentPipeLength(0,
                                                Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                            logger.Info("2x trójnik lub czwórnik");
                            continue;
                        }
                        // Short-radius vertex: a bend adds two 90-degree elbows, and otherwise the
                        // angle band picks the elbows. An angle of 10 or less, or above 180, adds
                        // nothing.
                        if (gr.PointList[pathList[maxID][g]].IsLongArc == false)
                        {
                            if (gr.PointList[pathList[maxID][g]].IsBend == true)
                            {
                                //2 kolana krotkie
                                equivalentLength += 2 * Globals.GetEquivalentPipeLength(90,
                                            Globals.FactorC, "kolano", dN.ToString());
                                logger.Info("2x kolano");
                            }
                            else
                            {
                                //kolano krotkie lub kolano pod katem 45

                                if (angle > 10 && angle <= 55)
                                {
                                    equivalentLength += Globals.GetEquivalentPipeLength(45,
                                            Globals.FactorC, "kolano", dN.ToString());
                                    logger.Info("kolano");
                                }

                                //kolano pod katem 90
                                if (angle > 55 && angle <= 100)
                                {
                                    equivalentLength += Globals.GetEquivalentPipeLength(90,
                                            Globals.FactorC, "kolano", dN.ToString());
                                    logger.Info("kolano");
                                }

                                // Example: an angle of 120 falls in the band above 100 and up to
                                // 145, so one 45-degree and one 90-degree "kolano" are added at
                                // the current dN.
                                if (angle > 100 && angle <= 145)
                                {
                                    //kolano krotkie 45 + kolano krotkie 90
                                    equivalentLength += Globals.GetEquivalentPipeLength(45,
                                        Globals.FactorC, "kolano", dN.ToString());
                                    equivalentLength += Globals.GetEquivalentPipeLength(90,
                                        Globals.FactorC, "kolano", dN.ToString());
                                    logger.Info("2x kolano");
                                }

                                if (angle > 145 && angle <= 180)
                                {
                                    //2 kolana krotkie
                                    equivalentLength += 2 * Globals.GetEquivalentPipeLength(90,
                                        Globals.FactorC, "kolano", dN.ToString());
                                    logger.Info("2x kolano");
                                }
                            }
                        }
                        // Long-arc vertex: the same angle bands as above, but every 90-degree part
                        // uses the "kolano długi łuk" entry. The 45-degree part still uses the
                        // plain "kolano" entry.
                        if (gr.PointList[pathList[maxID][g]].IsLongArc == true)
                        {
                            if (gr.PointList[pathList[maxID][g]].IsBend == true)
                            {
                                //2 kolana dlugie 
                                equivalentLength += 2 * Globals.GetEquivalentPipeLength(90,
                                            Globals.FactorC, "kolano długi łuk", dN.ToString());
                                logger.Info("2x kolano długi łuk");
                            }
                            else
                            {
                                //kolano lub kolano pod katem 45

                                if (angle > 10 && angle <= 55)
                                {
                                    equivalentLength += Globals.GetEquivalentPipeLength(45,
                                            Globals.FactorC, "kolano", dN.ToString());
                                    logger.Info("kolano");
                                }

                                //kolano pod katem 90
                                if (angle > 55 && angle <= 100)
                                {
                                    equivalentLength += Globals.GetEquivalentPipeLength(90,
                                            Globals.FactorC, "kolano długi łuk", dN.ToString());
                                    logger.Info("kolano długi łuk");
                                }

                                if (angle > 100 && angle <= 145)
                                {
                                    //kolano krotkie 45 + kolano dlugie 90
                                    equivalentLength += Globals.GetEquivalentPipeLength(45,
                                        Globals.FactorC, "kolano", dN.ToString());
                                    equivalentLength += Globals.GetEquivalentPipeLength(90,
                                        Globals.FactorC, "kolano długi łuk", dN.ToString());
                                    logger.Info("kolano");
                                    logger.Info("kolano długi łuk");
                                }

                                if (angle > 145 && angle <= 180)
                                {
                                    //2 kolana dlugie
                                    equivalentLength += 2 * Globals.GetEquivalentPipeLength(90,
                                        Globals.FactorC, "kolano długi łuk", dN.ToString());
                                    logger.Info("2x kolano długi łuk");
                                }
                            }
                        }
                    }
                    // Two connections: the vertex is priced as a tee, with an elbow added for a
                    // bend or for an angle outside the straight and right-angle bands.
                    if (gr.slistEl[pathList[maxID][g]].Count == 2)
                    {
                        double angle = Globals.GetAngle(gr.PointList[pathList[maxID][g - 1]].X,
                                        gr.PointList[pathList[maxID][g - 1]].Y,
                                        gr.PointList[pathList[maxID][g]].X,
                                        gr.PointList[pathList[maxID][g]].Y,
                                        gr.PointList[pathList[maxID][g + 1]].X,
                                        gr.PointList[pathList[maxID][g + 1]].Y);

                        // Short radius: a bend adds a tee plus a 90-degree "kolano". An angle from
                        // 0 to 10 adds nothing, an angle above 80 and up to 100 adds only the tee,
                        // and any other angle adds a tee plus a 90-degree "kolano".
                        if (gr.PointList[pathList[maxID][g]].IsLongArc == false)
                        {
                            if (gr.PointList[pathList[maxID][g]].IsBend == true)
                            {
                                //trojnik lub czworni + kolano krotkie
                                equivalentLength += Globals.GetEquivalentPipeLength(0,
                                                Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90,
                                            Globals.FactorC, "kolano", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                                logger.Info("kolano");
                                continue;
                            }
                            else if (angle >= 0 && angle <= 10)
                            {
                                //trojnik pod katem 0
                                continue;
                            }
                            else if (angle > 80 && angle <= 100)
                            {
                                // trojnik pod katem 90
                                equivalentLength += Globals.GetEquivalentPipeLength(0,
                                                Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                                continue;
                            }
                            else
                            {
                                //trojnik + kolano krotkie
                                equivalentLength += Globals.GetEquivalentPipeLength(0,
                                                Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90,
                                            Globals.FactorC, "kolano", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                                logger.Info("kolano długi łuk");
                                continue;
                            }
                        }
                        // Long arc: the angle is not tested here, so a bend and a non-bend both
                        // add one tee plus a 90-degree "kolano długi łuk".
                        if (gr.PointList[pathList[maxID][g]].IsLongArc == true)
                        {
                            if (gr.PointList[pathList[maxID][g]].IsBend == true)
                            {
                                //trojnik lub czwornik + kolano dlugie
                                equivalentLength += Globals.GetEquivalentPipeLength(0,
                                                Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90,
                                            Globals.FactorC, "kolano długi łuk", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                                logger.Info("kolano długi łuk");
                                continue;
                            }
                            else
                            {
                                //trojnik + kolano dlugie
                                equivalentLength += Globals.GetEquivalentPipeLength(0,
                                                Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90,
                                            Globals.FactorC, "kolano długi łuk", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                                logger.Info("kolano długi łuk");
                                continue;
                            }
                        }
                    }
                    // Three or more connections are priced as a double tee. The angle is computed
                    // from the path's predecessor and successor only, not from the extra
                    // connections.
                    if (gr.slistEl[pathList[maxID][g]].Count >= 3)
                    {
                        double angle = Globals.GetAngle(gr.PointList[pathList[maxID][g - 1]].X,
                                        gr.PointList[pathList[maxID][g - 1]].Y,
                                        gr.PointList[pathList[maxID][g]].X,
                                        gr.PointList[pathList[maxID][g]].Y,
                                        gr.PointList[pathList[maxID][g + 1]].X,
                                        gr.PointList[pathList[maxID][g + 1]].Y);

                        // A bend adds two tees and one short 90-degree elbow, whatever the angle
                        // and the arc flag.
                        if (gr.PointList[pathList[maxID][g]].IsBend == true)
                        {
                            //2 trojnik lub 2 czworniki + kolano krotkie
                            equivalentLength += ((double)2) * Globals.GetEquivalentPipeLength(0,
                                            Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                            equivalentLength += Globals.GetEquivalentPipeLength(90,
                                        Globals.FactorC, "kolano", dN.ToString());
                            logger.Info("2x trójnik lub czwórnik");
                            logger.Info("kolano");
                        }
                        else
                        {
                            //trojnik + trojnik
                            if (angle >= 0 && angle <= 10)
                            {
                                // An angle from 0 to 10 adds nothing at this vertex.
                                continue;
                            }
                            else if (angle > 80 && angle <= 100)
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0,
                                    Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                            }
                            else
                            {
                                //2 trojniki lub 2 czworniki + 2 kolana krotkie 45
                                equivalentLength += ((double)2) * Globals.GetEquivalentPipeLength(0,
                                    Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                // Any other angle outside the 0–10 and 80–100 bands, for example
                                // 60, adds two tees plus two 45-degree "kolano" elbows. An angle
                                // above 80 and up to 100 adds only a single tee.
                                equivalentLength += 2.0 * Globals.GetEquivalentPipeLength(45,
                                            Globals.FactorC, "kolano", dN.ToString());
                                logger.Info("2x trójnik lub czwórnik");
                                logger.Info("2x kolano");
                            }
                        }
                    }

                }
            }
        }

        #endregion HF
    }

}
