/*
 * Finds sprinklers and lines that are not joined to the pipe network and moves them to the error
 * layer, floor by floor. It also removes matched points from loop lists. Blocks and lines are both
 * checked against the point set of the Gh graph through CheckPointExistInG. Each floor's results
 * are printed and added to errorList.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DataStructure;
using myObjects = System.Reflection;
using System.Windows.Forms;
using NLog;


namespace SynoTro
{
    public partial class commCAD : Bridge.IBridgeCAD
    {
        private void RemovePointFromList(ref List<Vertices> pointList, double x, double y)
        {
            // The break after Remove is needed, because changing the list and then continuing the
            // foreach would throw. Only the first point within 0.001 of (x, y) is removed.
            foreach (Vertices tmpV in pointList)
            {
                if (Globals.ComparePoints(tmpV.X, tmpV.Y, x, y, 0.001))
                {
                    pointList.Remove(tmpV);
                    Print("Usunięto brak łączenia");
                    break;
                }
            }
        }

        private bool CheckPointInLoopList(ref List<Vertices> pointList, double x, double y)
        {
            // Both sides are rounded to 4 decimals and then compared exactly. For example, 2.00004
            // and 2.0 match, but 2.0001 and 2.0 do not.
            double rX = Math.Round(x, 4);
            double rY = Math.Round(y, 4);
            foreach (Vertices tmpV in pointList)
            {
                if (Math.Round(tmpV.X, 4) == rX && Math.Round(tmpV.Y, 4) == rY)
                {
                    // Returning right after Remove ends the enumeration before the changed list is
                    // read again. Only one match is removed, and the result is true.
                    pointList.Remove(tmpV);
                    Print("Brak łączenia" );
                    return true;
                }
            }
            return false;
        }

        private void RemoveBlockOutsideOfInstallation(Gh gr, GcadVbaLib.GcadApplication g, string layerNameInsert)
        {
            // When CurrentSectionID is 0, nothing is checked on any floor.
            if (Globals.CurrentSectionID == 0) return;
            foreach (Floor tmpF in Globals.FloorItems.FloorList)
            {
                // Globals.H is set per floor before the floor's drawing is opened and checked.
                Globals.H = tmpF.DefaultPipelineOrdinate;
                if (tmpF.DwgFile != string.Empty) OpenFile(tmpF.DwgFile);
                // These flags are reset for each floor, so messages are reported for every floor
                // that has unjoined elements.
                bool removeBlock = false;
                bool removeLine = false;

                
                GcadVbaLib.GcadBlockReference currEnt;
                GcadVbaLib.GcadSelectionSet gsSelSetBlockOutsidePipeline = null;
                CreateLayer(configData.GetErrorLayerName(), 255, 70, 0, true);
                // -4: operator, 0: entity type, 8: layer name
                short[] filterTypes = new short[] { -4, 0, -4, -4, 8, -4 };
                object[] filterValues = new object[] { "<AND", "INSERT", "AND>", "<AND", layerNameInsert, "AND>" };
                gsSelSetBlockOutsidePipeline = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetInsertOutside");
                gsSelSetBlockOutsidePipeline.Clear();
                // Selects every INSERT entity on layerNameInsert in the active drawing, using the
                // AND-grouped filter.
                gsSelSetBlockOutsidePipeline.Select(GcadVbaLib.GcSelect.gcSelectionSetAll, null, null, filterTypes, filterValues);
                int c = gsSelSetBlockOutsidePipeline.Count;
                Print("Liczba bloków: " + c);
                for (int i = 0; i < c; i++)
                {
                    currEnt = gsSelSetBlockOutsidePipeline.Item(i) as GcadVbaLib.GcadBlockReference;
                    // Only X and Y of the insertion point are used; Z is fixed at 0.
                    Vertices tmpSpr = new Vertices(-1, currEnt.InsertionPoint[0], currEnt.InsertionPoint[1], 0,
                        g.ActiveDocument.Name);
                    if (!CheckPointExistInG(gr, tmpSpr))
                    {
                        // Blocks are moved to the error layer, not erased.
                        currEnt.Layer = configData.GetErrorLayerName();
                        removeBlock = true;
                    }
                }
                gsSelSetBlockOutsidePipeline.Clear();
                // The set is deleted after use, so the next floor can add a set under the same
                // name.
                gsSelSetBlockOutsidePipeline.Delete();

                foreach (Line tmpL in gr.LineList)
                {
                    Vertices tmpP1 = new Vertices(-1, tmpL.StartPointX, tmpL.StartPointY, 0.0,
                        g.ActiveDocument.Name, ElemetType.Other);
                    Vertices tmpP2 = new Vertices(-1, tmpL.EndPointX, tmpL.EndPointY, 0.0,
                        g.ActiveDocument.Name, ElemetType.Other);
                    // A line is flagged only when neither endpoint is in the graph. A line with
                    // one endpoint found is kept.
                    if (!CheckPointExistInG(gr, tmpP1) && !CheckPointExistInG(gr, tmpP2))
                    {
                        removeLine = true;
                        try
                        {
                            ((GcadVbaLib.GcadEntity)g.ActiveDocument.HandleToObject(tmpL.Hendl)).Layer = configData.GetErrorLayerName();
                        }
                        catch (System.Exception ex)
                        {
                            // A handle that cannot be resolved is logged, and the loop goes on
                            // with the remaining lines.
                            logger.Error(ex.Message);
                        }
                    }
                }
                if (removeLine)
                {
                    Print($"Wykryto niepołączone przewody - przeniesione na warstwę LIFEcad_spr_error");
                    
                }
                if (removeBlock)
                {
                    Print($"Wykryto niepołączone tryskacze - przeniesione na warstwę LIFEcad_spr_error");
                    
                }
                if (removeLine)
                {
                    errorList.Add($"Wykryto niepołączone przewody - przeniesione na warstwę LIFEcad_spr_error");
                }
                if (removeBlock)
                {
                    errorList.Add($"Wykryto niepołączone tryskacze - przeniesione na warstwę LIFEcad_spr_error");
                }
            }
        }



    }
}
