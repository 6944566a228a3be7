/*
 * Reads riser and bend annotations from the active CAD drawing over COM automation, and creates
 * new riser annotations. GetBends and GetRisers scan every multileader whose content block name
 * contains a marker string. They take the first leader vertex as the element position and find
 * attribute definitions by tag in the content block definition. Each definition's ObjectID is then
 * used to read that leader's attribute values into a Bend or Riser. GetMaxDN scans pipe tag block
 * references for their largest integer DN. MakeRiser inserts a riser block, asks for a leader end
 * point and adds a block-content multileader whose attributes it fills, in a form GetRisers can
 * read back.
 */
using BricscadApp;
using BricscadDb;
using Bridge;
using DataStructure;
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Translator;
using NLog;

namespace LifeCADBricscad20x64
{
    /// <summary>
    /// Klasa komunikacji z środowiskiem CAD
    /// </summary>
    public partial class commCAD : Bridge.IBridgeCAD
    {
        /// <summary>
        /// Metoda odczytuje położenie uskoków
        /// </summary>
        /// <param name="layerName">Nazwa warstwy</param>
        /// <returns>Lista uskoków</returns>
        public List<DataStructure.Bend> GetBends(string layerName)
        {
            // Stays empty when there is no application, no active document or no matching leader.
            List<Bend> bends = new List<Bend>();

            // These hold attribute definition ObjectIDs, not values. They are zero until a
            // matching tag is seen, and since they are declared outside the loop a value found for
            // one leader stays in place for the next.
            long tagPipeSize = 0;
            long tagElevation = 0;

            // The running application is taken from the COM running object table; the `as` cast
            // yields null when the object is not an AcadApplication.
            AcadApplication a = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

            if (a != null)
            {
                if (a.ActiveDocument != null)
                {
                    // The one-element short array holds DXF group code 0 (entity type), paired
                    // with the filter value "MULTILEADER", so only multileaders are selected.
                    short[] pointAsArray = new short[1];
                    object[] filterType = { "MULTILEADER" };

                    // The document's pickfirst set is reused and cleared first, so no items left
                    // from an earlier selection are processed.
                    AcadSelectionSet acSet = a.ActiveDocument.PickfirstSelectionSet as AcadSelectionSet;
                    acSet.Clear();
                    acSet.Select(AcSelect.acSelectionSetAll, null, null, pointAsArray, filterType);

                    if (acSet.Count > 0)
                    {
                        foreach (Object mleadT in acSet)
                        {
                            AcadMLeader myMLeader = mleadT as AcadMLeader;

                            if (myMLeader != null)
                            {
                                // The layer match is a substring test, so "P1" accepts both
                                // "P1_bends" and "XP1"; an empty name accepts every layer.
                                if (myMLeader.Layer.Contains(layerName) || layerName == "") //sprawdzenie czy to moja warstwa
                                {
                                    string bName = myMLeader.ContentBlockName;
                                    // ContentBlockName is checked for null before the marker test,
                                    // so leaders without block content are skipped.
                                    if (bName != null && bName.Contains("LIFEcad_spr_bend"))
                                    {
                                        Bend bend = new Bend();
                                        // The vertex array is flat (x, y, z, ...). Its first point
                                        // is the riser or bend point when the leader was built by
                                        // MakeRiser, and it is taken as the element position.
                                        var vertices = myMLeader.GetLeaderLineVertices(0);

                                        bend.X = vertices[0];
                                        bend.Y = vertices[1];

                                        bend.Handle = myMLeader.Handle;
                                        bend.Dwg = a.ActiveDocument.Name;
                                        bend.EType = DataStructure.ElemetType.bend;

                                        // GetBlockAttributeValue needs the attribute definition's
                                        // ObjectID, so the content block definition is walked to
                                        // map tag names to IDs.
                                        foreach (AcadEntity entity in a.ActiveDocument.Blocks.Item(bName))
                                        {
                                            if (entity.ObjectName == "AcDbAttributeDefinition")
                                            {
                                                AcadAttribute attrib = ((AcadAttribute)entity);

                                                try
                                                {
                                                    if (attrib.TagString == "PIPE_SIZE")
                                                        tagPipeSize = entity.ObjectID;

                                                    if (attrib.TagString == "ELEVATION")
                                                        tagElevation = entity.ObjectID;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // The "e1" prefix marks a failure while mapping
                                                    // tags, and "e2" marks a failure while reading
                                                    // values.
                                                    Print("LIFEcad - e1" + ex.Message);
                                                }
                                            }
                                        }

                                        try
                                        {
                                            double elevation = 0;
                                            // TryParse uses the current culture and leaves 0 on
                                            // failure; a zero elevation is then treated as missing
                                            // when the bend is kept or rejected.
                                            double.TryParse((myMLeader.GetBlockAttributeValue(tagElevation)), out elevation);
                                            bend.Elevation = elevation;

                                            bend.Diameter = myMLeader.GetBlockAttributeValue(tagPipeSize);

                                            double dn = 0;
                                            // "DN 100" or "DN100" becomes "100" and then 100; a
                                            // non-numeric size leaves Dn at 0 without rejecting
                                            // the bend.
                                            double.TryParse(bend.Diameter.Replace("DN", "").Trim(), out dn);

                                            bend.Dn = dn;
                                        }
                                        catch (Exception ex)
                                        {
                                            Print("LIFEcad - e2" + ex.Message);
                                        }

                                        // A bend is kept only with a non-zero elevation and a
                                        // non-empty diameter, so an elevation of exactly 0 is also
                                        // rejected. Otherwise its position is reported to
                                        // errorList, rounded to four places with commas turned to
                                        // dots; for example, X 1234,567891 is reported as
                                        // "1234.5679".
                                        if (bend.Elevation != 0d && bend.Diameter != null && bend.Diameter != string.Empty)
                                            bends.Add(bend);
                                        else
                                            errorList.Add("Wykryto uskok bez zdefiniowanych parametrówX,Y: "+Math.Round(bend.X,4).ToString().Replace(",",".")+","+ Math.Round(bend.Y, 4).ToString().Replace(",","."));
                                    }
                                }
                            }
                        }
                    }
                    // The set is cleared and deleted after each scan.
                    acSet.Clear();
                    acSet.Delete();
                }
            }
            return bends;
        }

