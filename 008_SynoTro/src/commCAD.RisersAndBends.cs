/*
 * Reads and creates riser and bend markers in the active CAD drawing through its COM interface;
 * each marker is a multileader whose content block carries attributes such as PIPE_SIZE,
 * ELEVATION, NO and BLOCK_TYPE. The readers select entities by type into a named selection set and
 * keep those whose block name holds a fixed marker prefix. They then look up the attribute
 * definition IDs in the block definition and read the values from each leader, placing it at the
 * point GetLeaderInsertPoint returns. The makers cancel any running command, load the tag block,
 * insert the symbol block and wait for the model space count to grow. They then ask for the
 * leader's end point and build a multileader whose attributes they fill. Every named selection set
 * is cleared and deleted after use, and static helpers read or write one leader attribute, pass
 * ordered points to a Gh and project a point onto a line.
 */
using System;
using System.Runtime.InteropServices;
using Bridge;
using GcadVbaLib;
using System.Threading;
using Microsoft.VisualBasic;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using NLog;
using DataStructure;
using Globals = DataStructure.Globals;
using Translator;

namespace SynoTro
{
    public partial class commCAD : IBridgeCAD
    {

        /// <summary>
        /// List of all bend leaders in drawing.
        /// </summary>
        public List<Bend> GetBends(string layerName)
        {

            // Collects the bends that pass every check; it stays empty when no active document is
            // found.
            List<Bend> lb = new List<Bend>();
            // These hold the ObjectIDs of the ELEVATION and PIPE_SIZE attribute definitions, taken
            // from the block definition and then used to read the values stored on the leader.
            long elevationId = 0;
            long diameterId = 0;

            var g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;

            if ((g != null) && (g.ActiveDocument != null))
            {
                // In the selection filter, DXF group code 0 is the entity type, so only
                // MULTILEADER entities are picked.
                short[] gCode = new short[1];
                object[] value = new object[1];
                gCode[0] = 0;
                value[0] = "MULTILEADER";

                // A named set is added here and deleted in the finally block, so the next call can
                // add the same name again.
                GcadSelectionSet objSelSet = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionMULTILEADER");

                try
                {
                objSelSet.Clear();
                // gcSelectionSetAll searches the whole drawing with the filter above, rather than
                // asking the user to pick.
                objSelSet.Select(GcSelect.gcSelectionSetAll, null, null, gCode, value);
                if (objSelSet.Count > 0)
                {
                    foreach (object obj in objSelSet)
                    {
                        var multileader = obj as GcadMLeader;

                        if (multileader != null)
                        {
                            // The layer test is a substring match, so layerName "PIPE" also
                            // accepts a leader on layer "PIPE_2", and an empty layerName accepts
                            // every layer.
                            if ((multileader.Layer.Contains(layerName) || (layerName == "")))
                            {
                                string blockName = multileader.ContentBlockName;

                                if (blockName != null)
                                {
                                    // Only leaders whose content block name contains the bend
                                    // marker prefix are treated as bends; other multileaders are
                                    // ignored.
                                    if (blockName.Contains("LIFEcad_spr_bend"))
                                    {
                                        Bend nxfb = new Bend();

                                        var verticesCnt = multileader.GetVertexCount(0);

                                        // The position is the first point where the leader crosses
                                        // itself. An empty result has fewer than two values, so
                                        // that leader is skipped.
                                        double[] ip = GetLeaderInsertPoint(g, multileader);
                                        if (ip.Length < 2) continue;
                                        nxfb.X = ip[0];
                                        nxfb.Y = ip[1];

                                        nxfb.Handle = multileader.Handle;
                                        nxfb.Dwg = g.ActiveDocument.Name;
                                        nxfb.EType = ElemetType.Bend;


                                        // The block definition is scanned, not the leader, because
                                        // GetBlockAttributeValue needs the ObjectID of the
                                        // attribute definition to find the value on this leader.
                                        foreach (GcadEntity obj2 in g.ActiveDocument.Blocks.Item(blockName))
                                        {
                                            if (obj2.ObjectName == "AcDbAttributeDefinition")
                                            {
                                                GcadAttribute attr = obj2 as GcadAttribute;
                                                try
                                                {

                                                    if (attr.TagString == "PIPE_SIZE") { diameterId = obj2.ObjectID; }
                                                    if (attr.TagString == "ELEVATION") { elevationId = obj2.ObjectID; }

                                                }
                                                catch (System.Exception exx)
                                                {

                                                    Print("LIFEcad - e1" + exx.Message);
                                                }
                                            }
                                        }
                                        try
                                        {
                                            double elev = 0;
                                            // If the text does not parse in the current culture,
                                            // elev stays 0, and the check below then treats the
                                            // bend as undefined.
                                            double.TryParse(multileader.GetBlockAttributeValue(elevationId), out elev);
                                            nxfb.Elevation = elev;
                                            nxfb.Diameter = multileader.GetBlockAttributeValue(diameterId);
                                            double dn = 0;
                                            // The "DN" prefix is removed before parsing, so "DN
                                            // 100" gives Dn 100. Text that still fails to parse
                                            // leaves Dn at 0.
                                            double.TryParse(nxfb.Diameter.Replace("DN", "").Trim(), out dn);
                                            nxfb.Dn = dn;


                                        }
                                        catch (System.Exception exxx)
                                        {

                                            Print("LIFEcad - e2" + exxx.Message);
                                        }

                                        // A bend is kept only with a non-zero elevation and a
                                        // non-empty diameter. For example, elevation "0" with
                                        // "DN50" is rejected even though 0 parsed correctly.
                                        if ((nxfb.Elevation != 0) && (nxfb.Diameter != null) && (nxfb.Diameter != string.Empty))
                                        { lb.Add(nxfb); }
                                        else
                                        {
                                            // The rejected bend is reported in errorList with its
                                            // coordinates rounded to 4 places and any comma turned
                                            // into a dot, so X 12.345678 appears as "12.3457".
                                            errorList.Add("Wykryto uskok bez zdefiniowanych parametrówX,Y: "+ Math.Round(nxfb.X,4).ToString().Replace(",",".")+","+ Math.Round(nxfb.Y, 4).ToString().Replace(",", "."));
                                        }

                                    }

                                }

                            }


                        }
                    }
                }

                }
                finally
                {
                    // The set is cleared and deleted even when reading throws, so its name never
                    // stays taken in the document.
                    objSelSet.Clear();
                    objSelSet.Delete();
                }
            }

            return lb;
        }


