/*
 * Reads and creates pipe-network annotations in the running AutoCAD drawing through its COM
 * interface. GetBends and GetRisers select every multileader in the drawing and keep those whose
 * content block name marks a bend or a riser. They read attribute values through the attribute
 * definitions of that block and return them as DataStructure objects, and bends that lack an
 * elevation or a size are reported in errorList instead. GetMaxDN scans plain block references for
 * pipe tags and returns the largest integer DN found. MakeRiser inserts a riser block, asks the
 * user for a leader end point and attaches a multileader whose block attributes hold the values
 * that GetRisers later reads back. Each method uses the document's PickfirstSelectionSet as a
 * scratch selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using NLog;
using System.IO;
using System.Collections;

// Autocad
using AutoCAD;

namespace TallaRio
{
    public partial class commCAD : Bridge.IBridgeCAD
    {
        /// <summary>
        /// Pobiera listę uskoków narysowanych w rysunku
        /// </summary>
        /// <param name="layerName">Warstwa</param>
        /// <returns>Lista uskoków</returns>
        public List<DataStructure.Bend> GetBends(string layerName)
        {
            // Lista uskoków
            List<DataStructure.Bend> bends = new List<DataStructure.Bend>();

            // Zmienne pomocnicze
            long objectIDPipeSize = 0, objectIDElevation = 0;
            
            // Aktualny Autocad
            AcadApplication acApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            // With no active document nothing is selected and the empty list is returned.
            if (acApp != null && acApp.ActiveDocument != null)
            {
                // The type array is left at zero, and group code 0 is the DXF code for the entity
                // type, so the filter keeps only objects whose type name matches FilterData.
                short[]                   FilterType = new System.Int16[1];
                object[]                  FilterData = new Object[1];

                FilterData[0] = "MULTILEADER";

                // The pickfirst set is reused as a scratch selection and cleared first, so objects
                // the user had already picked are not mixed into the results.
                AcadSelectionSet     selSet = acApp.ActiveDocument.PickfirstSelectionSet;
                selSet.Clear();

                // acSelectionSetAll selects across the whole drawing without asking the user, so
                // the two point arguments can be null.
                selSet.Select(AcSelect.acSelectionSetAll, null, null, FilterType, FilterData);

                if (selSet.Count > 0)
                {
                    foreach (object selectedItem in selSet)
                    {
                        AcadMLeader acadEntity = selectedItem as AcadMLeader;
                        if (acadEntity != null)
                        {
                            // The layer is matched by substring, so a layerName of PIPES also
                            // accepts a layer named PIPES_2. An empty layerName accepts every
                            // layer.
                            if (acadEntity.Layer.Contains(layerName) || layerName =="")
                            {
                                string blockName = acadEntity.ContentBlockName;
                                // Only multileaders whose content block name contains the bend
                                // marker are treated as bends, and all other multileaders are
                                // skipped.
                                if (blockName != null && blockName.Contains("LIFEcad_spr_bend"))
                                {
                                    // Uskok
                                    DataStructure.Bend bend = new DataStructure.Bend();

                                    // Wyciągnij współrzędne wstawienia uskoku
                                    dynamic point = acadEntity.GetLeaderLineVertices(0);
                                    bend.X = point[0];
                                    bend.Y = point[1];

                                    bend.Handle = acadEntity.Handle;
                                    bend.Dwg = acApp.ActiveDocument.Name;
                                    bend.EType = DataStructure.ElemetType.Bend;

                                    // Uchwyty atrybutów interesujących
                                    foreach (AcadEntity blockEntity in acApp.ActiveDocument.Blocks.Item(blockName))
                                    {
                                        // Attribute values of a multileader block are read by the
                                        // ObjectID of the matching attribute definition in the
                                        // block table record, so the definitions are walked first
                                        // to find the IDs of the wanted tags. The ID variables are
                                        // declared before the loop and keep their values from one
                                        // multileader to the next.
                                        if (blockEntity.ObjectName == "AcDbAttributeDefinition")
                                        {
                                            AcadAttribute tag = blockEntity as AcadAttribute;

                                            // A failure while reading one tag is printed, and the
                                            // walk goes on with the next definition.
                                            try
                                            {
                                                switch (tag.TagString)
                                                {
                                                    case "PIPE_SIZE":
                                                        objectIDPipeSize = blockEntity.ObjectID;
                                                        break;
                                                    case "ELEVATION":
                                                        objectIDElevation = blockEntity.ObjectID;
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                            catch (Exception e1)
                                            {
                                                Print("LIFEcad - e1" + e1.Message);
                                            }
                                        }
                                    }
                                    try
                                    {
                                        double dElevation = 0;
                                        // TryParse leaves 0 when the text does not parse, for
                                        // example when it is empty, and an elevation of 0 later
                                        // marks the bend as incomplete.
                                        double.TryParse(acadEntity.GetBlockAttributeValue(objectIDElevation), out dElevation);
                                        bend.Elevation = dElevation;
                                        
                                        bend.Diameter = acadEntity.GetBlockAttributeValue(objectIDPipeSize);
                                        double dn = 0;
                                        // Example: "DN 150" loses "DN" to become " 150", is
                                        // trimmed to "150" and parses to 150. Text without a
                                        // number gives 0.
                                        double.TryParse(bend.Diameter.Replace("DN", "").Trim(), out dn);
                                        bend.Dn= dn;
                                    }
                                    catch (Exception e2)
                                    {
                                        // An exception here leaves the remaining fields at their
                                        // defaults, so the check below rejects the bend unless
                                        // both elevation and diameter were already set.
                                        Print("LIFEcad - e2" + e2.Message);
                                    }
                                    // A bend is kept only when its elevation is non-zero and its
                                    // size is not empty. Otherwise its position goes to errorList
                                    // so the user can find it in the drawing.
                                    if (bend.Elevation != 0 && bend.Diameter != null && bend.Diameter != String.Empty)
                                    {
                                        bends.Add(bend);
                                    }
                                    else
                                    {
                                        // Coordinates are rounded to 4 places, and a comma decimal
                                        // separator from the current culture is turned into a dot.
                                        // For example, 12.345678 rounds to 12.3457 and prints as
                                        // "12.3457" even under a culture that would write
                                        // "12,3457".
                                        errorList.Add("Wykryto uskok bez zdefiniowanych parametrów"
                                                    + "X,Y: " + Math.Round(bend.X, 4).ToString().Replace(",", ".") + ","
                                                    + Math.Round(bend.Y, 4).ToString().Replace(",", "."));
                                    }
                                }
                            }
                        }
                    }
                }

                // The scratch set is cleared and deleted before the list is returned.
                selSet.Clear();
                selSet.Delete();

            }
            return bends;
        }

        /// <summary>
        /// Reads every riser multileader in the drawing, using the same attribute-ID lookup as
        /// GetBends, and returns those that have a non-empty NO attribute.
        /// </summary>
        public List<DataStructure.Riser> GetRisers()
        {
            // Lista bloków
            List<DataStructure.Riser> risers = new List<DataStructure.Riser>();

            // Zmienne pomocnicze
            long objectNo = 0, objectSymbol = 0, objectPipeSize = 0, objectBlockType = 0;

            // Aktualny Autocad
            AcadApplication acApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            if (acApp != null && acApp.ActiveDocument != null)
            {
                short[] FilterType = new System.Int16[1];
                object[] FilterData = new Object[1];

                FilterData[0] = "MULTILEADER";

                AcadSelectionSet selSet = acApp.ActiveDocument.PickfirstSelectionSet;
                selSet.Clear();

                selSet.Select(AcSelect.acSelectionSetAll, null, null, FilterType, FilterData);

                if (selSet.Count > 0)
                {
                    foreach (object selectedItem in selSet)
                    {
                        AcadMLeader acadEntity = selectedItem as AcadMLeader;
                        if (acadEntity != null)
                        {
                            // sprawdzam czy blok
                            string blockName = acadEntity.ContentBlockName;
                            // Risers are recognised by the marker in the content block name. The
                            // layer is not filtered here but is recorded on the riser.
                            if (blockName !=null && blockName.Contains("LIFEcad_spr_riser"))
                            {
                                // Instancja Bloku
                                DataStructure.Riser riser = new DataStructure.Riser();

                                // Wyciągnij współrzędne wstawienia bloku 
                                dynamic point = acadEntity.GetLeaderLineVertices(0);
                                riser.X = point[0];
                                riser.Y = point[1];

                                riser.Handle = acadEntity.Handle;
                                riser.Dwg = acApp.ActiveDocument.Name;
                                riser.Layer = acadEntity.Layer;

                                // Uchwyty atrybutów interesujących
                                foreach (AcadEntity blockEntity in acApp.ActiveDocument.Blocks.Item(blockName))
                                {
                                    if (blockEntity.ObjectName == "AcDbAttributeDefinition")
                                    {
                                        AcadAttribute tag = blockEntity as AcadAttribute;

                                        try
                                        {
                                            // Four tags are looked for. A tag missing from the
                                            // block leaves its ID at its previous value.
                                            switch (tag.TagString)
                                            {
                                                case "NO":
                                                    objectNo = blockEntity.ObjectID;
                                                    break;
                                                case "SYMBOL":
                                                    objectSymbol = blockEntity.ObjectID;
                                                    break;
                                                case "PIPE_SIZE":
                                                    objectPipeSize = blockEntity.ObjectID;
                                                    break;
                                                case "BLOCK_TYPE":
                                                    objectBlockType = blockEntity.ObjectID;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                        catch (Exception e1)
                                        {
                                            Print("LIFEcad - e1" + e1.Message);
                                        }
                                    }
                                }
                                try
                                {
                                    // Name comes from the NO attribute and decides below whether
                                    // the riser is kept.
                                    riser.Name = acadEntity.GetBlockAttributeValue(objectNo);
                                    riser.Symbol  = acadEntity.GetBlockAttributeValue(objectSymbol);
                                    riser.Diameter = acadEntity.GetBlockAttributeValue(objectPipeSize);
                                    double dn = 0;
                                    double.TryParse(riser.Diameter.Replace("DN", "").Trim(), out dn);
                                    riser.Dn = dn;


                                    // The BLOCK_TYPE text must match an ElemetType name exactly.
                                    // Any other value, including an empty one, falls back to
                                    // Riser_UP_DOWN. MakeRiser writes these names through
                                    // et.ToString().
                                    switch (acadEntity.GetBlockAttributeValue(objectBlockType))
                                    {
                                        case "Riser_UP":
                                            riser.EType = DataStructure.ElemetType.Riser_UP;
                                            break;
                                        case "Riser_DOWN":
                                            riser.EType = DataStructure.ElemetType.Riser_DOWN;
                                            break;
                                        case "Riser_UP_DOWN":
                                            riser.EType = DataStructure.ElemetType.Riser_UP_DOWN;
                                            break;
                                        default:
                                            riser.EType = DataStructure.ElemetType.Riser_UP_DOWN;
                                            break;
                                    }
                                }
                                catch (Exception e2)
                                {
                                    // An exception leaves the later fields unset, but the riser is
                                    // still kept if Name was read before the exception.
                                    Print("LIFEcad - e2" + e2.Message);
                                }
                                // A riser without a number is dropped with no errorList entry.
                                if (riser.Name != null && riser.Name != String.Empty)
                                {
                                    risers.Add(riser);
                                }
                            }
                        }
                    }
                }

                selSet.Clear();
                selSet.Delete();

            }
            return risers;
        }

        /// <summary>
        /// Finds the largest pipe size among the pipe-tag blocks as an integer. It returns 0 when
        /// there are no tags or when none of them parse.
        /// </summary>
        public int GetMaxDN()
        {
            AcadApplication acApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            
            int dnmax = 0;
            Hashtable hashtable = null;
            string dn = string.Empty;

            if (acApp != null && acApp.ActiveDocument != null)
            {
                short[] FilterType = new System.Int16[1];
                object[] FilterData = new Object[1];

                // INSERT selects block references rather than multileaders, because pipe tags are
                // plain inserted blocks.
                FilterData[0] = "INSERT";

                AcadSelectionSet selSet = acApp.ActiveDocument.PickfirstSelectionSet;
                selSet.Clear();

                selSet.Select(AcSelect.acSelectionSetAll, null, null, FilterType, FilterData);

                if (selSet.Count > 0)
                {
                    Print("Proszę czekać...");

                    foreach (object selectedItem in selSet)
                    {
                        AcadBlockReference acadEntity = selectedItem as AcadBlockReference;
                        // Tags are recognised by a substring of the block reference name.
                        if (acadEntity != null && acadEntity.Name.Contains("LIFEcad_spr_pipe_tag"))
                        {
                            // z każdego bloku wyciągamy atrybuty
                            hashtable = this.GetAllAttribs(acadEntity);
                            // PIPE_SIZE is looked up among the attributes gathered by
                            // GetAllAttribs. A null or empty result skips the block.
                            dn = this.GetAttribFromHashtable("PIPE_SIZE", hashtable);

                            if (dn != null && dn != String.Empty)
                            {
                                dn = dn.Replace("DN", "");
                                dn = dn.Trim();
                                // pobrany z atrybutu wymiar przeszukamy za największym
                                int intDn = 0;
                                // Example: tags "DN 100" and "DN150" give 100 and 150, so dnmax
                                // ends at 150. Int32.TryParse rejects decimals such as "12.5",
                                // which then count as 0 and never raise the maximum.
                                Int32.TryParse(dn, out intDn);
                                if (intDn > dnmax)
                                    dnmax = intDn;
                            }
                        }


                    }
                }

                selSet.Clear();
                selSet.Delete();

            }
            return dnmax;
        }


        /// <summary>
        /// Places a riser block either at the user's pick or at x,y, asks for the end of the
        /// leader, then builds a multileader that carries the tag block and fills in its
        /// attributes. It returns null when the insert or the pick is abandoned.
        /// </summary>
        public DataStructure.Riser MakeRiser(string numbmerRiser, string symbolRiser, string diameterRiser, DataStructure.ElemetType et, string dwgRiser, string dwgTag, bool copyInsertPoint, double x, double y, string descriptionLayer)
        {
            // Skala rysunku i bloku
            double dwgScale = 1;

            DataStructure.Riser riser = new DataStructure.Riser();
            AcadApplication acApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

            // Returns null when AutoCAD is running without an open document.
            if (acApp != null && acApp.ActiveDocument == null)
            {
                return null;
            }

            // The AutoCAD window is brought to the front by its caption, and Escape (char 27) is
            // passed to SendCmd before the commands below.
            Microsoft.VisualBasic.Interaction.AppActivate(acApp.Caption);
            this.SendCmd(((char)27).ToString());

            double[] point1 = new double[] { 0, 0, 0 };
            double[] point2 = null;
            Print("Proszę czekać...");


            // blok tagu musi być w dokumencie - pomocniczy - blok dla multileader
            if (CheckBlockExist(acApp, dwgTag) < 0)
            {
                // The tag drawing is inserted at the origin and its reference is deleted at once.
                // This leaves its block definition in the drawing, which the multileader needs as
                // content later.
                acApp.ActiveDocument.ModelSpace.InsertBlock(point1,
                                                            dwgTag,
                                                            1,
                                                            1,
                                                            1,
                                                            0).Delete();
            }
            // Zapamiętaj liczbę obiektów w przestrzeni rysunkowej Autocad przed wstawieniem
            int objectsCount = acApp.ActiveDocument.ModelSpace.Count;

            // Specjalna komenda do wstawiania bloku z linii poleceń.
            if (!copyInsertPoint)
            {
                // A LISP call to the command-line insert. Here pause waits for the user's
                // insertion point, followed by X and Y scale 1 and rotation 0. Backslashes become
                // forward slashes because a backslash is an escape character inside a LISP string.
                string commad = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" \"0\")\r\n", dwgRiser.Replace('\\', '/'));
                // This returns before the user picks, so the model space count is polled with
                // growing waits, as for a bend, and then while the insert command is active, before
                // the check below shows whether the insert finished or was cancelled.
                this.SendCmd(commad);
                System.Threading.Thread.Sleep(1500);
                // Each further wait runs only while the count has not grown, so a quick pick ends
                // the waiting early. At most 7 seconds pass before the 200 ms loop.
                if (acApp.ActiveDocument.ModelSpace.Count == objectsCount) System.Threading.Thread.Sleep(1500);
                if (acApp.ActiveDocument.ModelSpace.Count == objectsCount) System.Threading.Thread.Sleep(1500);
                if (acApp.ActiveDocument.ModelSpace.Count == objectsCount) System.Threading.Thread.Sleep(2500);
                while (acApp.ActiveDocument.ModelSpace.Count == objectsCount && Convert.ToInt32(acApp.ActiveDocument.GetVariable("CMDACTIVE")) != 0) System.Threading.Thread.Sleep(200);
            }
            else
            {
                // The riser is placed at the given x,y with z set to 0, and no prompt is shown.
                double[] basePointBlockRiser = new double[] { x, y, 0 };

                double scale = 1.0;
                // The block is scaled to the drawing units: 10 for millimetres, 0.01 for metres, 1
                // otherwise.
                if (DataStructure.Globals.DwgUnits == DataStructure.Units.mm)
                {
                    scale = 10.0;
                }
                if (DataStructure.Globals.DwgUnits == DataStructure.Units.m)
                {
                    scale = 1.0 / 100.0;
                }


                // Here the path keeps backslashes, because InsertBlock takes a Windows file path
                // rather than a LISP string.
                acApp.ActiveDocument.ModelSpace.InsertBlock(basePointBlockRiser,
                                                           dwgRiser.Replace('/','\\'),
                                                           scale,
                                                           scale,
                                                           scale,
                                                           0);

            }

            // Sprawdź czy blok został wstawiony  - jak tak to zwiększyła się liczba obiektów w przestrzeni rysunkowej
            if (acApp.ActiveDocument.ModelSpace.Count == objectsCount)
            {
                // An unchanged object count means nothing was inserted, for example because the
                // user cancelled the pick, so no leader is drawn.
                return null;
            }

            // LASTPOINT holds the last point entered in AutoCAD, which after the insert is the
            // picked insertion point.
            if (!copyInsertPoint)
            {
                // last point dla wstawionego bloku
                point1 = acApp.ActiveDocument.GetVariable("LASTPOINT");
            }
            else
            {
                // With copyInsertPoint the leader starts at the given x,y, and z keeps its initial
                // 0.
                point1[0] = x;
                point1[1] = y;
            }
            

            Print(Translator.Trans.T("Określ położenie odnośnika:"));

            try
            {
                // GetPoint waits for the user. A cancel raises an exception, which is logged and
                // leaves point2 null.
                point2 = acApp.ActiveDocument.Utility.GetPoint(Type.Missing, Type.Missing) as double[];
            }
            catch (Exception e)
            {
                logger.Error(e.Message);
            }

            if (point2 == null)
            {
                Print(Translator.Trans.T("Nie wybrano punktu końcowego."));

                // With no end point, the last added object, which is the riser block just
                // inserted, is selected and erased, so no half-built riser stays in the drawing.
                AcadSelectionSet selSetPolyline = acApp.ActiveDocument.PickfirstSelectionSet;


                if (selSetPolyline != null)
                {
                    selSetPolyline.Select(AcSelect.acSelectionSetLast);
                    selSetPolyline.Erase();

                    selSetPolyline.Clear();

                    selSetPolyline.Delete();
                }


                return null;
            }

            AcadSelectionSet selSetBloki= acApp.ActiveDocument.PickfirstSelectionSet;
            
            // Wyznacz skalę w rysunku - wymagane dla multileader
            if (selSetBloki != null)
            {
                // The last object here is the inserted riser block, and its InsUnitsFactor becomes
                // the scale of the multileader.
                selSetBloki.Select(AcSelect.acSelectionSetLast);
                dwgScale = ((AcadBlockReference)selSetBloki.Item(0)).InsUnitsFactor;

                selSetBloki.Clear();
                selSetBloki.Delete();
            }


            // Utwórz multiLeader
            double[] bend ={ point1[0], point1[1], point1[2],
                                     point2[0],point2[1], point2[2] };
            // The leader runs through two vertices, from the block insertion point to the picked
            // point.
            int idMultyLeader = 0;
            
            // SetActiveLayer is called before AddMLeader, so the leader is created with the layer
            // it makes current.
            SetActiveLayer(descriptionLayer);

            acApp.ActiveDocument.ModelSpace.AddMLeader(bend, out idMultyLeader);
          
            // Selekcja ostatniego obiektu
            AcadSelectionSet selSet = acApp.ActiveDocument.PickfirstSelectionSet;

            if (selSet != null)
            {
                // The new multileader is the last object added, so acSelectionSetLast picks it.
                selSet.Select(AcSelect.acSelectionSetLast);
                if (selSet.Count > 0)
                {
                    // Objekt multi leader
                    AcadMLeader acadEntity = selSet.Item(0) as AcadMLeader;

                    // Wyciągnij współrzędne wstawienia bloku
                    dynamic point = acadEntity.GetLeaderLineVertices(0);
                    // The stored position is leader vertex 0, the riser insertion point, which
                    // matches how GetRisers reads it back.
                    riser.X = point[0];
                    riser.Y = point[1];

                    riser.Handle = acadEntity.Handle;
                    riser.Dwg = acApp.ActiveDocument.Name;

                    // Etykieta
                    riser.Name = numbmerRiser;
                    riser.Symbol = symbolRiser;
                    riser.Diameter = diameterRiser;
                    riser.EType = et;

                    // The content type is switched to a block before a block name and attribute
                    // values are assigned to it.
                    acadEntity.ContentType = AcMLeaderContentType.acBlockContent;

                    // Ścieżka do bloku
                    acadEntity.ContentBlockName = Path.GetFileNameWithoutExtension(dwgTag);
                    
                    // Skala
                    acadEntity.ScaleFactor = dwgScale;
                    // Update redraws the leader with the new block and scale before the attributes
                    // are written.
                    acadEntity.Update();

                    // Uchwyty atrybutów
                    string blockName = acadEntity.ContentBlockName;
                    // blockName is the tag drawing's file name without its folder or extension, so
                    // tag.dwg gives tag, the block defined by the earlier insert. Its definitions
                    // are walked to find the attribute IDs.
                    foreach (AcadEntity blockEntity in acApp.ActiveDocument.Blocks.Item(blockName))
                    {
                        if (blockEntity.ObjectName == "AcDbAttributeDefinition")
                        {
                            AcadAttribute tag = blockEntity as AcadAttribute;

                            if (tag.TagString == "ID")
                            {
                                // The ID tag gets a fixed value, while the other tags receive the
                                // caller's values.
                                acadEntity.SetBlockAttributeValue(blockEntity.ObjectID, "6000");
                            }

                            if (tag.TagString == "NO")
                            {
                                acadEntity.SetBlockAttributeValue(blockEntity.ObjectID, numbmerRiser);
                            }

                            if (tag.TagString == "SYMBOL")
                            {
                                acadEntity.SetBlockAttributeValue(blockEntity.ObjectID, symbolRiser);
                            }

                            if (tag.TagString == "PIPE_SIZE")
                            {
                                acadEntity.SetBlockAttributeValue(blockEntity.ObjectID, diameterRiser);
                            }

                            if (tag.TagString == "BLOCK_TYPE")
                            {
                                // et.ToString() writes the enum member name, such as Riser_UP,
                                // which GetRisers maps back to the same ElemetType.
                                acadEntity.SetBlockAttributeValue(blockEntity.ObjectID, et.ToString());
                            }

                            // Update runs after each attribute definition, so the shown leader
                            // reflects every write.
                            acadEntity.Update();
                        }
                    }
                }

            }

            // The scratch selection is cleared and deleted before the riser is returned.
            selSet.Clear();
            selSet.Delete();

            // The returned riser holds the caller's label values together with the new leader's
            // handle and position.
            return riser;
        }
    }
}