        /// <summary>
        /// Metoda odczytuje listę pionów
        /// </summary>
        /// <returns>Lista pionów</returns>
        public List<Riser> GetRisers()
        {
            // Stays empty when there is no application, no document or no named riser leader.
            List<Riser> risers = new List<Riser>();

            // As in GetBends, these are definition ObjectIDs that carry over between leaders
            // because they are declared outside the loop.
            long tagName = 0;
            long tagSymbol = 0;
            long tagDiameter = 0;
            long tagType = 0;

            AcadApplication a = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

            if (a != null)
            {
                if (a.ActiveDocument != null)
                {
                    // The filter is the same as in GetBends: group code 0 with "MULTILEADER".
                    short[] pointAsArray = new short[1];
                    object[] filterType = { "MULTILEADER" };

                    AcadSelectionSet acSet = a.ActiveDocument.PickfirstSelectionSet as AcadSelectionSet;
                    acSet.Clear();
                    acSet.Select(AcSelect.acSelectionSetAll, null, null, pointAsArray, filterType);

                    if (acSet.Count > 0)
                    {
                        foreach (Object mleadT in acSet)
                        {
                            AcadMLeader myMLeader = mleadT as AcadMLeader;

                            if (myMLeader != null)
                            {
                                // Unlike GetBends there is no layer filter here; the leader's
                                // layer is stored on the riser instead.
                                string bName = myMLeader.ContentBlockName;
                                if (bName != null && bName.Contains("LIFEcad_spr_riser"))
                                {
                                    Riser riser = new Riser();
                                    var vertices = myMLeader.GetLeaderLineVertices(0);

                                    riser.X = vertices[0];
                                    riser.Y = vertices[1];

                                    riser.Handle = myMLeader.Handle;
                                    riser.Dwg = a.ActiveDocument.Name;
                                    riser.Layer = myMLeader.Layer;

                                    // Four tags are mapped: NO (name), SYMBOL, PIPE_SIZE and
                                    // BLOCK_TYPE.
                                    foreach (AcadEntity entity in a.ActiveDocument.Blocks.Item(bName))
                                    {
                                        if (entity.ObjectName == "AcDbAttributeDefinition")
                                        {
                                            AcadAttribute attrib = ((AcadAttribute)entity);

                                            try
                                            {
                                                if (attrib.TagString == "NO")
                                                    tagName = entity.ObjectID;

                                                if (attrib.TagString == "SYMBOL")
                                                    tagSymbol = entity.ObjectID;

                                                if (attrib.TagString == "PIPE_SIZE")
                                                    tagDiameter = entity.ObjectID;

                                                if (attrib.TagString == "BLOCK_TYPE")
                                                    tagType = entity.ObjectID;
                                            }
                                            catch (Exception ex)
                                            {
                                                Print("LIFEcad - e1" + ex.Message);
                                            }
                                        }
                                    }

                                    try
                                    {
                                        riser.Name = myMLeader.GetBlockAttributeValue(tagName);
                                        riser.Symbol = myMLeader.GetBlockAttributeValue(tagSymbol);
                                        // If the diameter value is null, the Replace below throws
                                        // and the catch skips the Dn and type steps for this
                                        // riser.
                                        riser.Diameter = myMLeader.GetBlockAttributeValue(tagDiameter);

                                        double dn = 0;
                                        // "DN 50" gives 50; an unparsable size leaves Dn at 0.
                                        double.TryParse(riser.Diameter.Replace("DN", "").Trim(), out dn);
                                        riser.Dn = dn;

                                        //dodałem ze względy na wsteczna kompatybilność
                                        switch (myMLeader.GetBlockAttributeValue(tagType))
                                        {
                                            // "Riser_UP_DOWN", an unknown value such as "riser",
                                            // and an empty value all map to the plain riser type.
                                            case "Riser_UP":
                                                riser.EType = DataStructure.ElemetType.riserUP;
                                                break;

                                            case "Riser_DOWN":
                                                riser.EType = DataStructure.ElemetType.riserDOWN;
                                                break;

                                            case "Riser_UP_DOWN":
                                                riser.EType = DataStructure.ElemetType.riser;
                                                break;

                                            default:
                                                riser.EType = DataStructure.ElemetType.riser;
                                                break;
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        Print("LIFEcad - e2" + ex.Message);
                                    }

                                    // A riser is kept only when its NO attribute is non-empty;
                                    // unnamed ones are dropped without an errorList entry.
                                    if (riser.Name != null && riser.Name != string.Empty)
                                        risers.Add(riser);
                                }
                            }
                        }
                    }
                    // The set is cleared and deleted after each scan.
                    acSet.Clear();
                    acSet.Delete();
                }
            }
            return risers;
        }
        /// <summary>
        /// Metoda wyszukuje największą średnice na projekcie
        /// </summary>
        /// <returns>Największa średnica</returns>
        public int GetMaxDN()
        {
            AcadApplication a = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            // Stays 0 when no pipe tag has a parsable size, which is also the result for an empty
            // drawing.
            int maxDn = 0;
            Hashtable attributeHT = null;
            String pipeSize = string.Empty;

            if (a != null)
            {
                if (a.ActiveDocument != null)
                {
                    short[] pointAsArray = new short[1];
                    // Group code 0 with "INSERT" selects block references only.
                    object[] filterType = { "INSERT" };

                    AcadSelectionSet acSet = a.ActiveDocument.PickfirstSelectionSet as AcadSelectionSet;
                    acSet.Clear();
                    acSet.Select(AcSelect.acSelectionSetAll, null, null, pointAsArray, filterType);

                    if (acSet.Count > 0)
                    {
                        Print("Proszę czekać...");

                        foreach (Object elet in acSet)
                        {
                            AcadBlockReference currentBlock = elet as AcadBlockReference;
                            if (currentBlock != null)
                            {
                                // A substring match on the block name, so any name containing the
                                // marker counts.
                                if (currentBlock.Name.Contains("LIFEcad_spr_pipe_tag"))
                                {
                                    attributeHT = GetAllAttribs(currentBlock);

                                    // The PIPE_SIZE value is taken from the hashtable built for
                                    // this reference.
                                    pipeSize = GetAttribFromHashtable("PIPE_SIZE", attributeHT);

                                    if (pipeSize != null && pipeSize != string.Empty)
                                    {
                                        pipeSize = pipeSize.Replace("DN", "");
                                        pipeSize = pipeSize.Trim();

                                        int intval = 0;

                                        // Integer parsing means "DN 150" gives 150, while "DN
                                        // 32.5" fails, leaves 0 and cannot raise the maximum.
                                        Int32.TryParse(pipeSize, out intval);
                                        if (intval > maxDn)
                                            maxDn = intval;
                                    }

                                }
                            }
                        }
                    }
                    // The set is cleared and deleted after the scan.
                    acSet.Clear();
                    acSet.Delete();
                }
            }

            return maxDn;
        }
        /// <summary>
        /// Metoda tworzy pion
        /// </summary>
        /// <param name="numbmerRiser">Oznaczenie</param>
        /// <param name="symbolRiser">Symbol</param>
        /// <param name="diameterRiser">Średnica</param>
        /// <param name="et">Typ</param>
        /// <param name="dwgRiser">dwg bloku pion</param>
        /// <param name="dwgTag">dwg bloku odnośnika</param>
        /// <param name="copyInsertPoint">Flaga mówiąca o tym, że należy skorzystać z referencji początkowej wstawienia elementu</param>
        /// <param name="x">Referencja X</param>
        /// <param name="y">Referencja Y</param>
        /// <returns>Dane pionu</returns>
        public Riser MakeRiser(string numbmerRiser, string symbolRiser, string diameterRiser, ElemetType et, string dwgRiser, string dwgTag, bool copyInsertPoint, double x, double y, string descriptionLayer)
        {
            // Stays 1 unless the inserted riser block is found, in which case its InsUnitsFactor
            // is used for the leader.
            double scaleFactor = 1;

            Riser riser = new Riser();

            AcadApplication a = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            if (a != null && a.ActiveDocument == null)
                return null;

            // The CAD window is brought to the front so the user can pick points in it.
            Interaction.AppActivate(a.Caption);

            // An escape character is sent first, so the insert that follows does not start inside
            // another command.
            SendCmd("\u001B");

            double[] dPt1 = new double[3] { 0, 0, 0 };
            double[] dPt2 = null;

            Print("Proszę czekać...");

            // When the tag block is not yet defined, it is inserted from its file at the origin
            // and the reference is deleted. This leaves only the block definition, which is needed
            // when the leader's content block is set and its attribute definitions are walked
            // below.
            if (CheckBlockExist(a, dwgTag) < 0)
            {
                AcadBlockReference ab = a.ActiveDocument.ModelSpace.InsertBlock(dPt1, dwgTag, 1, 1, 1, 0, Type.Missing) as AcadBlockReference;
                ab.Delete();
            }

            // The model space count before insertion is the baseline for telling whether a riser
            // block was added.
            int currObjCnt = a.ActiveDocument.ModelSpace.Count;

            if (!copyInsertPoint)
            {
                // An AutoLISP insert: the block path, pause for the user's insertion point, scale
                // 1 and 1, rotation 0. Backslashes become forward slashes for the LISP string, so
                // "lib\riser.dwg" is sent as "lib/riser.dwg".
                string cmd = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" \"0\")\r\n", dwgRiser.Replace('\\', '/'));
                SendCmd(cmd);
                // SendCmd returns before the pick, so the count is polled as for a bend, and then
                // while the insert command is still active.
                System.Threading.Thread.Sleep(1500);
                // The fixed waits add up to at most 1.5 + 1.5 + 1.5 + 2.5 = 7 s, and each later
                // wait runs only while nothing has been added.
                if (a.ActiveDocument.ModelSpace.Count == currObjCnt)
                    System.Threading.Thread.Sleep(1500);
                if (a.ActiveDocument.ModelSpace.Count == currObjCnt)
                    System.Threading.Thread.Sleep(1500);
                if (a.ActiveDocument.ModelSpace.Count == currObjCnt)
                    System.Threading.Thread.Sleep(2500);
                // CMDACTIVE 0 means no command is running, so a cancelled insert ends the polling
                // with the count unchanged.
                while (a.ActiveDocument.ModelSpace.Count == currObjCnt && Convert.ToInt32(a.ActiveDocument.GetVariable("CMDACTIVE")) != 0)
                    System.Threading.Thread.Sleep(200);
            }
            else
            {
                // The block is inserted at a uniform scale of 10 for centimetres, 100 for
                // millimetres and 1 for any other unit.
                double scaleFactorMtoDwg = 1;

                if (DataStructure.Globals.DwgUnits == Units.centimetres)
                    scaleFactorMtoDwg = 10;

                if (DataStructure.Globals.DwgUnits == Units.milimeters)
                    scaleFactorMtoDwg = 100;

                double[] insPoint = new double[3] { x, y, 0 };

                // Here the path is passed to InsertBlock directly, so slashes are turned into
                // backslashes instead.
                a.ActiveDocument.ModelSpace.InsertBlock(insPoint, dwgRiser.Replace('/', '\\'), scaleFactorMtoDwg, scaleFactorMtoDwg, scaleFactorMtoDwg, 0, Type.Missing);
            }

            // No new entity, for example after a cancelled pick, means no riser was placed.
            if (a.ActiveDocument.ModelSpace.Count == currObjCnt)
                return null;

            // LASTPOINT holds the last point entered, which after the interactive insert is the
            // picked insertion point; otherwise the given x and y are used with z 0.
            if (!copyInsertPoint)
                dPt1 = a.ActiveDocument.GetVariable("LASTPOINT");
            else
            {
                dPt1[0] = x;
                dPt1[1] = y;
            }

            Print(Trans.T("Określ położenie odnośnika:"));

            try
            {
                // An exception here is logged and leaves dPt2 null, which is handled as no point
                // chosen.
                dPt2 = a.ActiveDocument.Utility.GetPoint(Type.Missing, Type.Missing) as double[];
            }
            catch (Exception e)
            {
                logger.Error(e.Message);
            }

            if (dPt2 == null)
            {
                Print(Trans.T("Nie wybrano punktu końcowego."));

                // The last created entity is the riser block just inserted; it is erased so a
                // cancelled leader pick leaves no unlabelled riser behind.
                AcadSelectionSet setLast = a.ActiveDocument.PickfirstSelectionSet as AcadSelectionSet;
                if (setLast != null)
                {
                    setLast.Select(AcSelect.acSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    setLast.Erase();
                    setLast.Clear();
                    setLast.Delete();
                }
                return null;
            }

            // The last entity is still the riser block, and its InsUnitsFactor becomes the
            // leader's scale.
            AcadSelectionSet set = a.ActiveDocument.PickfirstSelectionSet as AcadSelectionSet;
            if (set != null)
            {
                set.Select(AcSelect.acSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                scaleFactor = (set.Item(0) as AcadBlockReference).InsUnitsFactor;

                set.Clear();
                set.Delete();
            }

            //tworzenie odnośnika mlinii
            double[] vertCoord = new double[6] { dPt1[0], dPt1[1], dPt1[2], dPt2[0], dPt2[1], dPt2[2] };
            // AddMLeader reports the annotation scale index through this out value.
            int iAnnoScale = 0;            

            // The active layer is switched before the leader is added, so the leader is created on
            // the description layer. Its two points run from the riser point to the picked end
            // point.
            SetActiveLayer(descriptionLayer);
            object newBlR = a.ActiveDocument.ModelSpace.AddMLeader(vertCoord, out iAnnoScale);

            // After AddMLeader the last created entity is the new leader.
            AcadSelectionSet setTag = a.ActiveDocument.PickfirstSelectionSet as AcadSelectionSet;
            if (setTag != null)
            {
                setTag.Select(AcSelect.acSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                if (setTag.Count > 0)
                {
                    // Only the leader's own data and the passed values are set on the riser; Dn
                    // and Layer are left unset here.
                    AcadMLeader myMLeader = setTag.Item(0) as AcadMLeader;
                    var vertices = myMLeader.GetLeaderLineVertices(0);

                    riser.X = vertices[0];
                    riser.Y = vertices[1];

                    riser.Handle = myMLeader.Handle;
                    riser.Dwg = a.ActiveDocument.Name;

                    riser.Name = numbmerRiser;
                    riser.Symbol = symbolRiser;
                    riser.Diameter = diameterRiser;
                    riser.EType = et;

                    // The content becomes a block named after the tag file without folder or
                    // extension, so "tags\riser_tag.dwg" gives "riser_tag", the definition ensured
                    // earlier.
                    myMLeader.ContentType = AcMLeaderContentType.acBlockContent;
                    myMLeader.ContentBlockName = Path.GetFileNameWithoutExtension(dwgTag);

                    string contentBlockName = myMLeader.ContentBlockName;

                    // The scale is applied before the attribute values are written.
                    myMLeader.ScaleFactor = scaleFactor;
                    myMLeader.Update();

                    // Attribute values are written through the content block's definition IDs, the
                    // same tags GetRisers reads back; ID is always set to the fixed string "6000".
                    foreach (AcadEntity entity in a.ActiveDocument.Blocks.Item(contentBlockName))
                    {
                        if (entity.ObjectName == "AcDbAttributeDefinition")
                        {
                            AcadAttribute attrib = ((AcadAttribute)entity);

                            if (((AcadAttribute)entity).TagString == "ID")
                                myMLeader.SetBlockAttributeValue(entity.ObjectID, "6000");

                            if (attrib.TagString == "NO")
                                myMLeader.SetBlockAttributeValue(entity.ObjectID, numbmerRiser);

                            if (attrib.TagString == "SYMBOL")
                                myMLeader.SetBlockAttributeValue(entity.ObjectID, symbolRiser);

                            if (attrib.TagString == "PIPE_SIZE")
                                myMLeader.SetBlockAttributeValue(entity.ObjectID, diameterRiser);

                            // riserUP is written as "Riser_UP" and riserDOWN as "Riser_DOWN"; any
                            // other type is written as its enum name. For example, riser becomes
                            // "riser", which the default case in GetRisers maps back to riser.
                            if (attrib.TagString == "BLOCK_TYPE")
                                myMLeader.SetBlockAttributeValue(entity.ObjectID, et == DataStructure.ElemetType.riserUP ? "Riser_UP" : et == DataStructure.ElemetType.riserDOWN ? "Riser_DOWN" : et.ToString());

                            // Update runs after each attribute definition, so the leader shows the
                            // values set so far.
                            myMLeader.Update();
                        }
                    }
                }
            }
            // The selection set is cleared and deleted before the riser is returned.
            setTag.Clear();
            setTag.Delete();

            // The riser's position is the leader's first vertex, which is the riser insertion
            // point.
            return riser;
        }


    }
}