        /// <summary>
        /// Returns riser multileaders on any layer that have a non-empty NO attribute. An unknown
        /// or missing BLOCK_TYPE is read as Riser_UP_DOWN.
        /// </summary>
        public List<Riser> GetRisers()
        {
            List<Riser> lb = new List<Riser>();
            // These hold the ObjectIDs of the NO, SYMBOL, PIPE_SIZE and BLOCK_TYPE attribute
            // definitions in the riser's content block.
            long textId = 0;
            long symbolId = 0;
            long diameteId = 0;
            long typeId = 0;

            var g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;

            if ((g != null) && (g.ActiveDocument != null))
            {
                short[] gCode = new short[1];
                object[] value = new object[1];
                gCode[0] = 0;
                value[0] = "MULTILEADER";

                GcadSelectionSet objSelSet = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionRISER");

                try
                {
                objSelSet.Clear();
                objSelSet.Select(GcSelect.gcSelectionSetAll, null, null, gCode, value);
                if (objSelSet.Count > 0)
                {
                    foreach (object obj in objSelSet)
                    {
                        var multileader = obj as GcadMLeader;

                        if (multileader != null)
                        {
                            {
                                string blockName = multileader.ContentBlockName;

                                if (blockName != null)
                                {
                                    // No layer filter is applied here; only the block name prefix
                                    // decides which leaders count as risers.
                                    if (blockName.Contains("LIFEcad_spr_riser"))
                                    {
                                        Riser rr = new Riser();

                                        double[] ip = GetLeaderInsertPoint(g, multileader);
                                        if (ip.Length < 2) continue;
                                        rr.X = ip[0];
                                        rr.Y = ip[1];
                                        rr.Handle = multileader.Handle;
                                        rr.Dwg = g.ActiveDocument.Name;
                                        rr.Layer = multileader.Layer;

                                        // The IDs are found in the block definition because
                                        // GetBlockAttributeValue reads values by definition
                                        // ObjectID.
                                        foreach (GcadEntity obj2 in g.ActiveDocument.Blocks.Item(blockName))
                                        {
                                            if (obj2.ObjectName == "AcDbAttributeDefinition")
                                            {
                                                GcadAttribute attr = obj2 as GcadAttribute;
                                                try
                                                {

                                                    if (attr.TagString == "NO") { textId = obj2.ObjectID; }
                                                    if (attr.TagString == "SYMBOL") { symbolId = obj2.ObjectID; }
                                                    if (attr.TagString == "PIPE_SIZE") { diameteId = obj2.ObjectID; }
                                                    if (attr.TagString == "BLOCK_TYPE") { typeId = obj2.ObjectID; }

                                                }
                                                catch (System.Exception ex)
                                                {

                                                    Print("LIFEcad - e1" + ex.Message);
                                                }
                                            }
                                        }
                                        try
                                        {

                                            rr.Name = multileader.GetBlockAttributeValue(textId);
                                            rr.Symbol = multileader.GetBlockAttributeValue(symbolId);
                                            rr.Diameter = multileader.GetBlockAttributeValue(diameteId);

                                            double dn = 0; 
                                            // Parsing works as for bends: "DN 80" gives Dn 80, and
                                            // unparseable text leaves Dn at 0.
                                            double.TryParse(rr.Diameter.Replace("DN","").Trim(), out dn);
                                            rr.Dn = dn;

                                            switch (multileader.GetBlockAttributeValue(typeId))
                                            {
                                                case "Riser_UP":
                                                    rr.EType = ElemetType.Riser_UP;
                                                    break;
                                                case "Riser_DOWN":
                                                    rr.EType = ElemetType.Riser_DOWN;
                                                    break;
                                                case "Riser_UP_DOWN":
                                                    rr.EType = ElemetType.Riser_UP_DOWN;
                                                    break;
                                                default:
                                                    rr.EType = ElemetType.Riser_UP_DOWN;
                                                    break;

                                            }

                                        }
                                        catch (System.Exception ex)
                                        {

                                            Print("LIFEcad - e2" + ex.Message);
                                        }

                                        if ((rr.Name != null) && (rr.Name != string.Empty))
                                        { lb.Add(rr); }
                                    }

                                }

                            }


                        }
                    }
                }

                }
                finally
                {
                    // This always runs, so the riser selection set name is free again for
                    // MakeRiser and later calls.
                    objSelSet.Clear();
                    objSelSet.Delete();
                }
            }

            return lb;
        }

