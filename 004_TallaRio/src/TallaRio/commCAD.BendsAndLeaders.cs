/*
 * Lets a user place pipe bends and connect sprinklers in the running AutoCAD session over its COM
 * interface. MakeBend inserts a bend drawing where the user clicks and adds a multileader from
 * that point. The leader carries a tag block whose attributes hold the bend's elevation, size and
 * type, and the method returns a Bend record of it. ConnectSprinklers draws branch lines from
 * selected sprinkler blocks to a picked collector line, using GetPerpendicularPoint to find where
 * each branch meets it. The static helpers read and write leader attributes and link sorted
 * vertices into a Gh graph.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Runtime.InteropServices;
using System.Threading;

using DataStructure;
using Translator;
using NLog;
using AutoCAD;

using System.Collections;
using System.Windows.Forms;

namespace TallaRio
{
    public partial class commCAD : Bridge.IBridgeCAD
    {
        /// <summary>
        /// Returns null when the user cancels the insertion or the leader end point. The bend's own
        /// block is erased only in the second case.
        /// </summary>
        public Bend MakeBend(string elevationBend, string diameterBend, ElemetType et, string dwgBend, string dwgTag, string descriptionLayer)
        {
            AcadApplication gg = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            if ((gg != null) && (gg.ActiveDocument == (AcadDocument)null)) return (Bend)null;

            double la = 1.0;

            Bend ret = new Bend();

            // Brings the AutoCAD window forward before commands are sent. Escape is then sent to
            // cancel any command still running, so the insert starts from an empty prompt.
            Microsoft.VisualBasic.Interaction.AppActivate(gg.Caption);

            SendCmd("\x1b");

            double[] p = new double[3];
            double[] pe = null;

            Print("Proszę czekać...");
            // When CheckBlockExist returns a negative value, a reference to the tag drawing is
            // inserted at the origin and deleted at once. This loads its block definition, so the
            // leader can later use it as block content.
            if (CheckBlockExist(gg, dwgTag) < 0)
            {
                gg.ActiveDocument.ModelSpace.InsertBlock(p, dwgTag, 1, 1, 1, 0).Delete();
            }
            int i = gg.ActiveDocument.ModelSpace.Count;
            // The LISP insert pauses for the insertion point, uses 1 for X and Y scale, and pauses
            // again for the rotation. Backslashes become forward slashes because a backslash
            // starts an escape inside a LISP string.
            string comm = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" pause)\r\n", dwgBend.Replace('\\', '/'));
            SendCmd(comm);
            // SendCmd returns before the user finishes the insertion, so the ModelSpace count is
            // polled with growing waits, about 7 seconds in all, and then for as long as the insert
            // command is still active, to see whether a block was added.
            Thread.Sleep(1500);

            if (i == gg.ActiveDocument.ModelSpace.Count) Thread.Sleep(1500);

            if (i == gg.ActiveDocument.ModelSpace.Count) Thread.Sleep(1500);
            if (i == gg.ActiveDocument.ModelSpace.Count) Thread.Sleep(2500);
            while (i == gg.ActiveDocument.ModelSpace.Count && Convert.ToInt32(gg.ActiveDocument.GetVariable("CMDACTIVE")) != 0) Thread.Sleep(200);


            // An unchanged count means the insertion was cancelled, and no bend is returned.
            if (gg.ActiveDocument.ModelSpace.Count == i) return (Bend)null;

            // LASTPOINT supplies the first vertex of the leader, and that vertex is later reported
            // as the bend's X and Y.
            p = gg.ActiveDocument.GetVariable("LASTPOINT");
            Print(Trans.T("Określ położenie odnośnika:"));

            try
            {
                // A cancelled pick raises an exception here. It is only logged, so pe stays null
                // and the branch below handles it.
                pe = ((AcadUtility)gg.ActiveDocument.Utility).GetPoint() as double[];
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
            }

            if (pe == null)
            {
                Print(Trans.T("Nie wybrano punktu końcowego."));
                AcadSelectionSet ss = gg.ActiveDocument.PickfirstSelectionSet;

                if (ss != null)
                {
                    // acSelectionSetLast picks the most recently created object, which is the bend
                    // block just inserted. Erasing it undoes the half-finished placement.
                    ss.Select(AcSelect.acSelectionSetLast);
                    ss.Erase();    // Remove any residual objects
                    ss.Clear();
                    ss.Delete();
                }

                return (Bend)null;
            }

            AcadSelectionSet bend_ss = gg.ActiveDocument.PickfirstSelectionSet;
            if (bend_ss != null)
            {
                bend_ss.Select(AcSelect.acSelectionSetLast);
                // The bend block's InsUnitsFactor becomes the leader's scale factor, so the tag
                // follows the same unit conversion as the inserted drawing. If the pickfirst set
                // is unavailable, la stays at 1.0.
                la = (bend_ss.Item(0) as AcadBlockReference).InsUnitsFactor;
                bend_ss.Clear();
                bend_ss.Delete();
            }

            // The two points are packed as six coordinates, giving one leader line from the bend
            // point p to the picked end pe.
            double[] points = new double[] { p[0], p[1], p[2], pe[0], pe[1], pe[2] };
             
            int index = 0;
            // Makes the description layer current, so the new leader is created on it.
            SetActiveLayer(descriptionLayer);
            gg.ActiveDocument.ModelSpace.AddMLeader(points, out index);

            //Ponowne wybranie utworzonego elementu
            AcadSelectionSet ss1 = gg.ActiveDocument.PickfirstSelectionSet;

            
            if (ss1 != null)
            {
                // The leader was the last object created, so selecting the last object yields it.
                ss1.Select(AcSelect.acSelectionSetLast);
                if (ss1.Count > 0)
                {
                    AcadMLeader ppp = ss1.Item(0) as AcadMLeader;

                    var insert_point = ppp.GetLeaderLineVertices(0);

                    ret.X = insert_point[0];
                    ret.Y = insert_point[1];

                    ret.Handle = ppp.Handle;
                    ret.Dwg = gg.ActiveDocument.Name;
                    ret.Name = elevationBend;
                    ret.Diameter = diameterBend;
                    ret.EType = et;

                    ppp.ContentType = AcMLeaderContentType.acBlockContent;
                    // The content block name is the tag file name without its extension, for
                    // example "tags\bend.dwg" gives "bend". That matches the definition name
                    // loaded from the file earlier.
                    ppp.ContentBlockName = Path.GetFileNameWithoutExtension(dwgTag);
                    string nnn = ppp.ContentBlockName;
                    ppp.ScaleFactor = la;
                    ppp.Update();

                    // Attribute values are set through the attribute definitions of the content
                    // block. Each one is matched by tag and written to the leader by its ObjectID.
                    // Tags not listed here are left unchanged.
                    foreach (AcadEntity ent in gg.ActiveDocument.Blocks.Item(nnn))
                    {
                        if (ent.ObjectName == "AcDbAttributeDefinition")
                        {
                            AcadAttribute att = ent as AcadAttribute;
                            if ((ent as AcadAttribute).TagString == "ID")
                            {
                                // ID is always written as the fixed value "8000".
                                ppp.SetBlockAttributeValue(ent.ObjectID, "8000");
                            }
                            if (att.TagString == "ELEVATION")
                            {
                                ppp.SetBlockAttributeValue(ent.ObjectID, elevationBend);
                            }
                            if (att.TagString == "PIPE_SIZE")
                            {
                                // The size is prefixed with DN, so a diameter of "50" is stored as
                                // "DN50".
                                ppp.SetBlockAttributeValue(ent.ObjectID, "DN" + diameterBend);
                            }
                            if (att.TagString == "BLOCK_TYPE")
                            {
                                // The enum member name is stored, which is the same form
                                // ConnectSprinklers compares against when it reads the block-type
                                // attribute.
                                ppp.SetBlockAttributeValue(ent.ObjectID, et.ToString());
                            }
                            ppp.Update();
                        }
                    }
                    
                }
            }
            
            ss1.Clear();
            ss1.Delete();
            return ret;
        }

        /// <summary>
        /// Writes attribVal to the first attribute definition whose tag equals attribName and
        /// returns true. It returns false when the content block has no such tag. Switching
        /// ContentType to block content comes first so ContentBlockName refers to a block
        /// definition.
        /// </summary>
        static private bool SetLeaderAttrib(AcadApplication g, AcadMLeader obj, string attribName, string attribVal)
        {
            obj.ContentType = AcMLeaderContentType.acBlockContent;
            string nnn = obj.ContentBlockName;

            foreach (AcadEntity ent in g.ActiveDocument.Blocks.Item(nnn))
            {
                if (ent.ObjectName == "AcDbAttributeDefinition")
                {
                    if ((ent as AcadAttribute).TagString == attribName)
                    {
                        obj.SetBlockAttributeValue(ent.ObjectID, attribVal);
                        obj.Update();
                        return true;
                    }
                }
            }

            return false;
        }

        static private double[] GetLeaderInsertPoint(AcadApplication g, AcadMLeader obj)
        {
            return obj.GetLeaderLineVertices(0);
        }

        /// <summary>
        /// Returns the leader's value for the first attribute definition tagged attribName. If none
        /// matches, it returns an empty string. Update is called for each definition that does not
        /// match.
        /// </summary>
        static private string GetLeaderAttrib(AcadApplication g, AcadMLeader obj, string attribName)
        {
            obj.ContentType = AcMLeaderContentType.acBlockContent;
            string nnn = obj.ContentBlockName;

            foreach (AcadEntity ent in g.ActiveDocument.Blocks.Item(nnn))
            {
                if (ent.ObjectName == "AcDbAttributeDefinition")
                {
                    AcadAttribute att = ent as AcadAttribute;
                    if (att.TagString == attribName)
                    {
                        return obj.GetBlockAttributeValue(att.ObjectID);
                    }
                    else obj.Update();
                }
            }

            return "";
        }

        /// <summary>
        /// Sorts the vertices by LocalDistance and links each one to its neighbours in both
        /// directions. For sorted A, B, C the calls are A to B, B to C, C to B, then B to A. Lists
        /// with zero or one vertex add nothing. An exception is shown in a message box and
        /// swallowed, and links added before it remain.
        /// </summary>
        static private void AddPointsToGh(Gh gr, List<Vertices> pointListOnLine)
        {
            List<Vertices> orderedList = pointListOnLine.OrderBy(x => x.LocalDistance).ToList();
            try
            {
                for (int i = 0; i < orderedList.Count - 1; i++) gr.AddElement(orderedList[i].ID, orderedList[i + 1]);
                for (int i = orderedList.Count - 1; i > 0; i--) gr.AddElement(orderedList[i].ID, orderedList[i - 1]);             
            }
            catch (Exception exc )
            {
                MessageBox.Show(exc.Message); 
            }

        }

        /// <summary>
        /// Projects p onto the infinite line through p1 and p2 in the XY plane, and r is the
        /// fraction along p1 to p2. Example: p1 = (0,0), p2 = (10,0), p = (3,4) gives r = 30/100 =
        /// 0.3 and the point (3,0). Z is left at 0. When p1 equals p2 the division is 0/0, and both
        /// coordinates come out NaN.
        /// </summary>
        static private double[] GetPerpendicularPoint(double[] p1, double[] p2, double[] p)
        {
            double r = 0;
            double[] ppp = new double[3];
            r = (((p[0] - p1[0]) * (p2[0] - p1[0])) + ((p[1] - p1[1]) * (p2[1] - p1[1]))) / (Math.Pow(p1[0] - p2[0], 2) + Math.Pow(p1[1] - p2[1], 2));

            ppp[0] = p1[0] + ((p2[0] - p1[0]) * r);
            ppp[1] = p1[1] + (p2[1] - p1[1]) * r;

            return ppp;
        }

        /// <summary>
        /// Each pass of the outer loop finds the remaining sprinkler farthest from the collector
        /// line and draws a line from it to its perpendicular foot. It then drops every sprinkler
        /// that IntersectWithPoint reports for that segment, and repeats until the selection set is
        /// empty.
        /// </summary>
        public bool ConnectSprinklers()
        {
            AcadApplication ac = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

            double[] start = null;
            double[] end = null;
            double[] r = null;
            double[] per = null;

            double[] intersection = new double[] { 0, 0, 0 };

            double[] pe = null;

            AcadBlockReference blockRef = null;
            AcadEntity ent = null;
            AcadEntity ent1 = null;
            double dist = -1;

            //inner settings and variables for searching intersections
            bool resultline = false;

            AcadEntity[] ents = new AcadEntity[1];
            AcadEntity[] ents1 = new AcadEntity[1];

            if (ac != null)
            {
                if (ac.ActiveDocument != null)
                {
                    SendCmd("\x1b");
                    AcadSelectionSet ss = ac.ActiveDocument.SelectionSets.Add("LifeCADSSSprinklersToConnect");
                    object v1 = new Object();
                    object v2 = new Object();

                    try
                    {
                        // A failed or cancelled pick surfaces as an exception, which ends the
                        // method with false after the selection set is discarded.
                        ac.ActiveDocument.Utility.GetEntity(out v1, out v2, "Wybierz kolektor do którego mają zostać podłączone tryskacze:");
                    }
                    catch (Exception)
                    {
                        Print("Wybrano niewłaściwy obiekt.");
                        ss.Clear();
                        ss.Delete();

                        return false;
                    }

                    ent = (AcadEntity)v1;
                    if (ent.ObjectName == "AcDbLine")
                    {
                        AcadLine l = ent as AcadLine;
                        start = l.StartPoint;
                        end = l.EndPoint;
                    }
                    else
                    {
                        Print("Wybrano niewłaściwy obiekt.");
                        ss.Clear();
                        ss.Delete();
                        return false;
                    }

                    Print(Trans.T("Wybierz tryskacze do połączenia:"));

                    Microsoft.VisualBasic.Interaction.AppActivate(ac.Caption);

                    ss.Clear();
                    ss.SelectOnScreen();
                    if (ss.Count == 0)
                    {
                        ss.Clear();
                        ss.Delete();
                        return false;
                    }

                    Print("Proszę czekać...");
                    int loopCounter = 0;
                    while (ss.Count > 0)
                    {
                        for (int i = 0; i < ss.Count; i++)
                        {
                            ent1 = ss.Item(i);
                            // Only block references on a layer whose name contains "_tryskacze"
                            // are processed. Anything else is removed from the set, and i-- keeps
                            // the index on the item that shifted into this slot.
                            if (ent1.ObjectName == "AcDbBlockReference" && ent1.Layer.Contains("_tryskacze"))
                            {
                                blockRef = ss.Item(i) as AcadBlockReference;
                                // The block type is checked only on the first pass, because later
                                // passes see only items that already passed this check.
                                if (loopCounter == 0)
                                {
                                    //check if it is a bend - remove from ss
                                    string cName = GetAllAttribs(blockRef)[DataStructure.configData.GetBlockTypeAttrib()] as string;
                                    if (cName == null || cName == string.Empty || cName != ElemetType.Sprinkler.ToString())
                                    {
                                        ents[0] = ent1;
                                        ss.RemoveItems(ents);
                                        i--;
                                        continue;
                                    }
                                }
                                r = blockRef.InsertionPoint;
                                per = GetPerpendicularPoint(start, end, r);

                                // dist starts at -1 on every pass, so the first sprinkler always
                                // becomes the current candidate. A farther one replaces it, with
                                // pe as its insertion point and intersection as its foot on the
                                // collector.
                                if (Math.Abs(GetDistance3D(r, per)) > dist)
                                {
                                    dist = Math.Abs(GetDistance3D(r, per));
                                    pe = r;
                                    intersection[0] = per[0];
                                    intersection[1] = per[1];

                                    resultline = true;
                                }
                                else
                                {
                                    // A sprinkler that is not farther is tested against the
                                    // current candidate segment, and is removed if
                                    // IntersectWithPoint reports it.
                                    if (IntersectWithPoint(intersection, pe, r))
                                    {
                                        ents[0] = ent1;
                                        ss.RemoveItems(ents);
                                        i--;
                                    }
                                }
                            }
                            else
                            {
                                ents1[0] = ent1;
                                ss.RemoveItems(ents1);
                                ss.Update();
                                i--;
                            }
                        }
                        //insert the line before analyzes another line
                        if (resultline == true)
                        {
                            ac.ActiveDocument.ModelSpace.AddLine(pe, intersection);
                            resultline = false;
                            // This scan removes items without stepping the index back, so some may
                            // be skipped. Setting resultline after any removal forces a full
                            // rescan until a pass removes nothing.
                            do
                            {
                                resultline = false;
                                for (int i = 0; i < ss.Count; i++)
                                {
                                    ent1 = ss.Item(i);
                                    if (ent1.ObjectName == "AcDbBlockReference" && ent1.Layer.Contains("_tryskacze"))
                                    {
                                        blockRef = ss.Item(i) as AcadBlockReference;

                                        if (IntersectWithPoint(intersection, pe, blockRef.InsertionPoint) == true)
                                        {
                                            ents[0] = ent1;
                                            ss.RemoveItems(ents);
                                            resultline = true;
                                        }
                                    }
                                    else
                                    {
                                        ents1[0] = ent1;
                                        ss.RemoveItems(ents1);
                                        ss.Update();
                                        resultline = true;
                                    }
                                }
                            } while (resultline == true);
                        }
                        // Resets the candidate, so the next pass searches the sprinklers that
                        // remain after this segment was drawn.
                        dist = -1;
                        pe = null;
                        loopCounter++;
                    }
                    ss.Clear();
                    ss.Delete();
                    Print("Gotowe");
                }
            }
            return true;
        }

        /// <summary>
        /// Returns an empty string when the key is missing or its value is null, because the
        /// Hashtable indexer yields null for absent keys. Otherwise it returns the value's
        /// ToString.
        /// </summary>
        public string GetAttribFromHashtable(string attribName, System.Collections.Hashtable ht)
        {
            if (ht[attribName] == null) return "";
            return ht[attribName].ToString();
        }


        /// <summary>
        /// Prints one line per vertex in the form ID-&gt;BlockName-&gt;EType-&gt;IsBend, framed by
        /// dashed separator lines.
        /// </summary>
        public void PrintVet(List<Vertices> vlist)
        {

            Print("-------------------------------------------------------");
            foreach (Vertices s in vlist)
            {
                Print(s.ID + "->" + s.BlockName + "->" + s.EType + "->" + s.IsBend);
            }
            Print("-------------------------------------------------------");
        }
    }
}
