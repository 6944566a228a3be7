/*
 * Checks the drawn installation for unconnected parts through AutoCAD's COM interface.
 * RemoveBlockOutsideOfInstallation visits each floor in Globals.FloorItems and opens its drawing.
 * On the error layer it places block inserts whose insertion point CheckPointExistInG does not
 * find in gr, and lines of gr with neither end found. It then prints and records a message in
 * errorList. The two list helpers each remove the first vertex matching given coordinates: one
 * uses ComparePoints with 0.001, the other rounds to four decimals.
 */
using System;
using System.Data;

namespace TallaRio
{
    using AutoCAD;

    using Bridge;
    using DataStructure;
    using Globals = DataStructure.Globals;
    using Microsoft.VisualBasic;

    public partial class commCAD:IBridgeCAD
    {
        private void RemovePointFromList(ref System.Collections.Generic.List<Vertices> pointList, double x, double y)
        {
            // Only the first match is removed. Returning right after Remove matters, because
            // continuing a foreach over a List it has changed throws InvalidOperationException.
            foreach (Vertices item in pointList)
            {
                if (Globals.ComparePoints(item.X, item.Y, x, y, 0.001d))
                {
                    pointList.Remove(item);
                    this.Print("Usunięto brak łączenia");

                    return;
                }
            }
        }

        private bool CheckPointInLoopList(ref System.Collections.Generic.List<Vertices> pointList, double x, double y)
        {
            foreach (Vertices item in pointList)
            {
                // Both sides are rounded to four decimals, so 1.00004 and 1.00001 match (both
                // 1.0000), while 1.00004 and 1.00006 do not (1.0000 vs 1.0001).
                if ((System.Math.Round(item.X, 4) == System.Math.Round(x, 4))
                            &&(System.Math.Round(item.Y, 4) == System.Math.Round(y, 4)))
                {
                    pointList.Remove(item);
                    this.Print("Brak łączenia");

                    return true;
                }
            }

            // Also reached for an empty list.
            return false;
        }

        private void RemoveBlockOutsideOfInstallation(Gh gr, AcadApplication acadApp, string layerNameInsert)
        {
            // With no section chosen (ID 0), no floor is checked and nothing is moved.
            if (Globals.CurrentSectionID == 0) // czy jest wybrana sekcja
            {
                return;
            }

            foreach (Floor item in Globals.FloorItems.FloorList)
            {
                // Globals.H is set per floor before any point checks for that floor.
                Globals.H = item.DefaultPipelineOrdinate;

                // An empty path skips opening, so the checks run on whatever document is already
                // active.
                if (item.DwgFile != String.Empty)
                {
                    this.OpenFile(item.DwgFile);
                }

                // The flags start false for each floor, so messages below are printed and recorded
                // once per floor that has errors.
                System.Boolean inserError = false;
                System.Boolean lineError = false;

                AcadBlockReference insert;
                AcadSelectionSet acadSelection = null;
                this.CreateLayer(configData.GetErrorLayerName(), 255, 70, 0, true);
                // DXF group code -4 brackets conditions, 0 is entity type and 8 is layer, so only
                // INSERT entities on layerNameInsert are selected.
                short[] filterType = { -4, 0, -4, -4, 8, -4 };
                object[] filterData = { "<AND", "INSERT", "AND>", "<AND", layerNameInsert, "AND>" };

                acadSelection = acadApp.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetInsertOutside");
                acadSelection.Clear();
                acadSelection.Select(AcSelect.acSelectionSetAll, null, null, filterType, filterData);

                System.Int32 maxNumber = acadSelection.Count;

                this.Print("Liczba bloków: " + maxNumber.ToString());
                for (System.Int32 startPosition = 0; startPosition < maxNumber; startPosition++)
                {
                    insert = acadSelection.Item(startPosition) as AcadBlockReference;

                    // Only X and Y are compared; Z is fixed at 0.
                    Vertices point = new Vertices(-1, insert.InsertionPoint[0], insert.InsertionPoint[1], 0d, acadApp.ActiveDocument.Name);

                    if (!CheckPointExistInG(gr, point))
                    {
                        insert.Layer = configData.GetErrorLayerName();
                        inserError = true;
                    }
                }

                // Deleting the named set is needed because adding a selection set under an
                // existing name fails on the next floor.
                acadSelection.Clear();
                acadSelection.Delete();

                foreach (Line line in gr.LineList)
                {
                    Vertices startPoint = new Vertices(-1, line.StartPointX, line.StartPointY, 0d, acadApp.ActiveDocument.Name);

                    Vertices endPoint = new Vertices(-1, line.EndPointX, line.EndPointY, 0d, acadApp.ActiveDocument.Name);

                    // A line with at least one end found in gr is left alone.
                    if (!CheckPointExistInG(gr, startPoint) && !CheckPointExistInG(gr, endPoint))
                    {
                        lineError = true;
                        try
                        {
                            ((AcadEntity)acadApp.ActiveDocument.HandleToObject(line.Hendl)).Layer = configData.GetErrorLayerName();
                        }
                        catch (Exception ex)
                        {
                            // A handle that cannot be resolved is logged and the loop goes on with
                            // the next line.
                            logger.Error(ex.Message);
                        }
                    }
                }

                if (lineError)
                {
                    this.Print("Wykryto niepołączone przewody - przeniesione na warstwę LIFEcad_spr_error");
                }

                if (inserError)
                {
                    this.Print("Wykryto niepołączone tryskacze - przeniesione na warstwę LIFEcad_spr_error");
                }

                if (lineError)
                {
                    errorList.Add("Wykryto niepołączone przewody - przeniesione na warstwę LIFEcad_spr_error");
                }

                if (inserError)
                {
                    errorList.Add("Wykryto niepołączone tryskacze - przeniesione na warstwę LIFEcad_spr_error");
                }
            }
        }
    }
}