        public int GetMaxDN()
        {

            var g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            // The method returns 0 when no tag block carries a parseable size.
            int maxDn = 0;
            Hashtable AttributesOut = null;
            string pipeDn = string.Empty;

            if ((g != null) && (g.ActiveDocument != null))
            {
                short[] gCode = new short[1];
                object[] value = new object[1];
                gCode[0] = 0;
                // This filter picks only block references (INSERT), because pipe tags are plain
                // blocks and not multileaders.
                value[0] = "INSERT";

                GcadSelectionSet objSelSet = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionDN");

                try
                {
                objSelSet.Clear();
                objSelSet.Select(GcSelect.gcSelectionSetAll, null, null, gCode, value);
                if (objSelSet.Count > 0)
                {
                    Print("Proszę czekać...");
                    foreach (object obj in objSelSet)
                    {
                        var blockRef = obj as GcadBlockReference;

                        if ((blockRef != null))
                        {
                            if ((blockRef.Name.Contains("LIFEcad_spr_pipe_tag")))
                            {
                                // GetAllAttribs collects the block's attributes, and PIPE_SIZE is
                                // then taken from that table by tag.
                                AttributesOut = GetAllAttribs(blockRef);
                                pipeDn = GetAttribFromHashtable("PIPE_SIZE", AttributesOut);
                                if ((pipeDn != null)&&(pipeDn!=string.Empty))
                                {
                                    // After the "DN" prefix and the spaces are removed, "DN 150"
                                    // becomes "150". A tag such as "DN32.5" fails int.TryParse and
                                    // gives 0, so it never raises the maximum.
                                    pipeDn = pipeDn.Replace("DN", "");
                                    pipeDn = pipeDn.Trim();
                                    int dn = 0;
                                    int.TryParse(pipeDn, out dn);
                                    // The method keeps a running maximum, so tags of DN80 and
                                    // DN150 return 150.
                                    if (dn > maxDn)
                                    {
                                        maxDn = dn;
                                    }
                                }


                            }

                        }


                    }
                }

                }
                finally
                {
                    objSelSet.Clear();
                    objSelSet.Delete();
                }
            }

            return maxDn;
        }


