/*
 * Reads and creates pipe bend and riser annotations in the active CAD drawing through its COM
 * automation interface. The readers gather multileaders whose content block name marks them as a
 * bend or riser, locate each one with GetLeaderInsertPoint, and read attributes by first finding
 * the attribute definition IDs in the content block definition. GetMaxDN scans pipe tag block
 * references for the largest numeric pipe size. The creators insert a symbol block, wait for the
 * user to place it, then draw a multileader from the block's base point to a picked point and fill
 * its attributes, so the tags they write (NO, SYMBOL, PIPE_SIZE, ELEVATION, BLOCK_TYPE) are the
 * ones the readers look up. On the normal paths each named selection set is cleared and deleted
 * before returning, so the same name can be added again on a later call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridge;
using DataStructure;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using GcadVbaLib;
using NLog;
using Translator;

namespace LifeCADgscad22x64
{
    public partial class commCAD : IBridgeCAD
    {
        #region "METHODS - PUBLIC"
        /// <summary>
        /// Returns one Bend per bend multileader on a matching layer that has both an elevation and
        /// a diameter; bends lacking either are reported in errorList instead. Returns an empty
        /// list when no CAD instance or document is found.
        /// </summary>
        public List<Bend> GetBends(string layerName)
        {
            List<Bend> bends = new List<Bend>();

            // Declared outside the leader loop, so an ID found in one leader's block stays set for
            // later leaders whose block has no tag of that name.
            long DIAMETER_TAG_ID = 0;
            long ELEVATION_TAG_ID = 0;

            // Attaches to the already running CAD instance; Marshal.GetActiveObject throws a
            // COMException when none is registered, so this does not start one.
            GcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY)
       as GcadApplication;

            if (g != null && g.ActiveDocument != null)
            {
                // The filter pairs type code 0, the entity type group code, with the value
                // "MULTILEADER", so only multileaders are selected.
                short[] gcType = new short[1];
                object[] dataVal = new object[] { "MULTILEADER" };

                GcadSelectionSet set = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionMULTILEADER");
                try
                {
                set.Clear();
                // Selects from the whole drawing, not from a user pick.
                set.Select(GcSelect.gcSelectionSetAll, null, null, gcType, dataVal);

                if (set.Count > 0)
                {
                    foreach (var item in set)
                    {
                        var obj = item as GcadMLeader;
                        if (obj != null)
                        {
                            // Substring match: a layerName of "Pipes" also accepts a layer named
                            // "Pipes_2". An empty layerName accepts every layer.
                            if (obj.Layer.Contains(layerName) || layerName == "")
                            {
                                string block = obj.ContentBlockName;

                                if (block != null && block.Contains("LIFEcad_spr_bend"))
                                {
                                    Bend bend = new Bend();

                                    obj.GetVertexCount(0);

                                    // A leader whose geometry gives no point is skipped without an
                                    // error entry.
                                    double[] insertPoint = GetLeaderInsertPoint(g, obj);
                                    if (insertPoint.Length == 0) continue;

                                    bend.X = insertPoint[0];
                                    bend.Y = insertPoint[1];



                                    bend.Handle = obj.Handle;
                                    bend.Dwg = g.ActiveDocument.Name;

                                    bend.EType = ElemetType.BENDCUT;

                                    // Walks the content block definition, not the leader, because
                                    // GetBlockAttributeValue needs the ObjectID of the attribute
                                    // definition.
                                    foreach (GcadEntity item2 in g.ActiveDocument.Blocks.Item(block))
                                    {
                                        if (item2.ObjectName == "AcDbAttributeDefinition")
                                        {
                                            GcadAttribute attrib = item2 as GcadAttribute;

                                            try
                                            {
                                                if (attrib.TagString == "PIPE_SIZE")
                                                {
                                                    DIAMETER_TAG_ID = item2.ObjectID;
                                                }

                                                if (attrib.TagString == "ELEVATION")
                                                {
                                                    ELEVATION_TAG_ID = item2.ObjectID;
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                Print("LIFEcad - e1" + e.Message);
                                            }

                                        }
                                    }

                                    // A failed parse leaves 0, and any exception is only printed,
                                    // so the bend still reaches the check below with whatever
                                    // fields were set.
                                    try
                                    {
                                        double test = 0;

                                        double.TryParse(obj.GetBlockAttributeValue(ELEVATION_TAG_ID), out test);

                                        bend.Elevation = test;
                                        bend.Diameter = obj.GetBlockAttributeValue(DIAMETER_TAG_ID);

                                        double t = 0;
                                        // The diameter text keeps its "DN" prefix in Diameter
                                        // while Dn gets the number: "DN 100" becomes "100" and Dn
                                        // 100.
                                        double.TryParse(bend.Diameter.Replace("DN", "").Trim(), out t);
                                        bend.Dn = t;
                                    }
                                    catch (Exception e)
                                    {
                                        Print("LIFEcad - e2" + e.Message);
                                    }
                                    // An elevation of exactly 0 counts as undefined, the same as
                                    // an unparsable one.
                                    if (bend.Elevation != 0 && bend.Diameter != null && bend.Diameter != string.Empty)
                                    {
                                        bends.Add(bend);
                                    }
                                    else
                                    {
                                        // Coordinates are rounded to 4 places and any decimal
                                        // comma becomes a dot: X 12.345678 gives "12,3457" under a
                                        // comma culture, then "12.3457".
                                        errorList.Add("Wykryto uskok bez zdefiniowanych parametrówX,Y: " + Math.Round(bend.X, 4).ToString().Replace(",", ".") + "," + Math.Round(bend.Y, 4).ToString().Replace(",", "."));
                                    }

                                }

                            }
                        }
                    }
                }
                }
                finally
                {
                    // Deleting the set frees its name so the next Add with the same name does not
                    // collide.
                    set.Clear();
                    set.Delete();
                }
            }

            return bends;
        }

        /// <summary>
        /// Returns one Riser per riser multileader in the drawing that has a non-empty number;
        /// unlike GetBends there is no layer filter, and risers without a number are dropped
        /// silently.
        /// </summary>
        public List<Riser> GetRisers()
        {
            List<Riser> risers = new List<Riser>();

            // Like the bend IDs, these persist across leaders in the loop.
            long RISER_NUMBER_TAG_ID = 0;
            long RISER_SYMBOL_TAG_ID = 0;
            long DIAMETER_TAG_ID = 0;

            long RISER_BLOCK_TAG_ID = 0;


            GcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY)
       as GcadApplication;

            if (g != null && g.ActiveDocument != null)
            {
                short[] gcType = new short[1];
                object[] dataVal = new object[] { "MULTILEADER" };

                GcadSelectionSet set = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionRISER");
                try
                {
                set.Clear();
                set.Select(GcSelect.gcSelectionSetAll, null, null, gcType, dataVal);

                if (set.Count > 0)
                {
                    foreach (var item in set)
                    {
                        var obj = item as GcadMLeader;
                        if (obj != null)
                        {


                            string block = obj.ContentBlockName;

                            // Matched by substring, so any block whose name contains this text is
                            // read as a riser.
                            if (block != null && block.Contains("LIFEcad_spr_riser"))
                            {
                                Riser riser = new Riser();

                                double[] insertPoint = GetLeaderInsertPoint(g, obj);
                                if (insertPoint.Length == 0) continue;

                                riser.X = insertPoint[0];
                                riser.Y = insertPoint[1];

                                riser.Handle = obj.Handle;
                                riser.Dwg = g.ActiveDocument.Name;
                                // The layer is stored because no layer filter was applied during
                                // selection.
                                riser.Layer = obj.Layer;

                                foreach (GcadEntity item2 in g.ActiveDocument.Blocks.Item(block))
                                {
                                    if (item2.ObjectName == "AcDbAttributeDefinition")
                                    {
                                        GcadAttribute attrib = item2 as GcadAttribute;

                                        try
                                        {
                                            if (attrib.TagString == "NO")
                                            {
                                                RISER_NUMBER_TAG_ID = item2.ObjectID;
                                            }

                                            if (attrib.TagString == "SYMBOL")
                                            {
                                                RISER_SYMBOL_TAG_ID = item2.ObjectID;
                                            }

                                            if (attrib.TagString == "PIPE_SIZE")
                                            {
                                                DIAMETER_TAG_ID = item2.ObjectID;
                                            }

                                            if (attrib.TagString == "BLOCK_TYPE")
                                            {
                                                RISER_BLOCK_TAG_ID = item2.ObjectID;
                                            }

                                        }
                                        catch (Exception e)
                                        {
                                            Print("LIFEcad - e1" + e.Message);
                                        }

                                    }
                                }

                                // If a step throws, for example Replace on a null diameter, the
                                // fields set before it are kept, and a riser that already has a
                                // Name is still added with its EType unset by this block.
                                try
                                {
                                    riser.Name = obj.GetBlockAttributeValue(RISER_NUMBER_TAG_ID);
                                    riser.Symbol = obj.GetBlockAttributeValue(RISER_SYMBOL_TAG_ID);
                                    riser.Diameter = obj.GetBlockAttributeValue(DIAMETER_TAG_ID);

                                    double t = 0;
                                    double.TryParse(riser.Diameter.Replace("DN", "").Trim(), out t);
                                    riser.Dn = t;

                                    // Maps the text written by MakeRiser back to a type;
                                    // "Riser_UP_DOWN" and any other or empty value all become
                                    // RISERUPDOWN.
                                    switch (obj.GetBlockAttributeValue(RISER_BLOCK_TAG_ID))
                                    {
                                        case "Riser_UP":
                                            riser.EType = ElemetType.RISER;
                                            break;
                                        case "Riser_DOWN":
                                            riser.EType = ElemetType.RISERDOWN;
                                            break;
                                        case "Riser_UP_DOWN":
                                            riser.EType = ElemetType.RISERUPDOWN;
                                            break;
                                        default:
                                            riser.EType = ElemetType.RISERUPDOWN;
                                            break;
                                    }

                                }
                                catch (Exception e)
                                {
                                    Print("LIFEcad - e2" + e.Message);
                                }
                                if (riser.Name != null && riser.Name != string.Empty)
                                {
                                    risers.Add(riser);
                                }
                            }

                        }
                    }
                }
                }
                finally
                {
                    set.Clear();
                    set.Delete();
                }
            }

            return risers;
        }

        /// <summary>
        /// Returns the largest whole DN found in PIPE_SIZE of pipe tag block references, or 0 when
        /// there are none or none parse.
        /// </summary>
        public int GetMaxDN()
        {
            GcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY)
       as GcadApplication;
            int DN = 0;
            Hashtable aTable = null;
            string SIZE_STR = string.Empty;

            if (g != null && g.ActiveDocument != null)
            {
                short[] gcType = new short[1];
                // Type code 0 with "INSERT" selects block references.
                object[] dataVal = new object[] { "INSERT" };

                GcadSelectionSet set = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionDN");
                try
                {
                set.Clear();
                set.Select(GcSelect.gcSelectionSetAll, null, null, gcType, dataVal);
                if (set.Count > 0)
                {
                    Print("Proszę czekać...");
                    foreach (var item in set)
                    {
                        var obj = item as GcadBlockReference;

                        if (obj != null && obj.Name.Contains("LIFEcad_spr_pipe_tag"))
                        {

                            // Attributes are read from the reference itself, not through a
                            // definition ID as the leader readers do.
                            aTable = GetAllAttribs(obj);

                            //find the value of the attribute
                            SIZE_STR = GetAttribFromHashtable("PIPE_SIZE", aTable);

                            if (SIZE_STR != null && SIZE_STR != string.Empty)
                            {
                                // "DN 150" becomes "150" and 150; a value such as "DN80.5" fails
                                // int.TryParse, gives 0 and never raises the maximum.
                                SIZE_STR = SIZE_STR.Replace("DN", "");
                                SIZE_STR = SIZE_STR.Trim();

                                int i = 0;

                                int.TryParse(SIZE_STR, out i);

                                if (i > DN)
                                {
                                    DN = i;
                                }
                            }
                        }

                    }
                }
                }
                finally
                {
                    set.Clear();
                    set.Delete();
                }
            }

            return DN;
        }
        #endregion


        #region PUBLIC

        /// <summary>
        /// Inserts a riser block, either interactively or at (x, y), then asks for a leader end
        /// point and adds a multileader whose attributes carry the number, symbol, diameter and
        /// type. Returns null when nothing was inserted or no point was picked; on other exceptions
        /// it shows a message box and returns the Riser filled so far.
        /// </summary>
        public Riser MakeRiser(string numbmerRiser, string symbolRiser, string diameterRiser, ElemetType et, string dwgRiser, string dwgTag, bool copyInsertPoint, double x, double y, string descriptionLayer)
        {
            double unitFactor = 1;
            Riser ret = new Riser();
            GcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY)
      as GcadApplication;

            // A document-less instance makes the method return null before anything is drawn.
            if (g != null && g.ActiveDocument == null)
            {
                return null;
            }

            // Brings the CAD window to the front so the user can answer the prompts, then sends
            // Escape to cancel any running command before the scripted insert.
            Interaction.AppActivate(g.Caption);

            SendCmd("\x1B");

            try
            {
                double[] point = new double[3];
                double[] pickedPoint = null;


                Print("Proszę czekać...");
                //Check for editing block to create if not exists
                if (CheckBlockExist(g, dwgTag) < 0)
                {
                    // Inserting the tag drawing and deleting the reference at once leaves its
                    // block definition in the drawing, which the multileader later uses as content
                    // block.
                    g.ActiveDocument.ModelSpace.InsertBlock(point, dwgTag, 1, 1, 1, 0, Type.Missing).Delete();
                }

                // The entity count taken here is how the code later detects whether the user
                // actually placed the block.
                int before = g.ActiveDocument.ModelSpace.Count;

                if (copyInsertPoint == false)
                {
                    // Backslashes become forward slashes and quotes are escaped so the path
                    // survives inside the LISP string; "C:\b\r.dwg" becomes "C:/b/r.dwg". The
                    // command pauses for the insertion point, then uses scales 1 and 1 and
                    // rotation 0.
                    string chamber = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" \"0\")\r\n", dwgRiser.Replace('\\', '/').Replace("\"", "\\\""));

                    SendCmd(chamber);
                    // SendCmd returns before the user picks, so the entity count is polled as for
                    // a bend, and then for as long as the insert command is still active.
                    System.Threading.Thread.Sleep(200);
                    if (before == g.ActiveDocument.ModelSpace.Count)
                        System.Threading.Thread.Sleep(1500);

                    if (before == g.ActiveDocument.ModelSpace.Count)
                        System.Threading.Thread.Sleep(1500);

                    if (before == g.ActiveDocument.ModelSpace.Count)
                        System.Threading.Thread.Sleep(2500);

                    while (before == g.ActiveDocument.ModelSpace.Count && Convert.ToInt32(g.ActiveDocument.GetVariable("CMDACTIVE")) != 0)
                        System.Threading.Thread.Sleep(200);
                }
                else
                {
                    double scale = 1;

                    // Centimetric drawings get scale 10 and millimetric drawings get 100; any
                    // other unit uses 1.
                    if (Globals.DwgUnits == Units.Cenimetric)
                    {
                        scale = 10;
                    }

                    if (Globals.DwgUnits == Units.Milimetric)
                    {
                        scale = 100;
                    }
                    double[] _point = { x, y, 0 };

                    // This path converts slashes the other way, to backslashes, because it goes
                    // straight to InsertBlock rather than through LISP.
                    g.ActiveDocument.ModelSpace.InsertBlock(_point, dwgRiser.Replace('/', '\\'), scale, scale, scale, 0, Type.Missing);
                }

                // An unchanged count means the insert was cancelled or never finished, so no
                // leader is made.
                if (g.ActiveDocument.ModelSpace.Count == before)
                {
                    return null;
                }

                if (copyInsertPoint == false)
                {
                    //Find block base point to move "text" point to the same location
                    point = (double[])g.ActiveDocument.GetVariable("LASTPOINT");
                }
                else
                {
                    // point[2] keeps its initial 0 here.
                    point[0] = x;
                    point[1] = y;
                }
                Print(Trans.T("Określ położenie odnośnika:"));

                try
                {
                    // Without a base point there is no rubber band line; a cancelled pick throws,
                    // is logged, and leaves pickedPoint null.
                    pickedPoint = g.ActiveDocument.Utility.GetPoint(Type.Missing, Type.Missing) as double[];
                }
                catch (Exception e)
                {
                    logger.Error(e.Message);
                }


                if (pickedPoint == null)
                {
                    Print(Trans.T("Nie wybrano punktu końcowego."));
                    // The last entity is the riser block just inserted, so erasing it undoes the
                    // insert when the user gives no leader point.
                    GcadSelectionSet setCancel = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionRISER");
                    if (setCancel != null)
                    {
                        setCancel.Select(GcSelect.gcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        setCancel.Erase();
                        setCancel.Clear();
                        setCancel.Delete();
                    }
                    return null;
                }

                // The last entity is still the inserted block; its unit factor becomes the
                // leader's scale so the tag matches the block's insertion units.
                GcadSelectionSet set = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionRISER");
                if (set != null)
                {
                    try
                    {
                        set.Select(GcSelect.gcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        GcadBlockReference block = set.Item(0) as GcadBlockReference;

                        unitFactor = block.InsUnitsFactor;
                    }
                    finally
                    {
                        set.Clear();
                        set.Delete();
                    }
                }

                // The leader runs from the block base point, its arrow end, to the picked point,
                // where the content block sits.
                double[] geom = new double[6];
                //First point
                geom[0] = point[0];
                geom[1] = point[1];
                geom[2] = point[2];
                //Last (2nd)
                geom[3] = pickedPoint[0];
                geom[4] = pickedPoint[1];
                geom[5] = pickedPoint[2];

                int LeaderTypeArg = 0;

                // Makes the description layer current so AddMLeader places the new leader on it.
                SetActiveLayer(descriptionLayer);
                GcadMLeader MULTILEADER = g.ActiveDocument.ModelSpace.AddMLeader(geom, out LeaderTypeArg);

                // Uses the tag file name without folder or extension, "C:\tags\riser_tag.dwg"
                // giving "riser_tag", matching the block definition ensured at the start.
                MULTILEADER.ContentBlockName = Path.GetFileNameWithoutExtension(dwgTag);

                MULTILEADER.ScaleFactor = unitFactor;
                MULTILEADER.Update();

                string blockName = MULTILEADER.ContentBlockName;

                // Selecting the last entity again now returns the new multileader.
                set = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionRISER2");
                try
                {
                if (set != null)
                {
                    set.Select(GcSelect.gcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    if (set.Count > 0)
                    {
                        var obj = set.Item(0) as GcadMLeader;
                        // The returned position is the block base point, the first leader vertex.
                        ret.X = point[0];
                        ret.Y = point[1];
                        ret.Handle = obj.Handle;
                        ret.Dwg = g.ActiveDocument.Name;
                        ret.Name = numbmerRiser;
                        ret.Symbol = symbolRiser;
                        ret.Diameter = diameterRiser;
                        ret.EType = et;

                        // Looks up each attribute definition's ObjectID in the content block and
                        // writes the value by that ID, the same scheme GetRisers reads with.
                        foreach (GcadEntity item2 in g.ActiveDocument.Blocks.Item(blockName))
                        {
                            if (item2.ObjectName == "AcDbAttributeDefinition")
                            {
                                logger.Info("IDT " + item2.ObjectID.GetType().ToString());
                                logger.Info("ID " + item2.ObjectID.ToString());
                                GcadAttribute attrib = item2 as GcadAttribute;

                                if ((item2 as GcadAttribute).TagString == "ID")
                                {
                                    obj.SetBlockAttributeValue(item2.ObjectID, "6000");

                                }

                                if (attrib.TagString == "NO")
                                {
                                    obj.SetBlockAttributeValue(item2.ObjectID, numbmerRiser);
                                }

                                if (attrib.TagString == "SYMBOL")
                                {
                                    obj.SetBlockAttributeValue(item2.ObjectID, symbolRiser);
                                }

                                if (attrib.TagString == "PIPE_SIZE")
                                {
                                    obj.SetBlockAttributeValue(item2.ObjectID, diameterRiser);
                                }

                                if (attrib.TagString == "BLOCK_TYPE")
                                {
                                    // RISER and RISERDOWN get the names GetRisers maps back; any
                                    // other type is written as its enum name and read back as
                                    // RISERUPDOWN by the default case.
                                    obj.SetBlockAttributeValue(item2.ObjectID, et == ElemetType.RISER ? "Riser_UP" : et == ElemetType.RISERDOWN ? "Riser_DOWN" : et.ToString());
                                }

                                // Refreshes the leader after each attribute definition so the
                                // drawing shows the new values.
                                obj.Update();
                            }
                        }


                    }
                }

                }
                finally
                {
                    set.Clear();
                    set.Delete();
                }

                // Escape ends any prompt left open by the scripted insert.
                SendCmd("\x1B");
            }
            catch (Exception ex)
            {
                // Errors after the insert are shown, not rethrown, so the caller receives a Riser
                // that may be only partly filled.
                logger.Error(ex);
                MessageBox.Show(ex.Message);
            }

            return ret;
        }
        #endregion

        /// <summary>
        /// Inserts a bend block interactively, asks for a leader end point, adds a multileader and
        /// writes elevation, diameter and type into it. Returns null on cancel; unlike MakeRiser it
        /// has no outer catch, so other exceptions reach the caller.
        /// </summary>
        public Bend MakeBend(string elevationBend, string diameterBend, ElemetType et, string dwgBend, string dwgTag, string descriptionLayer)
        {
            double unitFactor = 1;
            Bend ret = new Bend();

            GcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY)
       as GcadApplication;

            if (g != null && g.ActiveDocument == null)
            {
                return null;
            }

            Interaction.AppActivate(g.Caption);

            SendCmd("\x1B");

            double[] point = new double[3];
            double[] pickedPoint = null;


            Print("Proszę czekać...");
            //Check for editing block to create if not exists
            if (CheckBlockExist(g, dwgTag) < 0)
            {
                // Inserting and deleting at once leaves the tag block definition in the drawing
                // for the leader to use.
                g.ActiveDocument.ModelSpace.InsertBlock(point, dwgTag, 1, 1, 1, 0, Type.Missing).Delete();
            }

            int before = g.ActiveDocument.ModelSpace.Count;

            // Pauses for both the insertion point and the rotation, with scales 1 and 1; the bend
            // rotation is left to the user.
            string chamber = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" pause)\r\n", dwgBend.Replace('\\', '/').Replace("\"", "\\\""));

            SendCmd(chamber);
            // SendCmd returns before the user finishes the insert, so this polls the entity count
            // with growing waits, about 5.7 s in total, and then for as long as the insert command
            // is still active. After that an unchanged count is treated as cancelled.
            System.Threading.Thread.Sleep(200);
            if (before == g.ActiveDocument.ModelSpace.Count)
                System.Threading.Thread.Sleep(1500);

            if (before == g.ActiveDocument.ModelSpace.Count)
                System.Threading.Thread.Sleep(1500);

            if (before == g.ActiveDocument.ModelSpace.Count)
                System.Threading.Thread.Sleep(2500);

            while (before == g.ActiveDocument.ModelSpace.Count && Convert.ToInt32(g.ActiveDocument.GetVariable("CMDACTIVE")) != 0)
                System.Threading.Thread.Sleep(200);

            if (g.ActiveDocument.ModelSpace.Count == before)
            {
                return null;
            }

            //Find block base point to move "text" point to the same location
            point = (double[])g.ActiveDocument.GetVariable("LASTPOINT");

            Print(Trans.T("Określ położenie odnośnika:"));

            try
            {
                // Passing the base point draws a rubber band line from the block to the cursor
                // while picking.
                pickedPoint = g.ActiveDocument.Utility.GetPoint(point, "wybierz punkt") as double[];
            }
            catch (Exception e)
            {
                logger.Error(e.Message);
            }

            if (pickedPoint == null)
            {
                Print(Trans.T("Nie wybrano punktu końcowego."));
                // Erases the last entity, the bend block just inserted, so a cancelled leader pick
                // leaves no orphan block.
                GcadSelectionSet setCancel = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionBEND");
                if (setCancel != null)
                {
                    setCancel.Select(GcSelect.gcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    setCancel.Erase();
                    setCancel.Clear();
                    setCancel.Delete();
                }
                return null;
            }

            // The block's insertion unit factor becomes the leader scale, as in MakeRiser.
            GcadSelectionSet set = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionBEND2");
            if (set != null)
            {
                try
                {
                set.Select(GcSelect.gcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                GcadBlockReference block = set.Item(0) as GcadBlockReference;

                unitFactor = block.InsUnitsFactor;

                }
                finally
                {
                    set.Clear();
                    set.Delete();
                }
            }

            double[] geom = new double[6];
            //First point
            geom[0] = point[0];
            geom[1] = point[1];
            geom[2] = point[2];
            //Last (2nd)
            geom[3] = pickedPoint[0];
            geom[4] = pickedPoint[1];
            geom[5] = pickedPoint[2];

            int LeaderTypeArg = 0;

            SetActiveLayer(descriptionLayer);
            GcadMLeader MULTILEADER = g.ActiveDocument.ModelSpace.AddMLeader(geom, out LeaderTypeArg);
            // The file name without extension must match the block definition ensured at the
            // start.
            MULTILEADER.ContentBlockName = Path.GetFileNameWithoutExtension(dwgTag);
            string blockName = MULTILEADER.ContentBlockName;

            MULTILEADER.ScaleFactor = unitFactor;
            MULTILEADER.Update();

            set = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionBEND2");
            try
            {
            if (set != null)
            {
                set.Select(GcSelect.gcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                if (set.Count > 0)
                {
                    var obj = set.Item(0) as GcadMLeader;

                    ret.X = point[0];
                    ret.Y = point[1];
                    ret.Handle = obj.Handle;
                    ret.Dwg = g.ActiveDocument.Name;
                    // Name holds the elevation text for a bend.
                    ret.Name = elevationBend;
                    ret.Diameter = diameterBend;
                    ret.EType = et;
                    foreach (GcadEntity item2 in g.ActiveDocument.Blocks.Item(blockName))
                    {
                        if (item2.ObjectName == "AcDbAttributeDefinition")
                        {
                            GcadAttribute attrib = item2 as GcadAttribute;

                            if ((item2 as GcadAttribute).TagString == "ID")
                            {
                                // Bends get ID "8000" where risers get "6000".
                                obj.SetBlockAttributeValue(item2.ObjectID, "8000");
                            }

                            if (attrib.TagString == "ELEVATION")
                            {
                                obj.SetBlockAttributeValue(item2.ObjectID, elevationBend);
                            }

                            if (attrib.TagString == "PIPE_SIZE")
                            {
                                // The "DN" prefix is added here, so diameterBend "100" is stored
                                // as "DN100", which GetBends strips back to Dn 100.
                                obj.SetBlockAttributeValue(item2.ObjectID, "DN" + diameterBend);
                            }

                            if (attrib.TagString == "BLOCK_TYPE")
                            {
                                // Written as the enum name, with no mapping as risers have.
                                obj.SetBlockAttributeValue(item2.ObjectID, et.ToString());
                            }

                            obj.Update();
                        }
                    }
                }
            }

            }
            finally
            {
                set.Clear();
                set.Delete();
            }

            SendCmd("\x1B");

            return ret;
        }

        /// <summary>
        /// Switches the leader to block content, then writes attribVal into the first attribute
        /// definition whose tag equals attribName. Returns false when the content block has no such
        /// tag.
        /// </summary>
        private static bool SetLeaderAttrib(GcadApplication g, GcadMLeader obj, string attribName, string attribVal)
        {
            obj.ContentType = GcMLeaderContentType.acBlockContent;
            string blockName = obj.ContentBlockName;

            foreach (GcadEntity item in g.ActiveDocument.Blocks.Item(blockName))
            {
                if (item.ObjectName == "AcDbAttributeDefinition" && (item as GcadAttribute).TagString == attribName)
                {
                    obj.SetBlockAttributeValue(item.ObjectID, attribVal);
                    obj.Update();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first point of the leader's intersection with itself as (x, y, z), or an
        /// empty array when there is none.
        /// </summary>
        private static double[] GetLeaderInsertPoint(GcadApplication g, GcadMLeader obj)
        {
            double arrowSize = obj.ArrowheadSize;
            // The arrowhead is set to 0 only for the intersection test and then restored, so the
            // leader is left as it was.
            obj.ArrowheadSize = 0;
            obj.Update();

            double[] insertPoint = new double[3];
            // gcExtendNone keeps the test to the leader's real geometry.
            double[] intersection = (double[])obj.IntersectWith(obj, GcExtendOption.gcExtendNone);

            obj.ArrowheadSize = arrowSize;
            obj.Update();

            // With no intersection the empty array is returned as is, and callers skip that
            // leader.
            if (intersection.Length == 0)
            {
                return intersection;
            }

            // Only the first three coordinates are used even when the result holds several points.
            insertPoint[0] = intersection[0];
            insertPoint[1] = intersection[1];
            insertPoint[2] = intersection[2];

            return insertPoint;
        }

        /// <summary>
        /// Switches the leader to block content and returns the value of the first attribute whose
        /// definition tag equals attribName, or "" when none matches.
        /// </summary>
        private static string GetLeaderAttrib(GcadApplication g, GcadMLeader obj, string attribName)
        {
            obj.ContentType = GcMLeaderContentType.acBlockContent;
            string blockName = obj.ContentBlockName;

            foreach (GcadEntity item in g.ActiveDocument.Blocks.Item(blockName))
            {
                if (item.ObjectName == "AcDbAttributeDefinition")
                {
                    GcadAttribute attrib = item as GcadAttribute;

                    if (attrib.TagString == attribName)
                    {
                        return obj.GetBlockAttributeValue(attrib.ObjectID);
                    }

                    obj.Update();
                }
            }

            return "";
        }

        /// <summary>
        /// Sorts the vertices by LocalDistance and calls AddElement for each neighbouring pair in
        /// both directions. For distances A 0, B 5, C 9 it adds A to B, B to C, then C to B and B
        /// to A. Lists with fewer than two items add nothing; errors are shown in a message box.
        /// </summary>
        private static void AddPointsToGh(Gh gr, List<Vertices> pointListOnLine)
        {
            List<Vertices> sorted = pointListOnLine.OrderBy(x => x.LocalDistance).ToList();

            try
            {
                for (int i = 0; i < sorted.Count - 1; i++)
                {
                    gr.AddElement(sorted[i].ID, sorted[i + 1]);
                }

                for (int i = sorted.Count - 1; i > 0; i--)
                {
                    gr.AddElement(sorted[i].ID, sorted[i - 1]);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Projects p onto the infinite line through p1 and p2 in the XY plane; Z is left at 0.
        /// Since u is not clamped, the result can lie outside the p1 to p2 segment.
        /// </summary>
        private static double[] GetPerpendicularPoint(double[] p1, double[] p2, double[] p)
        {
            double u = 0;
            double[] result = new double[3];

            // u is the dot product of (p - p1) and (p2 - p1) over the squared length of p2 - p1.
            // For p1 (0, 0), p2 (10, 0) and p (3, 4), u is 30 / 100 = 0.3, giving (3, 0). Equal p1
            // and p2 divide by zero.
            u = ((p[0] - p1[0]) * (p2[0] - p1[0]) + (p[1] - p1[1]) * (p2[1] - p1[1])) / (Math.Pow(p1[0] - p2[0], 2) + Math.Pow(p1[1] - p2[1], 2));

            result[0] = p1[0] + (p2[0] - p1[0]) * u;
            result[1] = p1[1] + (p2[1] - p1[1]) * u;

            return result;
        }
    }

}
