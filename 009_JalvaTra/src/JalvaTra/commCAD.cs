/*
 * Drives a running ZWCAD instance over COM to insert blocks into the active drawing's model space.
 * InsertAuto fills a rectangle the user picks with a grid of block references laid out by the mode
 * in Globals.InsertAutoMode. InsertBlock places one block at a picked point, optionally rotates
 * it, and repeats it at a fixed offset. Both pick a block scale factor from Globals.DwgUnits, call
 * BackUpInsertSetting to swap in the system variables listed in insertEnv before inserting, and
 * call RestoreInsertSetting afterwards. Attribute values arrive as Hashtables keyed by tag and are
 * written into inserted references by SetupAttribs; GetAllAttribs reads them back into the same
 * shape.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DataStructure;
using Bridge;
using Translator;
using ZWCAD;
using Microsoft.VisualBasic;

namespace JalvaTra
{
    public partial class commCAD : IBridgeCAD
    {
        #region IcadProgram implementation
        /// <summary>
        /// Asks for two corners of a rectangle and normalizes them with RotateArea, then inserts a
        /// grid of the block whose layout depends on Globals.InsertAutoMode. D is the spacing along
        /// X and S the spacing along Y. Only attribute[0] is used, and it applies to every block.
        /// Returns false for a zero-width or zero-height rectangle, a declined warning, a room too
        /// small for StandardModified, or a caught exception. Otherwise it returns true, which
        /// includes the cases where no CAD application or document is found or a pick yields no
        /// point array.
        /// </summary>
        public bool InsertAuto(string block, Hashtable[] attribute, double S, double D, DWGScale scale, InsertAutoMode mode, double maxDistanceToWall, double minDistanceToWall)
        {
            //prepare scale for auto insert
            Hashtable attribs = attribute[0];
            // Block scale factor applied to every inserted reference; it stays 1 for meter
            // drawings and for any unit not tested below.
            double finalScale = 1;
            ZcadApplication cad = null;
            // This call is outside the try, so a failure to find the running instance propagates
            // to the caller; the as-cast yields null when the object is not a ZcadApplication,
            // which skips all work below.
            cad = Marshal.GetActiveObject(CAD_COM_LIBRARY) as ZcadApplication;

            // Scales the spacings and the minimum wall distance by a factor chosen per drawing
            // unit: 100 for meters, 1000 for millimeters, unchanged for centimeters. For example,
            // D = 3 in a millimeter drawing becomes 3000.
            if (Globals.DwgUnits == Units.Meters)
            {
                D = D * 100;
                S = S * 100;
                minDistanceToWall = minDistanceToWall * 100;
            }
            else if (Globals.DwgUnits == Units.Milimeters) 
            { 
                D = D * 1000;
                S = S * 1000;
                minDistanceToWall = minDistanceToWall * 1000;
                // Millimeter drawings insert blocks at ten times their defined size.
                finalScale = 10;
            }

            // A separate test is harmless because the unit values are mutually exclusive;
            // centimeter drawings shrink blocks to one hundredth.
            if (Globals.DwgUnits == Units.Centimeters)
                finalScale = 0.01;

            double[] point1 = null;
            double[] point2 = null;
            // Scratch position reused for every insertion and move; its Z stays 0.
            double[] point = new double[3];
            double width = 0;
            double height = 0;
            double deltaX = 0;
            double deltaY = 0;
            double deltaZ = 0;
            int Y;
            int X;
             // Without an application and an open document nothing happens and the method falls
             // through to return true.
             if (cad != null && cad.ActiveDocument != null)
            {
                try
                {
                    // Brings the CAD window to the front by its caption so the following point
                    // picks go to it.
                    Microsoft.VisualBasic.Interaction.AppActivate(cad.Caption);
                    Print(Trans.T("Wybierz pierwszy punkt:"));
                                        
                    // The COM call returns a variant; the cast gives null when no coordinate array
                    // comes back, which skips the rest and still returns true.
                    point1 = cad.ActiveDocument.Utility.GetPoint() as double[];
                    if (point1 != null)
                    {
                        Print(Trans.T("Wskaż narożnik:"));

                        // Shows a rubber-band rectangle anchored at point1 while the user picks
                        // the opposite corner.
                        point2 = cad.ActiveDocument.Utility.GetCorner(point1) as double[];
                        if (point2 != null)
                        {
                            // Absolute values make the size independent of drag direction;
                            // RotateArea later reorders the corners themselves.
                            width = Math.Abs(point2[0] - point1[0]);
                            height = Math.Abs(point2[1] - point1[1]);

                            // Rejects a degenerate rectangle before settings are backed up, so no
                            // restore is needed here. This also guarantees that the strict
                            // comparisons in RotateArea see distinct X and Y values.
                            if (width == 0 || height == 0)
                            {
                                Print("UWAGA: Nieprawidłowe pomieszczenie!");
                                return false;
                            }

                            // From here on, each path that returns because of a user choice calls
                            // RestoreInsertSetting first, and the normal path calls it after the
                            // layouts.
                            BackUpInsertSetting(cad.ActiveDocument);

                            // Afterwards point1 is the lower-left and point2 the upper-right
                            // corner; every layout below adds positive offsets to point1 and
                            // StandardModified subtracts from point2.
                            RotateArea(point1, point2, width, height);

                            // Divides the room into equal cells, at least one more per axis than
                            // fit at spacing D and S, and puts one block in the centre of each
                            // cell.
                            if (Globals.InsertAutoMode == InsertAutoMode.StandardUniformed)
                            {
                                // Worked example: width 1000 and D 300 give X = 3 + 1 = 4. Because
                                // X always exceeds width / D, the resulting cell is always
                                // narrower than D.
                                X = (int)(width / D) + 1;
                                Y = (int)(height / S) + 1;

                                // width and height are reused here as the cell size, e.g. 1000 / 4
                                // = 250.
                                width = width / X;
                                height = height / Y;
                                // Half a cell from each wall, e.g. 125, so blocks land at 125,
                                // 375, 625 and 875 from the left edge.
                                deltaX = width / 2;
                                deltaY = height / 2;

                                // Either axis closer to the wall than allowed triggers a Yes/No
                                // box on the default desktop; Yes continues with the same layout,
                                // No restores settings and aborts.
                                if (Math.Abs(deltaX) < minDistanceToWall || Math.Abs(deltaY) < minDistanceToWall)
                                {
                                    if (MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "LIFEcad",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                                    {
                                        RestoreInsertSetting(cad.ActiveDocument);
                                        return false;
                                    }
                                }

                                // point1 now marks the first block, which is both the grid origin
                                // and the base point for every Move below.
                                point1[0] = point1[0] + deltaX;
                                point1[1] = point1[1] + deltaY;

                                // Holds the single inserted reference that all other grid
                                // positions are copied from.
                                ZcadBlockReference objectRef = null;

                                for (int row = 0; row < Y; row++)
                                {
                                    for (int col = 0; col < X; col++)
                                    {
                                        point[0] = point1[0] + width * col;
                                        point[1] = point1[1] + height * row;

                                        // Only the first position is a real insertion with scale
                                        // and attributes set. Every other position is a copy of
                                        // it, moved by the vector from point1 to point, so it
                                        // carries the same scale and attribute values without
                                        // calling SetupAttribs again.
                                        if (col == 0 && row == 0)
                                        {
                                            objectRef = InsertBlock(cad, block, point);
                                            objectRef.XScaleFactor = finalScale;
                                            objectRef.YScaleFactor = finalScale;
                                            objectRef.XScaleFactor = finalScale;
                                            if (attribs.Keys.Count > 0)
                                            {
                                                SetupAttribs(objectRef, attribs);
                                                objectRef.Update();
                                            }
                                        }
                                        else
                                        {
                                            ((ZcadBlockReference)objectRef.Copy()).Move(point1, point);
                                        }

                                    }
                                }
                            }

                            // Keeps the exact spacing D and S and centres the resulting grid in
                            // the room, so the two wall margins absorb the remainder.
                            if (Globals.InsertAutoMode == InsertAutoMode.StandardUneven)
                            {
                                // Counts are rounded, e.g. width 1000 and D 300 give X =
                                // round(3.33) = 3. A room shorter than half a spacing gives 0, and
                                // then the loops below insert nothing.
                                X = (int)Math.Round(width / D);
                                Y = (int)Math.Round(height / S);

                                // Half of the length not covered by the spacings, e.g. (1000 - 2 *
                                // 300) / 2 = 200, which puts blocks at 200, 500 and 800.
                                deltaX = (width - (X - 1) * D) / 2;
                                deltaY = (height - (Y - 1) * S) / 2;

                                if (Math.Abs(deltaX) < minDistanceToWall || Math.Abs(deltaY) < minDistanceToWall)
                                {
                                    if (MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "LIFEcad",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                                    {
                                        RestoreInsertSetting(cad.ActiveDocument);
                                        return false;
                                    }
                                }

                                // Shifts the grid origin to the first block so copies can be moved
                                // relative to it.
                                point1[0] = point1[0] + deltaX;
                                point1[1] = point1[1] + deltaY;

                                ZcadBlockReference objectRef = null;

                                for (int row = 0; row < Y; row++)
                                {
                                    for (int col = 0; col < X; col++)
                                    {
                                        point[0] = point1[0] + D * col;
                                        point[1] = point1[1] + S * row;

                                        if (col == 0 && row == 0)
                                        {
                                            // Same scheme as the uniform layout: one insertion
                                            // with scale and attributes, then copies moved from
                                            // point1.
                                            objectRef = InsertBlock(cad, block, point);
                                            objectRef.XScaleFactor = finalScale;
                                            objectRef.YScaleFactor = finalScale;
                                            objectRef.XScaleFactor = finalScale;
                                            if (attribs.Keys.Count > 0)
                                            {
                                                SetupAttribs(objectRef, attribs);
                                                objectRef.Update();
                                            }
                                        }
                                        else
                                        {
                                            ((ZcadBlockReference)objectRef.Copy()).Move(point1, point);
                                        }
                                    }
                                }
                            }

                            // Builds a layout of several parts. An inner grid at spacing D and S
                            // leaves two grid positions free along each wall. Two extra rows are
                            // placed along the bottom and two along the top, and two extra columns
                            // along the left and right beside each inner row. Their offsets are
                            // fractions of the distance from the wall to the first inner block.
                            if (Globals.InsertAutoMode == InsertAutoMode.StandardModified)
                            {
                                double[] sketchPoints = new double[3];
                                // base1 keeps the original lower-left corner, because point1 is
                                // shifted below and later reused as a moving cursor.
                                double[] base1 = new double[3];
                                double[] pointStart = new double[3];

                                //store information about start of inserting points
                                base1[0] = point1[0];
                                base1[1] = point1[1];

                                // One more than the rounded count, e.g. width 2000 and D 300 give
                                // round(6.67) + 1 = 8 columns; height 1500 and S 300 give Y = 6.
                                X = (int)Math.Round(width / D) + 1;
                                Y = (int)Math.Round(height / S) + 1;

                                // The margin can be negative because of the extra column, e.g.
                                // (2000 - 7 * 300) / 2 = -50, which is why the wall checks compare
                                // absolute values; the height example gives (1500 - 5 * 300) / 2 =
                                // 0.
                                deltaX = (width - (X - 1) * D) / 2;
                                deltaY = (height - (Y - 1) * S) / 2;

                                //check if map of sprinklers can be rendered
                                if ((X < 6) || (Y < 5))
                                {
                                    // The edge pattern needs at least 6 grid columns and 5 grid
                                    // rows; smaller rooms get an information box, restored
                                    // settings and false.
                                    MessageBox.Show("Pomieszczenie jest zbyt małe do zastosowania tego typu rozmieszczenia.", "LIFEcad",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    RestoreInsertSetting(cad.ActiveDocument);
                                    return false;
                                }

                                if ((Math.Abs(deltaX) < minDistanceToWall) || (Math.Abs(deltaY) < minDistanceToWall))
                                {
                                    if (MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "LIFEcad",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                                    {
                                        RestoreInsertSetting(cad.ActiveDocument);
                                        return false;
                                    }
                                }

                                //start insterting coordinates
                                point1[0] = point1[0] + deltaX;
                                // point1 becomes grid index 0, although the loops below start at
                                // index 2.
                                point1[1] = point1[1] + deltaY;

                                //sketch values
                                double vDistX = 0;
                                // Edge-pattern distances, all set when the first inner block is
                                // placed and measured from base1 along each axis.
                                double vDistY = 0;
                                double vMarginX = 0;
                                double vMarginY = 0;
                                double minDistX = 0;
                                double minDistY = 0;

                                ZcadBlockReference objectRef = null;

                                // Skips the two outermost grid rows and columns on every side;
                                // with X = 8 and Y = 6 this places 4 columns by 2 rows.
                                for (int row = 2; row < Y - 2; row++)
                                {
                                    for (int col = 2; col < X - 2; col++)
                                    {
                                        point[0] = point1[0] + D * col;
                                        point[1] = point1[1] + S * row;

                                        if ((col == 2) && (row == 2))
                                        {
                                            // First inner block; later inner copies are moved from
                                            // this point instead of point1.
                                            pointStart[0] = point[0];
                                            pointStart[1] = point[1];

                                            // Distance from the wall to the first inner block,
                                            // i.e. margin plus two spacings. In the example this
                                            // is -50 + 600 = 550 on X and 0 + 600 = 600 on Y.
                                            minDistX = Math.Abs(base1[0] - point[0]);
                                            minDistY = Math.Abs(base1[1] - point[1]);
                                            // vMargin is 60% and vDist about 20% of that distance,
                                            // e.g. vMarginX = 330 and vDistX = 109.89, with
                                            // vMarginY = 360 and vDistY = 119.88.
                                            vMarginX = 0.6 * minDistX;
                                            vMarginY = 0.6 * minDistY;
                                            vDistX = 0.333 * vMarginX;
                                            vDistY = 0.333 * vMarginY;

                                            objectRef = InsertBlock(cad, block, point);
                                            objectRef.XScaleFactor = finalScale;
                                            objectRef.YScaleFactor = finalScale;
                                            objectRef.XScaleFactor = finalScale;
                                            if (attribs.Keys.Count > 0)
                                            {
                                                SetupAttribs(objectRef, attribs);
                                                objectRef.Update();
                                            }
                                        }
                                        else
                                        {
                                            ((ZcadBlockReference)objectRef.Copy()).Move(pointStart, point);
                                        }
                                    }
                                }

                                // First bottom row, vDistY above the wall. Each full edge row
                                // inserts exactly X blocks. In the example the X positions are
                                // 109.89, 330, 550, 850, 1150, 1450, 1670 and 1890.11, mirrored
                                // about the room centre.
                                point[0] = base1[0] + vDistX;
                                point[1] = base1[1] + vDistY;

                                // Edge blocks are inserted one by one and each gets scale and
                                // attributes of its own, rather than being copied.
                                ZcadBlockReference objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point[0] = base1[0] + vMarginX;
                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                // This position lines up with the first inner column.
                                point[0] = base1[0] + minDistX;

                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                // X - 5 steps of D end on the last inner column, minDistX + (X -
                                // 5) * D, e.g. 550 + 3 * 300 = 1450.
                                for (int step = 0; step < X - 5; step++)
                                {
                                    point[0] = point[0] + D;
                                    objRef = InsertBlock(cad, block, point);
                                    objRef.XScaleFactor = finalScale;
                                    objRef.YScaleFactor = finalScale;
                                    objRef.XScaleFactor = finalScale;
                                    if (attribs.Keys.Count > 0)
                                    {
                                        SetupAttribs(objRef, attribs);
                                        objRef.Update();
                                    }
                                }

                                // When the inner grid is centred, the last inner column sits
                                // minDistX from the right wall, so this puts the block vMarginX
                                // from that wall, e.g. 1450 + 220 = 1670 = 2000 - 330.
                                point[0] = point[0] + minDistX - vMarginX;
                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                // Mirrors vDistX from the right wall, e.g. 1670 + 220.11 = 1890.11
                                // = 2000 - 109.89.
                                point[0] = point[0] + vMarginX - vDistX;
                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                // Second bottom row, vMarginY above the wall, with the same X
                                // pattern as the first.
                                point[0] = base1[0] + vDistX;
                                point[1] = base1[1] + vMarginY;

                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point[0] = base1[0] + vMarginX;

                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point[0] = base1[0] + minDistX;

                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                for (int step = 0; step < X - 5; step++)
                                {
                                    point[0] = point[0] + D;
                                    objRef = InsertBlock(cad, block, point);
                                    objRef.XScaleFactor = finalScale;
                                    objRef.YScaleFactor = finalScale;
                                    objRef.XScaleFactor = finalScale;
                                    if (attribs.Keys.Count > 0)
                                    {
                                        SetupAttribs(objRef, attribs);
                                        objRef.Update();
                                    }
                                }

                                point[0] = point[0] + minDistX - vMarginX;
                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point[0] = point[0] + vMarginX - vDistX;
                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                // This row lines up with the first inner row, whose middle
                                // positions already hold inner blocks, so only the two left and
                                // two right edge blocks are inserted.
                                point[0] = base1[0] + vDistX;
                                point[1] = base1[1] + minDistY;

                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point[0] = base1[0] + vMarginX;

                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                // Only advances the cursor across the inner columns without
                                // inserting, so the right-side pair gets the same X values as in
                                // the full rows.
                                point[0] = base1[0] + minDistX;
                                for (int step = 0; step < X - 5; step++)
                                {
                                    point[0] = point[0] + D;
                                }

                                point[0] = point[0] + minDistX - vMarginX;
                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point[0] = point[0] + vMarginX - vDistX;
                                objRef = InsertBlock(cad, block, point);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                // Adds the left and right edge pairs for each remaining inner row;
                                // Y - 5 steps reach the last inner row, e.g. Y = 6 gives one more
                                // row at 600 + 300 = 900.
                                for (int step = 0; step < Y - 5; step++)
                                {
                                    // X is reset at the start of every row because the previous
                                    // row left the cursor at the right wall.
                                    point[0] = base1[0] + vDistX;
                                    point[1] = point[1] + S;

                                    objRef = InsertBlock(cad, block, point);
                                    objRef.XScaleFactor = finalScale;
                                    objRef.YScaleFactor = finalScale;
                                    objRef.XScaleFactor = finalScale;
                                    if (attribs.Keys.Count > 0)
                                    {
                                        SetupAttribs(objRef, attribs);
                                        objRef.Update();
                                    }

                                    point[0] = base1[0] + vMarginX;
                                    objRef = InsertBlock(cad, block, point);
                                    objRef.XScaleFactor = finalScale;
                                    objRef.YScaleFactor = finalScale;
                                    objRef.XScaleFactor = finalScale;
                                    if (attribs.Keys.Count > 0)
                                    {
                                        SetupAttribs(objRef, attribs);
                                        objRef.Update();
                                    }

                                    point[0] = base1[0] + minDistX;

                                    for (int step2 = 0; step2 < X - 5; step2++)
                                    {
                                        point[0] = point[0] + D;
                                    }

                                    point[0] = point[0] + minDistX - vMarginX;
                                    objRef = InsertBlock(cad, block, point);
                                    objRef.XScaleFactor = finalScale;
                                    objRef.YScaleFactor = finalScale;
                                    objRef.XScaleFactor = finalScale;
                                    if (attribs.Keys.Count > 0)
                                    {
                                        SetupAttribs(objRef, attribs);
                                        objRef.Update();
                                    }

                                    point[0] = point[0] + vMarginX - vDistX;
                                    objRef = InsertBlock(cad, block, point);
                                    objRef.XScaleFactor = finalScale;
                                    objRef.YScaleFactor = finalScale;
                                    objRef.XScaleFactor = finalScale;
                                    if (attribs.Keys.Count > 0)
                                    {
                                        SetupAttribs(objRef, attribs);
                                        objRef.Update();
                                    }
                                }

                                //store information about end of inserting points
                                point1[0] = base1[0] + vDistX;
                                // Top rows are measured down from point2[1], the upper edge after
                                // RotateArea, e.g. 1500 - 119.88 = 1380.12. The X pattern repeats
                                // that of the bottom rows, with point1 reused as the cursor.
                                point1[1] = point2[1] - vDistY;

                                objRef = InsertBlock(cad, block, point1);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point1[0] = base1[0] + vMarginX;
                                objRef = InsertBlock(cad, block, point1);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point1[0] = base1[0] + minDistX;
                                objRef = InsertBlock(cad, block, point1);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                for (int step = 0; step < X - 5; step++)
                                {
                                    point1[0] = point1[0] + D;
                                    objRef = InsertBlock(cad, block, point1);
                                    objRef.XScaleFactor = finalScale;
                                    objRef.YScaleFactor = finalScale;
                                    objRef.XScaleFactor = finalScale;
                                    if (attribs.Keys.Count > 0)
                                    {
                                        SetupAttribs(objRef, attribs);
                                        objRef.Update();
                                    }
                                }

                                point1[0] = point1[0] + minDistX - vMarginX;
                                objRef = InsertBlock(cad, block, point1);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point1[0] = point1[0] + vMarginX - vDistX;
                                objRef = InsertBlock(cad, block, point1);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point1[0] = base1[0] + vDistX;
                                // Second top row, vMarginY below the upper wall, e.g. 1500 - 360 =
                                // 1140.
                                point1[1] = point2[1] - vMarginY;

                                objRef = InsertBlock(cad, block, point1);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point1[0] = base1[0] + vMarginX;
                                objRef = InsertBlock(cad, block, point1);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point1[0] = base1[0] + minDistX;
                                objRef = InsertBlock(cad, block, point1);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                for (int step = 0; step < X - 5; step++)
                                {
                                    point1[0] = point1[0] + D;
                                    objRef = InsertBlock(cad, block, point1);
                                    objRef.XScaleFactor = finalScale;
                                    objRef.YScaleFactor = finalScale;
                                    objRef.XScaleFactor = finalScale;
                                    if (attribs.Keys.Count > 0)
                                    {
                                        SetupAttribs(objRef, attribs);
                                        objRef.Update();
                                    }
                                }

                                point1[0] = point1[0] + minDistX - vMarginX;
                                objRef = InsertBlock(cad, block, point1);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }

                                point1[0] = point1[0] + vMarginX - vDistX;
                                objRef = InsertBlock(cad, block, point1);
                                objRef.XScaleFactor = finalScale;
                                objRef.YScaleFactor = finalScale;
                                objRef.XScaleFactor = finalScale;
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(objRef, attribs);
                                    objRef.Update();
                                }
                            }

                            // After RotateArea these signed differences are positive and equal the
                            // absolute sizes computed earlier.
                            if (Globals.InsertAutoMode == InsertAutoMode.Random)
                            {
                                width = point2[0] - point1[0];
                                height = point2[1] - point1[1];

                                deltaX = width;
                                deltaY = height;
                                double X1 = deltaX;

                                // Rounded counts, e.g. width 1000 and D 300 give X = 3. A count of
                                // 0 makes the double divisions below produce infinity, which
                                // passes the wall check, and no block is inserted.
                                X = (int)Math.Round(X1 / D, 0);
                                Y = (int)Math.Round(deltaY / S, 0);

                                // Cell sizes used only for the wall-distance check, e.g. 1000 / 3
                                // = 333.3; the grid itself is laid out at spacing D and S.
                                deltaX = X1 / X;
                                deltaZ = deltaY / Y;

                                if (Math.Abs(deltaX) < minDistanceToWall || Math.Abs(deltaZ) < minDistanceToWall)
                                {
                                    if (MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "LIFEcad",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                                    {
                                        RestoreInsertSetting(cad.ActiveDocument);
                                        return false;
                                    }
                                }

                                // First block half a spacing from each wall, so with D 300 the
                                // blocks sit at 150, 450 and 750.
                                point1[0] = point1[0] + D / 2;
                                point1[1] = point1[1] + S / 2;

                                ZcadBlockReference objectRef = null;

                                for (int row = 0; row < Y; row++)
                                {
                                    for (int col = 0; col < X; col++)
                                    {
                                        point[0] = point1[0] + D * col;
                                        point[1] = point1[1] + S * row;

                                        if (col == 0 && row == 0)
                                        {
                                            objectRef = InsertBlock(cad, block, point);
                                            objectRef.XScaleFactor = finalScale;
                                            objectRef.YScaleFactor = finalScale;
                                            objectRef.XScaleFactor = finalScale;
                                            if (attribs.Keys.Count > 0)
                                            {
                                                SetupAttribs(objectRef, attribs);
                                                objectRef.Update();
                                            }
                                        }
                                        else
                                        {
                                            ((ZcadBlockReference)objectRef.Copy()).Move(point1, point);
                                        }

                                    }
                                }
                            }
                            // Restores the system variables after whichever layout ran; a mode
                            // matching none of the branches inserts nothing and still returns
                            // true.
                            RestoreInsertSetting(cad.ActiveDocument);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is logged; the caller just sees false.
                    logger.Error(ex.Message);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reorders two opposite rectangle corners in place so that first becomes lower-left and
        /// second upper-right. The distances must be the absolute width and height. The first
        /// branch that applies leaves second above and to the right of first, so none of the later
        /// tests match afterwards.
        /// </summary>
        private static void RotateArea(double[] first, double[] second, double xDistance, double yDistance)
        {
            // check if second point is on left bottom corner
            if (second[0] < first[0] && second[1] < first[1])
            {
                //then reverse coordinates
                double saveX = first[0];
                // second was lower-left, so swapping both coordinates puts the corners in order.
                double saveY = first[1];
                first[0] = second[0];
                first[1] = second[1];
                second[0] = saveX;
                second[1] = saveY;
            }

            //check if second point is left top corner
            if (second[0] < first[0] && second[1] > first[1])
            {
                // second was upper-left; moving both X values by the width swaps them, e.g. first
                // (10,10) and second (4,20) with width 6 become (4,10) and (10,20).
                first[0] = first[0] - xDistance;
                second[0] = second[0] + xDistance;
            }

            //check if second point is right bottom corner
            if (second[0] > first[0] && second[1] < first[1])
            {
                //then reverse Y coordinates
                first[1] = first[1] - yDistance;
                // second was lower-right; moving both Y values by the height swaps them, e.g.
                // first (0,8) and second (5,2) with height 6 become (0,2) and (5,8).
                second[1] = second[1] + yDistance;
            }
        }

        /// <summary>
        /// Inserts the block at a picked point, optionally starts an interactive rotate about its
        /// insertion point, writes attributes, and repeats the block multiple times, each copy
        /// offset by (width, height) from the previous one. Returns true when a new entity was
        /// detected and false otherwise. Throws when no CAD document exists; other exceptions
        /// propagate after the finally block restores settings.
        /// </summary>
        public bool InsertBlock(string block, Hashtable[] attribute, double width, double height, int multiple, bool rotate = false)
        {
            // Selects the attribute table for each repeated block when several tables are passed.
            int attributceIndex = 0;
            // 1 for meter drawings, 10 for millimeters and 0.01 for centimeters, matching
            // InsertAuto.
            double finalScale = 1;
            if (Globals.DwgUnits == Units.Milimeters)
                finalScale = 10;

            if (Globals.DwgUnits == Units.Centimeters)
                finalScale = 0.01;

            ZcadApplication cad = null;
            cad = Marshal.GetActiveObject(CAD_COM_LIBRARY) as ZcadApplication;

            if (width == 0 && height == 0)
            {
                // With no offset every copy would land on the same point, so only one block is
                // inserted.
                multiple = 1;
            }

            if (cad != null && cad.ActiveDocument != null)
            {
                // Sends an Escape character so a command still running in the CAD window does not
                // swallow the prompts below.
                SendCmd("\x1B");
                Microsoft.VisualBasic.Interaction.AppActivate(cad.Caption);
                // Entity count before inserting; a larger count afterwards is taken as proof that
                // the insertion happened.
                int count = cad.ActiveDocument.ModelSpace.Count;

                // Remembers the last entity before inserting, so that a later Last selection
                // returning the same object means nothing was added.
                ZcadSelectionSet set = cad.ActiveDocument.PickfirstSelectionSet;
                object obj = null;
                if (set != null)
                {
                    set.Select(ZcSelect.zcSelectionSetLast);
                    if (set.Count > 0)
                        obj = set.Item(0);
                    // Empties the pickfirst set again so the user's selection is not left holding
                    // that entity.
                    set.Clear();
                }

                try
                {
                    BackUpInsertSetting(cad.ActiveDocument);

                    string fixCommand = "";

                    if (!rotate)
                    {
                        Print(Trans.T("Wybierz punkt wstawienia bloku:"));
                        double[] point = new double[3];
                        cad.ActiveDocument.Activate();
                        point = cad.ActiveDocument.Utility.GetPoint(Type.Missing, "Wybierz punkt wstawienia bloku:") as double[];
                        // Backslashes in the block path become forward slashes; the block goes in
                        // at the unit scale with rotation 0.
                        cad.ActiveDocument.ModelSpace.InsertBlock(point, block.Replace('\\', '/'), finalScale, finalScale, finalScale, 0);
                    }
                    else
                    {
                        cad.ActiveDocument.Activate();
                        Print(Trans.T("Wybierz punkt wstawienia bloku:"));
                        double[] point = cad.ActiveDocument.Utility.GetPoint(Type.Missing, "Wybierz punkt wstawienia bloku:") as double[];

                        IZcadBlockReference newBlockRef = cad.ActiveDocument.ModelSpace.InsertBlock(point, block.Replace('\\', '/'), finalScale, finalScale, finalScale, 0);
                        if (newBlockRef != null)
                        {
                            double[] p = newBlockRef.InsertionPoint;
                            // The rotate command is sent only when model space actually grew.
                            if (count < cad.ActiveDocument.ModelSpace.Count)
                            {
                                // Builds an AutoLISP call that rotates the last entity about the
                                // insertion point and leaves the angle to the user. Coordinates
                                // are formatted with the current culture, so comma decimals are
                                // changed to dots; for example 12,5 becomes 12.5 and cannot be
                                // confused with the comma between X and Y.
                                fixCommand = "(command \"_rotate\" \"_LAST\" \"\"\"" + p[0].ToString().Replace(",", ".") + "," + p[1].ToString().Replace(",", ".") + "\")\n";
                                SendCmd(fixCommand);
                            }
                        }
                    }

                    // When model space did not grow or there is no pickfirst set, the method skips
                    // to return false.
                    if (count < cad.ActiveDocument.ModelSpace.Count && set != null)
                    {
                        set.Clear();
                        set.Select(ZcSelect.zcSelectionSetLast);
                        // An empty Last selection, or the same entity as before the insertion,
                        // means nothing new was added.
                        if (set.Count <= 0 || set.Item(0) == obj)
                            return false;

                        object ent1 = set.Item(0);
                        ZcadBlockReference insertedBlock = ent1 as ZcadBlockReference;
                        while (insertedBlock != null)
                        {
                            Hashtable attribs;
                            // With more than one table, the index advances per block, so the array
                            // must hold at least multiple tables; a single table is applied to
                            // every block.
                            if (attribute.Count() > 1)
                                attribs = attribute[attributceIndex];
                            else
                                attribs = attribute[0];

                            if (attribs.Keys.Count > 0)
                            {
                                SetupAttribs(insertedBlock, attribs);
                                insertedBlock.Update();
                            }
                            // Counts down the blocks still to insert; a multiple of 1 or less
                            // stops after the first block.
                            if (--multiple <= 0) break;


                            double[] iPoint = insertedBlock.InsertionPoint as double[];
                            // Stops repeating when the insertion point is not a full 3D coordinate
                            // array.
                            if (iPoint == null || iPoint.Length < 3) break;

                            // The next copy is offset from the previous one, e.g. width 100 and
                            // height 0 with multiple 3 give X positions p, p + 100 and p + 200.
                            double[] vPoint = { iPoint[0] + width, iPoint[1] + height, iPoint[2] };
                            // The overload taking the application returns the new reference; a
                            // null result ends the loop.
                            insertedBlock = InsertBlock(cad, block, vPoint);
                            attributceIndex++;
                        }
                        return true;
                    }
                }
                finally
                {
                    // Runs on every exit from the try, including the early returns and exceptions,
                    // so the insert system variables are put back.
                    RestoreInsertSetting(cad.ActiveDocument);
                }
            }
            else
            {
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
            }
            // Reached when the insertion could not be detected through the model space count and
            // pickfirst set.
            return false;
        }


        /// <summary>
        /// Writes values into the block's attribute references by tag. Tags with no matching key
        /// keep their text, and keys with no matching tag are ignored. A per-attribute failure
        /// blanks that attribute, and any other failure is only logged.
        /// </summary>
        private void SetupAttribs(ZcadBlockReference obj, Hashtable attributes)
        {
            if (obj != null)
            {
                try
                {
                    object[] attribsArray = obj.GetAttributes() as object[];
                    if (attribsArray != null)
                    {
                        foreach (var item in attribsArray)
                        {
                            var pAtrrib = item as ZcadAttributeReference;
                            if (pAtrrib != null)
                            {
                                string tag = pAtrrib.TagString;
                                // Tags match keys case-insensitively and the first matching key
                                // wins; if the table holds keys that differ only in case, which
                                // one wins depends on Hashtable enumeration order.
                                foreach (string key in attributes.Keys)
                                {
                                    if ((tag != null) && tag.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        try
                                        {
                                            // A null value makes ToString throw, which the catch
                                            // below turns into a single space.
                                            pAtrrib.TextString = attributes[key].ToString();
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            pAtrrib.TextString = " ";
                                            logger.Error(ex.Message);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Covers failures outside the per-attribute block, such as GetAttributes
                    // itself; the method never throws.
                    logger.Error(ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads every attribute reference of the block into a tag-to-text table; an empty table is
        /// returned for a null block or one with no attributes.
        /// </summary>
        private Hashtable GetAllAttribs(ZcadBlockReference obj)
        {
            Hashtable result = new Hashtable();
            if (obj != null)
            {
                object[] objs = obj.GetAttributes() as object[];
                if (objs != null)
                {
                    foreach (var item in objs)
                    {
                        var pAtrrib = item as ZcadAttributeReference;
                        if (pAtrrib != null)
                        {
                            string tag = pAtrrib.TagString;
                            string value = pAtrrib.TextString;
                            // Uses the tag as stored, so lookups are case-sensitive unlike
                            // SetupAttribs, and a repeated tag keeps the last value read.
                            result[tag] = value;
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region CommCAD private functions
        /// <summary>
        /// Save actual setting and change insert setting to result
        /// </summary>
        /// <param name="document"></param>
        private void BackUpInsertSetting(ZcadDocument document)
        {
            // A null document leaves all settings untouched.
            if (document == null)
                return;


            // Each entry's current system variable value is read into its backup field before the
            // entry's own value is applied, so the value stored is the one in effect before
            // insertion.
            for (int i = 0; i < insertEnv.Count; i++)
            {
                store stor = insertEnv[i];
                stor.backup = document.GetVariable(stor.ID);
                document.SetVariable(stor.ID, stor.value);
            }

        }
        #endregion
    }
}