        /// <summary>
        /// Inserts a riser symbol and then a tagged multileader pointing at it. The riser is either
        /// placed by the user through the insert command or placed directly at x, y when
        /// copyInsertPoint is set. The method returns the filled Riser, or null when the insert or
        /// the end point pick is cancelled.
        /// </summary>
        public Riser MakeRiser(string numbmerRiser, string symbolRiser, string diameterRiser, ElemetType et, string dwgRiser, string dwgTag, bool copyInsertPoint, double x, double y, string descriptionLayer)
        {
            // The leader's scale defaults to 1 and is replaced by the inserted block's
            // InsUnitsFactor once that block is found.
            double scal = 1;
            Riser r = new Riser();

            var g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            if ((g != null) && (g.ActiveDocument == null)) return null;
            // This brings the CAD window to the front, so the user's picks go to the drawing.
            Interaction.AppActivate(g.Caption);
            // Sending the escape character cancels any command still running before a new one is
            // sent.
            SendCmd("\u001B");

            double[] startPoint = new double[3];
            double[] endPoint = null;
            Print("Proszę czekać...");

            // If the tag block is not yet defined, inserting it at the origin and deleting the
            // copy loads its definition. The multileader can then name it as content.
            if (CheckBlockExist(g, dwgTag) < 0)
            { g.ActiveDocument.ModelSpace.InsertBlock(startPoint, dwgTag, 1, 1, 1, 0).Delete(); }

            // The model space count before the insert is the only signal used later to tell
            // whether the riser block was actually added.
            int TryToInsert = g.ActiveDocument.ModelSpace.Count;

            if (!copyInsertPoint)
            {
                // The path goes into a LISP string, where a backslash would be read as an escape,
                // so it is sent with forward slashes. For example, a\b.dwg becomes a/b.dwg.
                // "pause" waits for the user to pick the insertion point, and scale 1, 1 and
                // rotation 0 are fixed.
                string result = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" \"0\")\r\n", dwgRiser.Replace('\\', '/'));
                SendCmd(result);
                System.Threading.Thread.Sleep(200);
                // Each further wait happens only while nothing new has appeared, so a quick pick
                // ends the waiting early.
                if (TryToInsert == g.ActiveDocument.ModelSpace.Count) { System.Threading.Thread.Sleep(1500); }
                if (TryToInsert == g.ActiveDocument.ModelSpace.Count) { System.Threading.Thread.Sleep(1500); }
                if (TryToInsert == g.ActiveDocument.ModelSpace.Count) { System.Threading.Thread.Sleep(2500); }
                // A user slower than those waits is still picking while the insert command is
                // active.
                while (TryToInsert == g.ActiveDocument.ModelSpace.Count && Convert.ToInt32(g.ActiveDocument.GetVariable("CMDACTIVE")) != 0) { System.Threading.Thread.Sleep(200); }
            }
            else
            {
                // Scale for a riser placed at given coordinates, as for the bridge's other symbols:
                // 10 when the drawing is in mm, 0.01 when it is in m and 1 otherwise.
                double scalInserPoint = 1;
                if (Globals.DwgUnits == Units.mm) { scalInserPoint = 10; }
                if (Globals.DwgUnits == Units.m) { scalInserPoint = 0.01; }

                double[] insertPoint = new double[3] { x, y, 0 };
                // InsertBlock takes a file path directly, so here the separators are turned into
                // backslashes.
                g.ActiveDocument.ModelSpace.InsertBlock(insertPoint, dwgRiser.Replace('/', '\\'), scalInserPoint, scalInserPoint, scalInserPoint, 0);
            }




