/*
 * Drives a running Bricscad instance over COM to place pipe-bend symbols tagged by a block-content
 * multileader, to read and write attributes of such tags, and to draw perpendicular branch lines
 * from selected sprinkler blocks to a chosen main line. Each public method attaches to the active
 * application itself through Marshal.GetActiveObject, cancels any running command with an escape
 * keystroke, and talks to the user through Print and the command line. Entities just created are
 * found again through the drawing's last-entity selection, so nothing else may be added between a
 * creation call and that selection. GetPerpendicularPoint supplies the geometry for
 * ConnectSprinklers; the remaining helpers are small static or debug routines.
 */
namespace LifeCADBricscad20x64
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using Bridge;
    using BricscadApp;
    using BricscadDb;
    using DataStructure;
    using Microsoft.VisualBasic;
    using NLog;
    using Translator;
    using System.IO;

    public partial class commCAD : IBridgeCAD
    {
        /// <summary>
        /// Places a bend block chosen by the user and tags it with a multileader whose block
        /// content carries elevation, diameter and type attributes. Returns null when there is no
        /// document, the user inserts nothing, or no leader end point is picked. Otherwise returns
        /// a Bend filled from the leader, whose fields stay at their defaults if the leader cannot
        /// be found.
        /// </summary>
        public Bend MakeBend(string elevationBend, string diameterBend, ElemetType et, string dwgBend, string dwgTag, string descriptionLayer)
        {
            // Scale applied to the leader. It is replaced by the inserted bend's InsUnitsFactor
            // when the last entity can be read, and stays 1.0 otherwise.
            double InsUnits = 1.0;
            Bend newBend = new Bend();

            AcadApplication axApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            if ((axApp != null) && (axApp.ActiveDocument == null))
                return null;

            Interaction.AppActivate(axApp.Caption);
            // Escape cancels any command still running, so the LISP insert below starts at an idle
            // prompt.
            SendCmd("\x1b");

            double[] pt0 = new double[3];
            double[] pt1 = null;

#region Select Sprinkler

            Print("Proszę czekać...");

            // When CheckBlockExist gives a negative result, a reference of dwgTag is inserted at
            // the origin and deleted at once. This leaves the tag block's definition in the
            // drawing for the leader content set later.
            if (CheckBlockExist(axApp, dwgTag) < 0)
                axApp.ActiveDocument.ModelSpace.InsertBlock(pt0, dwgTag, 1, 1, 1, 0, Type.Missing).Delete();

            int countEntity = axApp.ActiveDocument.ModelSpace.Count;
            // The -insert sequence pauses for the insertion point, fixes X and Y scale at 1, and
            // pauses again for rotation. Backslashes become forward slashes because a backslash
            // starts an escape inside a LISP string.
            string cmdTemp = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" pause)\r\n",
                            dwgBend.Replace('\\', '/'));
            
            // The LISP insert pauses for the user's point, and SendCmd does not wait for it, so
            // the count is polled with growing sleeps, about 7 seconds, and then for as long as
            // the insert command is still active.
            SendCmd(cmdTemp);
            Thread.Sleep(1500);

            if (countEntity == axApp.ActiveDocument.ModelSpace.Count)
                Thread.Sleep(1500);
            if (countEntity == axApp.ActiveDocument.ModelSpace.Count)
                Thread.Sleep(1500);
            if (countEntity == axApp.ActiveDocument.ModelSpace.Count)
                Thread.Sleep(2500);
            while (countEntity == axApp.ActiveDocument.ModelSpace.Count && System.Convert.ToInt32(axApp.ActiveDocument.GetVariable("CMDACTIVE")) != 0)
                Thread.Sleep(200);

            // No new entity means the user cancelled.
            if (axApp.ActiveDocument.ModelSpace.Count == countEntity)
                return null;

            // After the insert, LASTPOINT holds the point the user picked, which becomes the
            // leader's arrow point.
            pt0 = axApp.ActiveDocument.GetVariable("LASTPOINT");
#endregion

            Print(Trans.T("Określ położenie odnośnika:"));

#region Get insert position

            try
            {
                // A cancelled pick throws; the exception is logged and leaves pt1 null, which is
                // handled just below.
                pt1 = axApp.ActiveDocument.Utility.GetPoint(Type.Missing, Type.Missing) as double[];
            }
            catch (Exception exc)
            {
                logger.Error(exc.Message);
            }

            if (pt1 == null)
            {
                Print(Trans.T("Nie wybrano punktu końcowego."));

                // Without an end point, the bend just inserted is still the drawing's last entity.
                // It is selected as such and erased, which undoes the insert.
                AcadSelectionSet sset = axApp.ActiveDocument.PickfirstSelectionSet as AcadSelectionSet;
                if (sset != null)
                {
                    sset.Select(AcSelect.acSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                    sset.Erase();
                    sset.Clear();
                    sset.Delete();
                }

                return null;
            }

            AcadSelectionSet set = axApp.ActiveDocument.PickfirstSelectionSet as AcadSelectionSet;
            if (set != null)
            {
                set.Select(AcSelect.acSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // The bend is still the last entity here, since the leader has not been created
                // yet, so its unit factor is read before AddMLeader changes what "last" refers to.
                InsUnits = (set.Item(0) as AcadBlockReference).InsUnitsFactor;

                set.Clear();
                set.Delete();
            }
#endregion

            // Holds two vertices: the bend insertion point first, so the first leader vertex read
            // back below is the bend position, and then the user's second point.
            double[] lineCoord = new double[] { pt0[0], pt0[1], pt0[2], pt1[0], pt1[1], pt1[2] };
            int leaderId = 0;

            // The description layer is made current before creation so the leader lands on it.
            SetActiveLayer(descriptionLayer);

            axApp.ActiveDocument.ModelSpace.AddMLeader(lineCoord, out leaderId);

            // The new leader is found again as the last entity. Its handle and first vertex
            // identify the bend for later lookups.
            AcadSelectionSet newObj = axApp.ActiveDocument.PickfirstSelectionSet as AcadSelectionSet;
            if (newObj != null)
            {
                newObj.Select(AcSelect.acSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                if (newObj.Count > 0)
                {
                    AcadMLeader leader = newObj.Item(0) as AcadMLeader;
                    dynamic arrowPos = leader.GetLeaderLineVertices(0);
                    newBend.X = arrowPos[0];
                    newBend.Y = arrowPos[1];

                    newBend.Handle = leader.Handle;
                    newBend.Dwg = axApp.ActiveDocument.Name;
                    newBend.Name = elevationBend;
                    newBend.Diameter = diameterBend;
                    newBend.EType = et;

                    // Switched to block content so the block name and attribute values below
                    // apply.
                    leader.ContentType = AcMLeaderContentType.acBlockContent;

#region Set attributes

                    // The block name is the file name of dwgTag without folder or extension,
                    // matching the definition loaded above; for example, a path ending in Tag.dwg
                    // gives Tag.
                    leader.ContentBlockName = Path.GetFileNameWithoutExtension(dwgTag);
                    string blockName = leader.ContentBlockName;

                    leader.ScaleFactor = InsUnits;
                    leader.Update();

                    // Attribute values are set through the content block's definition entities.
                    // Each AcDbAttributeDefinition's ObjectID addresses the matching attribute in
                    // the leader, matched by tag string, and tags not listed here keep their
                    // defaults.
                    foreach (AcadEntity ent in axApp.ActiveDocument.Blocks.Item(blockName))
                    {
                        if (ent.ObjectName == "AcDbAttributeDefinition") // sprawdź, czy element jest atrybutem
                        {
                            AcadAttribute attrib = ent as AcadAttribute; // zrzutuj na typ atrybutu

                            if ((ent as AcadAttribute).TagString == "ID") // sprawdź czy atrybut ma odpowiednią nazwę
                                leader.SetBlockAttributeValue(ent.ObjectID, "8000");

                            if (attrib.TagString == "ELEVATION") // sprawdź czy atrybut ma odpowiednią nazwę
                                leader.SetBlockAttributeValue(ent.ObjectID, elevationBend);

                            // PIPE_SIZE gets a DN prefix, so a diameter of "50" is stored as
                            // "DN50".
                            if (attrib.TagString == "PIPE_SIZE") // sprawdź czy atrybut ma odpowiednią nazwę
                                leader.SetBlockAttributeValue(ent.ObjectID, "DN" + diameterBend);

                            // Stores the enum member name, for example Sprinkler, which is the
                            // text ConnectSprinklers compares with when it checks the block-type
                            // attribute.
                            if (attrib.TagString == "BLOCK_TYPE") // sprawdź czy atrybut ma odpowiednią nazwę
                                leader.SetBlockAttributeValue(ent.ObjectID, et.ToString());

                            leader.Update();
                        }
                    }
#endregion
                }
            }
            
            // The selection set is cleared and deleted before returning, so it does not remain in
            // the document.
            newObj.Clear();
            newObj.Delete();
            return newBend;
        }

        /// <summary>
        /// Writes attribVal into the first attribute definition of the leader's content block whose
        /// tag equals attribName. Returns true after the first match and false when no tag matches.
        /// The content type is set to block on every call, even when nothing matches.
        /// </summary>
        private static bool SetLeaderAttrib(AcadApplication axApp, AcadMLeader obj, string attribName, string attribVal)
        {
            obj.ContentType = AcMLeaderContentType.acBlockContent;
            string blockName = obj.ContentBlockName;

            foreach (AcadEntity ent in axApp.ActiveDocument.Blocks.Item(blockName))
            {
                if (ent.ObjectName == "AcDbAttributeDefinition")//sprawdz czy jest atrybutem
                    if ((ent as AcadAttribute).TagString == attribName)
                    {
                        obj.SetBlockAttributeValue(ent.ObjectID, attribVal);
                        obj.Update();
                        return true;
                    }
            }
            return false;
        }

        private static double[] GetLeaderInsertPoint(AcadApplication axApp, AcadMLeader obj)
        {
            return obj.GetLeaderLineVertices(0);
        }

        /// <summary>
        /// Reads an attribute value from the leader by tag, walking the content block's definitions
        /// the same way SetLeaderAttrib does. Returns an empty string when no definition has that
        /// tag.
        /// </summary>
        private static string GetLeaderAttrib(AcadApplication axApp, AcadMLeader obj, string attribName)
        {
            obj.ContentType = AcMLeaderContentType.acBlockContent;
            string blockName = obj.ContentBlockName;

            foreach (AcadEntity ent in axApp.ActiveDocument.Blocks.Item(blockName))
            {
                if (ent.ObjectName == "AcDbAttributeDefinition")//sprawdz czy jest atrybutem
                {
                    AcadAttribute attrib = ent as AcadAttribute;
                    if (attrib.TagString == attribName)
                    {
                        return obj.GetBlockAttributeValue(attrib.ObjectID);
                    }
                    else
                        obj.Update();
                }
            }
            return "";
        }

        /// <summary>
        /// Sorts the points by LocalDistance and passes each point's ID to gr.AddElement with its
        /// next neighbour, then again with its previous one, so only adjacent points are paired, in
        /// both directions. Example: distances 2, 5 and 9 for A, B and C give A-B, B-C, then C-B,
        /// B-A. Fewer than two points add nothing, and any exception is shown in a message box and
        /// skips the remaining pairs.
        /// </summary>
        private static void AddPointsToGh(Gh gr, List<Vertices> pointListOnLine)
        {
            List<Vertices> sorted = pointListOnLine.OrderBy(x => x.LocalDistance).ToList();
            try
            {
                for (int i = 0; i < sorted.Count - 1; i++)
                    gr.AddElement(sorted[i].ID, sorted[i + 1]);

                for (int i = sorted.Count - 1; i > 0; i--)
                    gr.AddElement(sorted[i].ID, sorted[i - 1]);
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Return point belonging to line
        /// </summary>
        /// <param name="p1">Point 1 on line</param>
        /// <param name="p2">Point 2 on line</param>
        /// <param name="p">Point out of line</param>
        /// <returns>Perpendicular projection of p onto the line (X and Y)</returns>
        private static double[] GetPerpendicularPoint(double[] p1, double[] p2, double[] p)
        {
            double u = 0.0;
            double[] pk = new double[3];

            // u is the projection parameter: the dot product of p-p1 with p2-p1, divided by the
            // squared length of p2-p1, using X and Y only. Example: p1=(0,0), p2=(10,0) and
            // p=(3,4) give u=30/100=0.3 and pk=(3,0). A u outside 0..1 puts pk on the extension
            // beyond an end point, and coincident p1 and p2 make the denominator zero.
            u = ((p[0] - p1[0]) * (p2[0] - p1[0]) + (p[1] - p1[1]) * (p2[1] - p1[1])) /
                    (Math.Pow(p1[0] - p2[0], 2.0) + Math.Pow(p1[1] - p2[1], 2.0));

            pk[0] = p1[0] + (p2[0] - p1[0]) * u;
            pk[1] = p1[1] + (p2[1] - p1[1]) * u;

            // pk[2] is never set, so Z is always 0.
            return pk;
        }

        /// <summary>
        /// Connect sprinklers
        /// </summary>
        public bool ConnectSprinklers()
        {
            // Lets the user pick one line as the main pipe and a set of sprinkler blocks. It then
            // repeatedly finds the remaining sprinkler farthest from the line, draws a line from
            // it to its perpendicular foot, and drops every sprinkler that IntersectWithPoint
            // places on that segment, until the selection is empty. Returns false when the pick
            // fails, is not a line, or selects nothing, and true otherwise.
            AcadApplication axApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

            double[] ptMain1 = null; 
            double[] ptMain2 = null;
            double[] ptMaxDist = null;
            double[] ptPerp = null;

            double[] ptPerpendMax = new double[3];
            double[] pt1 = null;

            AcadBlockReference spr;
            AcadEntity ent;
            AcadEntity main;

            double maxDist = -1;
            
            List<double[]> pointList = new List<double[]>();
            bool found = false;

            //
            // Wybierz główną linię
            //
            if (axApp != null && axApp.ActiveDocument != null)
            {
                SendCmd("\x1b");
                AcadSelectionSet sset;

                // A named selection set reused across all phases; each return path below clears
                // and deletes it.
                sset = axApp.ActiveDocument.SelectionSets.Add("LifeCADSSSprinklersToConnect");

                object pickedObj = new object();
                object pickedPoint = new object();

                try
                {
                    axApp.ActiveDocument.Utility.GetEntity(out pickedObj, out pickedPoint, "Wybierz kolektor do którego mają zostać podłączone tryskacze:");
                }
                catch (Exception)
                {
                    Print("Wybrano niewłaściwy obiekt.");

                    sset.Clear();
                    sset.Delete();

                    return false;
                }

                main = (AcadEntity)pickedObj;

                // Only a plain line is accepted as the main pipe; its end points define the
                // direction GetPerpendicularPoint projects onto.
                if (main.ObjectName == "AcDbLine")
                {
                    AcadLine line = main as AcadLine;

                    ptMain1 = line.StartPoint;
                    ptMain2 = line.EndPoint;
                }
                else
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    sset.Clear();
                    sset.Delete();
                    return false;
                }

                Print(Trans.T("Wybierz tryskacze do połączenia:"));
                Interaction.AppActivate(axApp.Caption);
                sset.Clear();
                sset.SelectOnScreen(Type.Missing, Type.Missing);

                if (sset.Count == 0)
                {
                    sset.Clear();
                    sset.Delete();
                    return false;
                }

                Print("Proszę czekać...");

                int iter = 0;

                // Each pass of this loop produces one branch line, and iter counts the passes.
                while (sset.Count > 0)
                {
                    for (int i = 0; i < sset.Count; i++)
                    {
                        ent = sset.Item(i);

                        // Only block references on a layer whose name contains "_tryskacze" are
                        // kept. Anything else is removed from the set, and i is stepped back
                        // because removal shifts later items down by one place.
                        if (ent.ObjectName == "AcDbBlockReference" && ent.Layer.Contains("_tryskacze"))
                        {
                            spr = sset.Item(i) as AcadBlockReference;

                            // The block-type attribute is checked only in the first pass. Blocks
                            // whose type is not Sprinkler are removed then, so later passes see
                            // only sprinklers.
                            if (iter == 0)
                            { 
                                string type = GetAllAttribs(spr)[configData.GetBlockTypeAttrib()] as string;

                                if (type == null || type == string.Empty || type != ElemetType.Sprinkler.ToString())
                                {
                                    AcadEntity[] tmpBlocks = new AcadEntity[1];
                                    tmpBlocks[0] = ent;
                                    sset.RemoveItems(tmpBlocks);
                                    i--;
                                    continue;
                                }
                            }

                            pt1 = spr.InsertionPoint;

                            ptPerp = GetPerpendicularPoint(ptMain1, ptMain2, pt1);

                            // Keeps the sprinkler with the greatest distance to its perpendicular
                            // foot. maxDist starts at -1 in each pass, so the first sprinkler
                            // always qualifies; for example, distances 3, 8 and 5 pick the second.
                            if (Math.Abs(GetDistance3D(pt1, ptPerp)) > maxDist)
                            {
                                maxDist = Math.Abs(GetDistance3D(pt1, ptPerp));
                                ptMaxDist = pt1;
                                ptPerpendMax[0] = ptPerp[0];
                                ptPerpendMax[1] = ptPerp[1];
                                found = true;
                            }
                            else if (IntersectWithPoint(ptPerpendMax, ptMaxDist, pt1))
                            {
                                // A sprinkler that does not beat the maximum, but that
                                // IntersectWithPoint places on the segment from the current
                                // farthest point to its foot, is removed right away.
                                AcadEntity[] tmpBlocks = new AcadEntity[1];
                                tmpBlocks[0] = ent;
                                sset.RemoveItems(tmpBlocks);
                                i--;
                            }
                        }
                        else
                        {
                            AcadEntity[] tmpBlocks = new AcadEntity[1];
                            tmpBlocks[0] = ent;
                            sset.RemoveItems(tmpBlocks);
                            sset.Update();
                            i--;
                        }
                    }

                    if (found)
                    {
                        // Draws the branch line from the farthest sprinkler to its foot on the
                        // main line; the foot has Z 0.
                        axApp.ActiveDocument.ModelSpace.AddLine(ptMaxDist, ptPerpendMax);
                        found = false;
                        // Sweeps repeatedly because a removal inside the for loop skips the item
                        // that follows it. The do-while ends only after a sweep removes nothing.
                        do
                        {
                            found = false;
                            for (int i = 0; i < sset.Count; i++)
                            {
                                ent = sset.Item(i);
                                if (ent.ObjectName == "AcDbBlockReference" && ent.Layer.Contains("_tryskacze"))
                                {
                                    spr = sset.Item(i) as AcadBlockReference;
                                    if (IntersectWithPoint(ptPerpendMax, ptMaxDist, spr.InsertionPoint) == true)
                                    {
                                        AcadEntity[] tmpBlocks = new AcadEntity[1];
                                        tmpBlocks[0] = ent;
                                        sset.RemoveItems(tmpBlocks);
                                        found = true;
                                    }
                                }
                                else
                                {
                                    AcadEntity[] tmpBlocks = new AcadEntity[1];
                                    tmpBlocks[0] = ent;
                                    sset.RemoveItems(tmpBlocks);
                                    sset.Update();
                                    found = true;
                                }
                            }
                        }
                        while (found);
                    }
                    // Reset so the next pass chooses a fresh farthest sprinkler among those left.
                    maxDist = -1;
                    ptMaxDist = null;
                    iter++;
                }
                sset.Clear();
                sset.Delete();
                Print("Gotowe");
            }
            return true;
        }

        /// <summary>
        /// Returns the value's ToString, or an empty string when the key is missing or maps to
        /// null; a Hashtable indexer returns null for a missing key.
        /// </summary>
        public string GetAttribFromHashtable(string attribName, Hashtable ht)
        {
            if (ht[attribName] == null || ht[attribName] == null)
                return "";

            return ht[attribName].ToString();
        }

        /// <summary>
        /// Debug info to print
        /// </summary>
        /// <param name="vlist">list of sprinkler vertice</param>
        public void PrintVet(List<Vertices> vlist)
        {
            // Prints one line per vertex, as ID->BlockName->EType->IsBend, between two dashed
            // lines.
            Print("-------------------------------------------------------");
            foreach (Vertices vet in vlist)
                Print(vet.ID + "->" + vet.BlockName + "->" + vet.EType + "->" + vet.IsBend);
            Print("-------------------------------------------------------");
        }

    }
}