            // An unchanged count means the insert was cancelled or never finished, and nothing
            // else has been created yet.
            if (g.ActiveDocument.ModelSpace.Count == TryToInsert) { return null; }

            // LASTPOINT holds the last point entered, which here is the insertion point the user
            // just picked. With copyInsertPoint, the given coordinates are used instead.
            if (!copyInsertPoint) { startPoint = g.ActiveDocument.GetVariable("LASTPOINT"); }
            else
            {
                startPoint[0] = x;
                startPoint[1] = y;
            }
            Print(Trans.T("Określ położenie odnośnika:"));
            try
            { endPoint = g.ActiveDocument.Utility.GetPoint(Type.Missing, Type.Missing) as double[]; }
            catch (System.Exception ex) { logger.Error(ex.Message); }

            // A cancelled or failed pick leaves endPoint null. The last created entity, which is
            // the riser block just inserted, is then erased so no untagged symbol remains.
            if (endPoint == null)
            {

                Print(Trans.T("Nie wybrano punktu końcowego."));
                GcadSelectionSet lastSel = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionRISER");
                if (lastSel != null)
                {
                    lastSel.Select(GcSelect.gcSelectionSetLast);
                    lastSel.Erase();
                    lastSel.Clear();
                    lastSel.Delete();
                }

                return null;
            }
            GcadSelectionSet lastSel2 = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionRISER");
            if (lastSel2 != null)
            {
                try
                {
                // The selection of the last entity here is the riser block reference. Its
                // InsUnitsFactor is used as the leader scale so the tag matches the symbol's unit
                // scaling.
                lastSel2.Select(GcSelect.gcSelectionSetLast);

                // Get scale factor
                scal = (lastSel2.Item(0) as GcadBlockReference).InsUnitsFactor;

                }
                finally
                {
                    lastSel2.Clear();
                    lastSel2.Delete();
                }
            }

            // The leader runs from the riser's insertion point to the picked end point.
            double[] pointArray = new double[6] { startPoint[0], startPoint[1], startPoint[2], endPoint[0], endPoint[1], endPoint[2] };
            int leaderType = 0;
            // The new multileader takes the current layer, so the description layer must be set
            // before AddMLeader.
            SetActiveLayer(descriptionLayer);
            GcadMLeader obj = g.ActiveDocument.ModelSpace.AddMLeader(pointArray, out leaderType);
            // The content block is the tag file name without its extension, so "x.dwg" gives "x".
            // This is the definition loaded at the start.
            obj.ContentBlockName = Path.GetFileNameWithoutExtension(dwgTag);
            obj.ScaleFactor = scal;
            obj.Update();
            string blockName = obj.ContentBlockName;

            // The last entity is now the new multileader, so this set is used to reach it and
            // write its attributes.
            GcadSelectionSet lastSel3 = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionRISER2");
            try
            {
            if (lastSel3 != null)
            {
                lastSel3.Select(GcSelect.gcSelectionSetLast);
                if (lastSel3.Count > 0)
                {

                    string sd = lastSel3.Item(0).EntityName;
                    GcadMLeader multileader = lastSel3.Item(0) as GcadMLeader;

                    // The returned Riser takes the insertion point, not the leader end, as its
                    // position.
                    r.X = startPoint[0];
                    r.Y = startPoint[1];
                    r.Handle = multileader.Handle;
                    r.Dwg = g.ActiveDocument.Name;
                    r.Name = numbmerRiser;
                    r.Symbol = symbolRiser;
                    r.Diameter = diameterRiser;
                    r.EType = et;
                    // Each attribute definition in the tag block is matched by tag, and its value
                    // is written on the leader. Tags not listed here keep their defaults.
                    foreach (GcadEntity obj2 in g.ActiveDocument.Blocks.Item(blockName))
                    {
                        if (obj2.ObjectName == "AcDbAttributeDefinition")
                        {
                            GcadAttribute attr = obj2 as GcadAttribute;

                            // The ID attribute of a riser always gets the fixed text "6000".
                            if ((obj2 as GcadAttribute).TagString == "ID") { multileader.SetBlockAttributeValue(obj2.ObjectID, "6000"); }
                            if (attr.TagString == "NO") { multileader.SetBlockAttributeValue(obj2.ObjectID, numbmerRiser); }
                            if (attr.TagString == "SYMBOL") { multileader.SetBlockAttributeValue(obj2.ObjectID, symbolRiser); }
                            if (attr.TagString == "PIPE_SIZE") { multileader.SetBlockAttributeValue(obj2.ObjectID, diameterRiser); }
                            // BLOCK_TYPE gets the enum name, such as Riser_UP, which GetRisers maps
                            // back; it reads any other value as Riser_UP_DOWN.
                            if (attr.TagString == "BLOCK_TYPE") { multileader.SetBlockAttributeValue(obj2.ObjectID, et.ToString()); }

                            // Update runs after each attribute definition, so the leader shows the
                            // values written so far.
                            multileader.Update();
                        }
                    }
                }
            }

            }
            finally
            {
                lastSel3.Clear();
                lastSel3.Delete();
            }


            // A final escape clears any command or prompt still pending in the CAD window.
            SendCmd("\u001B");

            return r;
        }

        /// <summary>
        /// Inserts a bend symbol by user picks and then a multileader tag pointing at it. The steps
        /// match MakeRiser, except that the insert command also pauses for the rotation and the
        /// symbol is always placed by the user. The method returns the filled Bend, or null on
        /// cancel.
        /// </summary>
        public Bend MakeBend(string elevationBend, string diameterBend, ElemetType et, string dwgBend, string dwgTag, string descriptionLayer)
        {
            double scal = 1;
            Bend r = new Bend();

            var g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            if ((g != null) && (g.ActiveDocument == null)) return null;
            Interaction.AppActivate(g.Caption);
            SendCmd("\u001B");

            double[] startPoint = new double[3];
            double[] endPoint = null;
            Print("Proszę czekać...");

            if (CheckBlockExist(g, dwgTag) < 0)
            { g.ActiveDocument.ModelSpace.InsertBlock(startPoint, dwgTag, 1, 1, 1, 0).Delete(); }

            int TryToInsert = g.ActiveDocument.ModelSpace.Count;

            // Unlike the riser insert, the final "pause" lets the user choose the rotation, and
            // the scale stays 1, 1.
            string insertBend = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" pause)\r\n", dwgBend.Replace('\\', '/'));
            SendCmd(insertBend);
            // SendCmd returns before the user has finished the insert, so the code waits about
            // 5.7 s in total (200+1500+1500+2500 ms) while watching for the model space count to
            // grow, and then for as long as the insert command is still active. If the count has
            // not changed by then, the insert is taken as cancelled.
            System.Threading.Thread.Sleep(200);
            if (TryToInsert == g.ActiveDocument.ModelSpace.Count) { System.Threading.Thread.Sleep(1500); }
            if (TryToInsert == g.ActiveDocument.ModelSpace.Count) { System.Threading.Thread.Sleep(1500); }
            if (TryToInsert == g.ActiveDocument.ModelSpace.Count) { System.Threading.Thread.Sleep(2500); }
            while (TryToInsert == g.ActiveDocument.ModelSpace.Count && Convert.ToInt32(g.ActiveDocument.GetVariable("CMDACTIVE")) != 0) { System.Threading.Thread.Sleep(200); }




            // An unchanged model space count means the bend insert did not happen, so no leader is
            // created.
            if (g.ActiveDocument.ModelSpace.Count == TryToInsert) { return null; }

            startPoint = g.ActiveDocument.GetVariable("LASTPOINT");
            Print(Trans.T("Określ położenie odnośnika:"));
            try
            { endPoint = g.ActiveDocument.Utility.GetPoint(Type.Missing, Type.Missing) as double[]; }
            catch (System.Exception ex) { logger.Error(ex.Message); }

            if (endPoint == null)
            {

                Print(Trans.T("Nie wybrano punktu końcowego."));
                // Without an end point, the just-inserted bend block is erased and the method
                // returns null.
                GcadSelectionSet lastSel = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionBEND");
                if (lastSel != null)
                {
                    lastSel.Select(GcSelect.gcSelectionSetLast);
                    lastSel.Erase();
                    lastSel.Clear();
                    lastSel.Delete();
                }

                return null;
            }
            // The last entity is the bend block, and its InsUnitsFactor becomes the leader scale.
            GcadSelectionSet lastSel2 = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionBEND2");
            if (lastSel2 != null)
            {
                try
                {
                lastSel2.Select(GcSelect.gcSelectionSetLast);

                // Get scale factor
                scal = (lastSel2.Item(0) as GcadBlockReference).InsUnitsFactor;

                }
                finally
                {
                    lastSel2.Clear();
                    lastSel2.Delete();
                }
            }

            double[] pointArray = new double[6] { startPoint[0], startPoint[1], startPoint[2], endPoint[0], endPoint[1], endPoint[2] };
            int leaderType = 0;
            SetActiveLayer(descriptionLayer);
            // The multileader runs from the bend's insertion point to the picked point, on the
            // description layer set just before.
            GcadMLeader obj = g.ActiveDocument.ModelSpace.AddMLeader(pointArray, out leaderType);
            obj.ContentBlockName = Path.GetFileNameWithoutExtension(dwgTag);
            string blockName = obj.ContentBlockName;
            obj.ScaleFactor = scal;
            obj.Update();
            GcadSelectionSet lastSel3 = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionBEND2");
            try
            {
            if (lastSel3 != null)
            {
                lastSel3.Select(GcSelect.gcSelectionSetLast);
                if (lastSel3.Count > 0)
                {
                    GcadMLeader multileader = lastSel3.Item(0) as GcadMLeader;

                    r.X = startPoint[0];
                    r.Y = startPoint[1];
                    r.Handle = multileader.Handle;
                    r.Dwg = g.ActiveDocument.Name;
                    r.Name = elevationBend;
                    r.Diameter = diameterBend;
                    r.EType = et;
                    foreach (GcadEntity obj2 in g.ActiveDocument.Blocks.Item(blockName))
                    {
                        if (obj2.ObjectName == "AcDbAttributeDefinition")
                        {
                            GcadAttribute attr = obj2 as GcadAttribute;
                            // The ID attribute of a bend always gets the fixed text "8000".
                            if ((obj2 as GcadAttribute).TagString == "ID") { multileader.SetBlockAttributeValue(obj2.ObjectID, "8000"); }
                            if (attr.TagString == "ELEVATION") { multileader.SetBlockAttributeValue(obj2.ObjectID, elevationBend); }
                            // The diameter is passed without a prefix and stored as "DN" plus the
                            // value, so "100" is written as "DN100". GetBends later strips the
                            // prefix again.
                            if (attr.TagString == "PIPE_SIZE") { multileader.SetBlockAttributeValue(obj2.ObjectID, "DN" + diameterBend); }
                            if (attr.TagString == "BLOCK_TYPE") { multileader.SetBlockAttributeValue(obj2.ObjectID, et.ToString()); }

                            multileader.Update();
                        }
                    }
                }
            }

            }
            finally
            {
                lastSel3.Clear();
                lastSel3.Delete();
            }


            SendCmd("\u001B");

            // In the returned Bend, the elevation text is held in Name and the unprefixed diameter
            // in Diameter.
            return r;
        }



        /// <summary>
        /// Writes attribVal to the first attribute definition in the leader's content block whose
        /// tag equals attribName. It returns true on a match and false when no definition has that
        /// tag.
        /// </summary>
        static bool SetLeaderAttrib(GcadApplication g, GcadMLeader obj, string attribName, string attribVal)
        {
            // The content type is set to block first, so the leader's content block name and
            // attributes apply.
            obj.ContentType = GcMLeaderContentType.acBlockContent;
            string blockName2 = obj.ContentBlockName;
            foreach (GcadEntity obj2 in g.ActiveDocument.Blocks.Item(blockName2))
            {
                if ((obj2.ObjectName == "AcDbAttributeDefinition") && ((obj2 as GcadAttribute).TagString == attribName))
                {
                    obj.SetBlockAttributeValue(obj2.ObjectID, attribVal);
                    obj.Update();
                    return true;
                }

            }
            return false;
        }

        static double[] GetLeaderInsertPoint(GcadApplication g, GcadMLeader obj)
        {

            // The arrowhead size is zeroed during the self-intersection and restored afterwards,
            // so the leader keeps its look.
            double aSize = obj.ArrowheadSize;
            obj.ArrowheadSize = 0;
            obj.Update();


            double[] startPoint = new double[3];
            // Intersecting the leader with itself returns a flat array of x, y, z triples, and
            // only the first triple is used.
            double[] endPoints = obj.IntersectWith(obj, GcExtendOption.gcExtendNone);
            obj.ArrowheadSize = aSize;
            obj.Update();

            // An empty array is returned as it is. The callers check for fewer than two values and
            // skip that leader.
            if (endPoints.Length == 0) return endPoints;

            startPoint[0] = endPoints[0];
            startPoint[1] = endPoints[1];
            startPoint[2] = endPoints[2];


            return startPoint;
        }


        /// <summary>
        /// Returns the value of the first attribute definition in the content block whose tag
        /// equals attribName, or "" when no tag matches.
        /// </summary>
        static string GetLeaderAttrib(GcadApplication g, GcadMLeader obj, string attribName)
        {
            obj.ContentType = GcMLeaderContentType.acBlockContent;
            string blockName2 = obj.ContentBlockName;
            foreach (GcadEntity obj2 in g.ActiveDocument.Blocks.Item(blockName2))
            {
                if (obj2.ObjectName == "AcDbAttributeDefinition")
                {
                    GcadAttribute attr = obj2 as GcadAttribute;
                    if (attr.TagString == attribName)
                    {
                        return obj.GetBlockAttributeValue(attr.ObjectID);
                    }
                    obj.Update();

                }

            }
            return "";
        }


        /// <summary>
        /// Sorts the points by LocalDistance and hands each neighbouring pair to gr.AddElement in
        /// both directions. A list with fewer than two points makes no calls.
        /// </summary>
        static void AddPointsToGh(Gh gr, List<Vertices> pointListOnLine)
        {
            List<Vertices> v = pointListOnLine.OrderBy(x => x.LocalDistance).ToList();

            try
            {
                for (int i = 0; i < v.Count - 1; i++)
                {
                    // In the forward pass, each point's ID gets its next neighbour. Sorted points
                    // A, B, C give A to B and B to C.
                    gr.AddElement(v[i].ID, v[i + 1]);

                }

                // In the backward pass, each point's ID gets its previous neighbour. For A, B, C
                // this gives C to B and B to A.
                for (int i = v.Count - 1; i > 0; i--)
                {
                    gr.AddElement(v[i].ID, v[i - 1]);
                }
            }
            catch (Exception e)
            {
                // Any exception from AddElement is shown in a message box and not rethrown, so the
                // remaining pairs are not added.
                MessageBox.Show(e.Message);
            }

        }


        /// <summary>
        /// Projects p onto the infinite line through p1 and p2 in the XY plane, and the Z of the
        /// result stays 0.
        /// </summary>
        static double[] GetPerpendicularPoint(double[] p1, double[] p2, double[] p)
        {

            double lenght = 0;
            double[] result = new double[3];

            // lenght is the projection parameter, the dot product of p−p1 and p2−p1 divided by the
            // squared segment length. For p1 (0,0), p2 (4,0) and p (1,3) this is 4/16 = 0.25. When
            // p1 equals p2 the divisor is zero and the coordinates come out NaN.
            lenght = (((p[0] - p1[0]) * (p2[0] - p1[0])) + ((p[1] - p1[1]) * (p2[1] - p1[1]))) / (Math.Pow(p1[0] - p2[0], 2) + Math.Pow(p1[1] - p2[1], 2));

            // The parameter walks from p1 along the segment, so 0.25 gives (1,0). Values below 0
            // or above 1 fall outside the segment.
            result[0] = p1[0] + (p2[0] - p1[0]) * lenght;
            result[1] = p1[1] + (p2[1] - p1[1]) * lenght;
            return result;
        }


    }
}
