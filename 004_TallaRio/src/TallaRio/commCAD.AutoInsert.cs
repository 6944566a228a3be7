/*
 * Places sprinkler block references into the active AutoCAD drawing through COM and handles the
 * attributes and layers around them. InsertAuto asks the user for two room corners and reorders
 * them with RotateArea so the first is lower-left. It converts the spacing to drawing units and
 * lays out a grid in the style chosen by Globals.InsertAutoMode. InsertBlock runs an interactive
 * _-insert command and then repeats the block at a fixed offset. Both methods apply the insertEnv
 * system variables through BackUpInsertSetting and later call RestoreInsertSetting. SetupAttribs
 * fills tag values from a Hashtable, and the layer helpers switch a layer on or off or make one
 * active.
 */
using AutoCAD;
using Bridge;
using DataStructure;
using Globals = DataStructure.Globals;
using Microsoft.VisualBasic;
using NLog;
using System;
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Translator;

namespace TallaRio
{
    #region public class commCAD : IBridgeCAD

    public partial class commCAD : IBridgeCAD
    {
        /// <summary>
        /// Insert elements into CAD in addaptive mode insert
        /// </summary>
        /// <param name="block">Block to insert</param>
        /// <param name="attribute">Block atributes</param>
        /// <param name="S">Sprinklers distance</param>
        /// <param name="D">Pipe distance</param>
        /// <param name="scale">Scale used</param>
        /// <param name="maxDistanceToWall">Maximum sprinklers distance to wall</param>
        /// <param name="minDistanceToWall">Minimum sprinklers distance to wall</param>
        public bool InsertAuto(string block, Hashtable[] attribute, double S, double D, DWGScale scale, InsertAutoMode mode, double maxDistanceToWall, double minDistanceToWall)
        {
            // Take attributes
            Hashtable attr = attribute[0];

            //Scale to apply
            double scaleCoff = 1;

            // Try to catch CAD active document
            AcadApplication CAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

            // Recalculate input values to drawing units
            if (Globals.DwgUnits == Units.cm)
            {
                // D runs along X (columns) and S along Y (rows). The factors 100 here and 1000
                // below suit inputs given in metres, and the metre branch leaves the values
                // unchanged. minDistanceToWall is converted as well, so the wall checks compare
                // like units.
                D *= 100;
                S *= 100;
                minDistanceToWall *= 100;
            }
            else if (Globals.DwgUnits == Units.mm)
            {
                D *= 1000;
                S *= 1000;
                minDistanceToWall *= 1000;
                // In millimetre drawings the block is scaled by 10. In centimetre drawings
                // scaleCoff stays 1, which makes centimetres the unit the block is scaled against.
                scaleCoff = 10;
            }

            // This check is separate from the chain above. Metre drawings shrink the block to
            // 0.01, and any other unit keeps the default 1 with no conversion of D, S or
            // minDistanceToWall.
            if (Globals.DwgUnits == Units.m)
            {
                scaleCoff = 0.01;
            }

            // Both corner arrays are changed in place later: RotateArea reorders them, and each
            // mode shifts startArea onto the first sprinkler position.
            double[] startArea = null;
            double[] endArea = null;

            // A single buffer is reused for every insertion point. Its Z stays 0 because only
            // indices 0 and 1 are written.
            double[] startPoint = new double[3];

            // The four layout modes share these values. widthDist and heightDist hold the wall
            // offsets in the first three modes. In the last mode heightDist holds the cell size
            // along X and widthDist the cell size along Y.
            double width = 0;
            double height = 0;
            double widthDist = 0;
            double heightDist = 0;
            int moreColumn = 0;
            int moreRow = 0;

            // When no CAD instance or document is found, nothing is inserted and the method falls
            // through to return true.
            if (CAD != null && CAD.ActiveDocument != null)
            {
                try
                {
                    // Brings the CAD window to the front so the user can pick points in it.
                    Interaction.AppActivate(CAD.Caption);
                    //1 Wskaż narożnik
                    Print("Wybierz pierwszy punkt:".T());
                    // GetPoint returns a variant, and the as-cast yields null if it is not a
                    // double array. In that case the method skips all work and returns true.
                    startArea = CAD.ActiveDocument.Utility.GetPoint() as double[];
                    if (startArea != null)
                    {
                        //2 Wskaż drugi narożnik
                        Print("Wskaż narożnik:".T());
                        // GetCorner draws a rubber-band rectangle from startArea. The opposite
                        // corner can lie in any direction, which RotateArea handles below.
                        endArea = CAD.ActiveDocument.Utility.GetCorner(startArea) as double[];

                        if (endArea != null)
                        {
                            //3 Wykonaj przeliczenia
                            width = Math.Abs(endArea[0] - startArea[0]);
                            height = Math.Abs(endArea[1] - startArea[1]);
                            // A zero width or height (a line or a single click) is rejected before
                            // any system variable is changed, so nothing needs restoring.
                            if (width == 0 || height == 0)
                            {
                                Print("UWAGA: Nieprawidłowe pomieszczenie!");
                                return false;
                            }
                            // The system variables in insertEnv are applied from here on. The
                            // early returns in the modes below call RestoreInsertSetting before
                            // leaving.
                            BackUpInsertSetting(CAD.ActiveDocument);

                            // Absolute width and height are computed first, so reordering the
                            // corners does not change them. Afterwards startArea is the lower-left
                            // corner and endArea the upper-right one.
                            RotateArea(startArea, endArea, width, height);

                            // The mode is read from Globals.InsertAutoMode. Each of the four
                            // blocks is a separate if, so only the block matching that value runs.
                            if (Globals.InsertAutoMode == InsertAutoMode.CompactEvenly)
                            {
                                // This mode splits the room into equal cells and puts one
                                // sprinkler in each cell center. For example, width 10 and D 3
                                // give 4 columns, each cell 2.5 wide, and 1.25 to the wall.
                                var columnNumber = (int)(width / D) + 1;
                                // Along Y the same rule gives, for height 7 and S 3, 3 rows of
                                // 2.333 with 1.167 to the wall. If the size is an exact multiple,
                                // say width 9 and D 3, the count still gains one: 4 columns at
                                // 2.25.
                                var rowNumber = (int)(height / S) + 1;

                                //rozmiar koncowy wyliczonego prostokata na ktorym znajduja sie sprinklery
                                double realWidth = width / columnNumber;
                                // The count always exceeds size divided by spacing, so realWidth
                                // is always less than D and realHeight less than S.
                                double realHeight = height / rowNumber;

                                //wyznaczenie granic
                                heightDist = realHeight / 2;
                                // Half a cell is the distance from each wall to the nearest
                                // sprinkler, on both sides of the room.
                                widthDist = realWidth / 2;

                                // If either wall gap is below the minimum, the user decides. No
                                // restores the settings and returns false; Yes keeps the computed
                                // layout.
                                if (Math.Abs(widthDist) < minDistanceToWall || Math.Abs(heightDist) < minDistanceToWall)
                                {
                                    if (MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "RentaVio", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                                    {
                                        RestoreInsertSetting(CAD.ActiveDocument);
                                        return false;
                                    }
                                }
                                // From here on startArea equals the first sprinkler's insertion
                                // point. The Move calls below use it as their base point, so it
                                // must not change inside the loops.
                                startArea[0] = startArea[0] + widthDist;
                                startArea[1] = startArea[1] + heightDist;

                                // Only the first cell gets a freshly inserted reference. Every
                                // other cell is a copy of this one.
                                AcadBlockReference newObj = null;
                                // Filling is row by row from the bottom. Cell (column, row) sits
                                // at the first point plus column·realWidth and row·realHeight.
                                for (var row = 0; row < rowNumber; row++)
                                {
                                    for (var column = 0; column < columnNumber; column++)
                                    {
                                        // Calculate start point
                                        startPoint[0] = startArea[0] + realWidth * column;
                                        startPoint[1] = startArea[1] + realHeight * row;

                                        // Insert first else make copy
                                        if (column == 0 && row == 0)
                                        {
                                            // The block is inserted at the first cell's centre,
                                            // then scaled and filled once. Copies taken later
                                            // start from this reference's scale and attribute
                                            // values.
                                            newObj = InsertBlock(CAD, block, startPoint);
                                            newObj.XScaleFactor = scaleCoff;
                                            newObj.YScaleFactor = scaleCoff;
                                            newObj.XScaleFactor = scaleCoff;
                                            // An empty attribute table leaves the block's default
                                            // attribute values untouched.
                                            if (attr.Keys.Count > 0)
                                            {
                                                SetupAttribs(newObj, attr);
                                                newObj.Update();
                                            }
                                        }
                                        else
                                        {
                                            // Copy duplicates the reference at its own position.
                                            // Moving it from startArea to startPoint shifts it by
                                            // exactly the cell offset. dynamic is used because
                                            // Copy returns an untyped COM object.
                                            dynamic obj = newObj.Copy();
                                            obj.Move(startArea, startPoint);
                                        }
                                    }
                                }
                            }

                            if (Globals.InsertAutoMode == InsertAutoMode.MoveTheWholeGroup)
                            {

                                // Here the counts are rounded, and Math.Round rounds midpoints to
                                // even: 2.5 gives 2 and 3.5 gives 4. For width 10 and D 3 this
                                // gives 3 columns. A width below D/2 rounds to 0 and nothing is
                                // inserted.
                                var columnNumber = (int)Math.Round(width / D);
                                var rowNumber = (int)Math.Round(height / S);

                                heightDist = (height - (rowNumber - 1) * S) / 2;
                                // The exact spacing D is kept and the leftover space is split
                                // between both walls. For width 10 and D 3: (10 − 2·3)/2 = 2, so
                                // sprinklers sit at 2, 5 and 8. With at least one column the
                                // offset always lies between D/4 and 3D/4.
                                widthDist = (width - (columnNumber - 1) * D) / 2;

                                // Same Yes/No prompt as in the evenly spaced mode. Declining
                                // restores the settings and returns false.
                                if (Math.Abs(widthDist) < minDistanceToWall || Math.Abs(heightDist) < minDistanceToWall)
                                {
                                    if (MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "RentaVio", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                                    {
                                        RestoreInsertSetting(CAD.ActiveDocument);
                                        return false;
                                    }
                                }
                                // startArea becomes the first sprinkler position, which the copies
                                // below use as their move base.
                                startArea[0] = startArea[0] + widthDist;
                                startArea[1] = startArea[1] + heightDist;

                                AcadBlockReference newObj = null;
                                // Same insert-then-copy pattern as above, with a step of exactly D
                                // by S instead of the stretched cell size.
                                for (var row = 0; row < rowNumber; row++)
                                {
                                    for (var column = 0; column < columnNumber; column++)
                                    {

                                        // Calculate start point
                                        startPoint[0] = startArea[0] + D * column;
                                        startPoint[1] = startArea[1] + S * row;

                                        // Insert first else make copy
                                        if (column == 0 && row == 0)
                                        {
                                            newObj = InsertBlock(CAD, block, startPoint);
                                            newObj.XScaleFactor = scaleCoff;
                                            newObj.YScaleFactor = scaleCoff;
                                            newObj.XScaleFactor = scaleCoff;
                                            if (attr.Keys.Count > 0)
                                            {
                                                SetupAttribs(newObj, attr);
                                                newObj.Update();
                                            }
                                        }
                                        else
                                        {
                                            // Each copy starts on the first reference and is
                                            // shifted by (D·column, S·row).
                                            dynamic obj = newObj.Copy();
                                            obj.Move(startArea, startPoint);
                                        }
                                    }
                                }
                            }

                            // This mode keeps a regular interior grid and surrounds it with two
                            // rows of sprinklers along every wall. The wall rows sit at fixed
                            // fractions of the gap between the wall and the interior.
                            if (Globals.InsertAutoMode == InsertAutoMode.CompactTheWallSprinklers)
                            {
                                //tryskacze roznymi sciezkami odleglosci
                                double[] point = new double[3];
                                double[] zeroBuforPoint = new double[3];
                                // point keeps the lower-left wall corner, because startArea is
                                // shifted onto the grid below and the wall rows are measured from
                                // the walls.
                                point[0] = startArea[0];
                                point[1] = startArea[1];
                                // One more column and row than MoveTheWholeGroup, because the two
                                // outer rings on each side are replaced by the wall rows below.
                                var columnNumber = (int)Math.Round(width / D) + 1;
                                var rowNumber = (int)Math.Round(height / S) + 1;
                                heightDist = (height - (rowNumber - 1) * S) / 2;
                                // The offset can be negative here. For width 11 and D 4:
                                // round(2.75)+1 = 4 columns and (11 − 12)/2 = −0.5. That is why
                                // the check below uses Math.Abs.
                                widthDist = (width - (columnNumber - 1) * D) / 2;
                                // The smallest accepted room has 6 columns and 5 rows. After
                                // removing two rings on each side, that leaves an interior grid of
                                // 2 by 1.
                                if (columnNumber < 6 || rowNumber < 5)
                                {
                                    MessageBox.Show("Pomieszczenie jest zbyt małe do zastosowania tego typu rozmieszczenia.", "RentaVio", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                    RestoreInsertSetting(CAD.ActiveDocument);
                                    return false;
                                }
                                if (Math.Abs(widthDist) < minDistanceToWall || Math.Abs(heightDist) < minDistanceToWall)
                                {
                                    if (MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "RentaVio", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                                    {
                                        RestoreInsertSetting(CAD.ActiveDocument);
                                        return false;
                                    }
                                }

                                // As in the other modes, startArea is shifted to grid index (0,0).
                                // Index (0,0) itself lies in the ring that the wall rows replace,
                                // so no sprinkler is placed there.
                                startArea[0] = startArea[0] + widthDist;
                                startArea[1] = startArea[1] + heightDist;

                                // These offsets are only set on the first interior iteration. The
                                // size check above guarantees that this iteration happens before
                                // the wall rows use them.
                                double dep1x = 0;
                                double dep1y = 0;
                                double dep2x = 0;
                                double dep2y = 0;
                                double tmpWidth = 0;
                                double tmpHeight = 0;

                                AcadBlockReference newObj = null;
                                // Only indices 2 up to count−3 are filled, giving (columnNumber−4)
                                // by (rowNumber−4) interior sprinklers. The two outer grid rings
                                // on each side are left to the wall rows.
                                for (var row = 2; row < rowNumber - 2; row++)
                                {
                                    for (var column = 2; column < columnNumber - 2; column++)
                                    {

                                        // Calculate start point
                                        startPoint[0] = startArea[0] + D * column;
                                        startPoint[1] = startArea[1] + S * row;

                                        // Insert first else make copy
                                        if (column == 2 && row == 2)
                                        {
                                            // The first interior sprinkler becomes the move base
                                            // for its copies, because startArea is not an occupied
                                            // position in this mode.
                                            zeroBuforPoint[0] = startPoint[0];
                                            zeroBuforPoint[1] = startPoint[1];

                                            // tmpWidth equals widthDist + 2D, the gap from the
                                            // left wall to the first interior column. Since
                                            // widthDist centres the grid, the same gap separates
                                            // the last interior column from the right wall;
                                            // tmpHeight behaves the same way along Y.
                                            tmpWidth = Math.Abs(point[0] - startPoint[0]);
                                            tmpHeight = Math.Abs(point[1] - startPoint[1]);

                                            // The outer wall row sits at about 0.2 of the gap
                                            // (0.333 × 0.6) and the inner one at 0.6. Example:
                                            // width 20 and D 3 give 8 columns, widthDist −0.5,
                                            // tmpWidth 5.5, dep2x 3.3 and dep1x ≈ 1.099.
                                            dep2x = 0.6 * tmpWidth;
                                            dep2y = 0.6 * tmpHeight;
                                            dep1x = 0.333 * dep2x;
                                            dep1y = 0.333 * dep2y;

                                            newObj = InsertBlock(CAD, block, startPoint);
                                            newObj.XScaleFactor = scaleCoff;
                                            newObj.YScaleFactor = scaleCoff;
                                            newObj.XScaleFactor = scaleCoff;
                                            if (attr.Keys.Count > 0)
                                            {
                                                SetupAttribs(newObj, attr);
                                                newObj.Update();
                                            }
                                        }
                                        else
                                        {
                                            dynamic obj = newObj.Copy();
                                            // Each copy is shifted from the first interior
                                            // sprinkler by (column−2)·D and (row−2)·S.
                                            obj.Move(zeroBuforPoint, startPoint);
                                        }
                                    }
                                }

                                //sciazki sprinklerow
                                startPoint[0] = point[0] + dep1x;
                                startPoint[1] = point[1] + dep1y;
                                // Wall sprinklers are not copies. Each one is a new insert that
                                // gets its own scale and attributes.
                                AcadBlockReference tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = point[0] + dep2x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                // Adding tmpWidth to the wall corner lands exactly on the first
                                // interior column, so the wall rows line up with the grid.
                                startPoint[0] = point[0] + tmpWidth;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                // The interior has columnNumber−4 columns, and one is already
                                // placed. columnNumber−5 further steps of D end on the last
                                // interior column.
                                for (int i = 0; i < columnNumber - 5; i++)
                                {
                                    startPoint[0] = startPoint[0] + D;
                                    tmpObj = InsertBlock(CAD, block, startPoint);
                                    tmpObj.XScaleFactor = scaleCoff;
                                    tmpObj.YScaleFactor = scaleCoff;
                                    tmpObj.XScaleFactor = scaleCoff;
                                    if (attr.Keys.Count > 0)
                                    {
                                        SetupAttribs(tmpObj, attr);
                                        tmpObj.Update();
                                    }
                                }

                                // From the last interior column, adding tmpWidth reaches the right
                                // wall, and subtracting dep2x mirrors the left side. In the
                                // 20-wide example: 5.5 + 3·3 = 14.5, then 14.5 + 5.5 − 3.3 = 16.7.
                                startPoint[0] = startPoint[0] + tmpWidth - dep2x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                // This moves to right wall minus dep1x, the mirror of the first
                                // sprinkler in the row. In the example: 20 − 1.099 ≈ 18.9.
                                startPoint[0] = startPoint[0] + dep2x - dep1x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                // The second bottom wall row, at dep2y, repeats the same full
                                // pattern.
                                startPoint[0] = point[0] + dep1x;
                                startPoint[1] = point[1] + dep2y;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = point[0] + dep2x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = point[0] + tmpWidth;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                for (int i = 0; i < columnNumber - 5; i++)
                                {
                                    startPoint[0] = startPoint[0] + D;
                                    tmpObj = InsertBlock(CAD, block, startPoint);
                                    tmpObj.XScaleFactor = scaleCoff;
                                    tmpObj.YScaleFactor = scaleCoff;
                                    tmpObj.XScaleFactor = scaleCoff;
                                    if (attr.Keys.Count > 0)
                                    {
                                        SetupAttribs(tmpObj, attr);
                                        tmpObj.Update();
                                    }
                                }

                                startPoint[0] = startPoint[0] + tmpWidth - dep2x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = startPoint[0] + dep2x - dep1x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }


                                // This row lines up with the first interior row, which the grid
                                // already fills between the walls. Only the two left and two right
                                // wall positions are inserted.
                                startPoint[0] = point[0] + dep1x;
                                startPoint[1] = point[1] + tmpHeight;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = point[0] + dep2x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                // The loop only advances X across the interior columns without
                                // inserting, so the right-side positions come out the same as in
                                // the full rows.
                                startPoint[0] = point[0] + tmpWidth;
                                for (int i = 0; i < columnNumber - 5; i++)
                                {
                                    startPoint[0] = startPoint[0] + D;
                                }
                                startPoint[0] = startPoint[0] + tmpWidth - dep2x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = startPoint[0] + dep2x - dep1x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                // One pass for each remaining interior row (rowNumber−5 of them).
                                // Y accumulates by S while X restarts at the left wall, and the
                                // last pass ends on the top interior row.
                                for (int j = 0; j < rowNumber - 5; j++)
                                {
                                    startPoint[0] = point[0] + dep1x;
                                    startPoint[1] = startPoint[1] + S;
                                    tmpObj = InsertBlock(CAD, block, startPoint);
                                    tmpObj.XScaleFactor = scaleCoff;
                                    tmpObj.YScaleFactor = scaleCoff;
                                    tmpObj.XScaleFactor = scaleCoff;
                                    if (attr.Keys.Count > 0)
                                    {
                                        SetupAttribs(tmpObj, attr);
                                        tmpObj.Update();
                                    }

                                    startPoint[0] = point[0] + dep2x;
                                    tmpObj = InsertBlock(CAD, block, startPoint);
                                    tmpObj.XScaleFactor = scaleCoff;
                                    tmpObj.YScaleFactor = scaleCoff;
                                    tmpObj.XScaleFactor = scaleCoff;
                                    if (attr.Keys.Count > 0)
                                    {
                                        SetupAttribs(tmpObj, attr);
                                        tmpObj.Update();
                                    }

                                    startPoint[0] = point[0] + tmpWidth;
                                    for (int i = 0; i < columnNumber - 5; i++)
                                    {
                                        startPoint[0] = startPoint[0] + D;
                                    }
                                    startPoint[0] = startPoint[0] + tmpWidth - dep2x;
                                    tmpObj = InsertBlock(CAD, block, startPoint);
                                    tmpObj.XScaleFactor = scaleCoff;
                                    tmpObj.YScaleFactor = scaleCoff;
                                    tmpObj.XScaleFactor = scaleCoff;
                                    if (attr.Keys.Count > 0)
                                    {
                                        SetupAttribs(tmpObj, attr);
                                        tmpObj.Update();
                                    }

                                    startPoint[0] = startPoint[0] + dep2x - dep1x;
                                    tmpObj = InsertBlock(CAD, block, startPoint);
                                    tmpObj.XScaleFactor = scaleCoff;
                                    tmpObj.YScaleFactor = scaleCoff;
                                    tmpObj.XScaleFactor = scaleCoff;
                                    if (attr.Keys.Count > 0)
                                    {
                                        SetupAttribs(tmpObj, attr);
                                        tmpObj.Update();
                                    }
                                }


                                // The top rows are measured down from endArea[1], the top wall
                                // after RotateArea, with the outer row first. Overall this mode
                                // inserts columnNumber·rowNumber sprinklers. For 6 by 5: 2
                                // interior, 4 full rows of 6 and one side row of 4, giving 30.
                                startPoint[0] = point[0] + dep1x;
                                startPoint[1] = endArea[1] - dep1y;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = point[0] + dep2x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = point[0] + tmpWidth;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                for (int i = 0; i < columnNumber - 5; i++)
                                {
                                    startPoint[0] = startPoint[0] + D;
                                    tmpObj = InsertBlock(CAD, block, startPoint);
                                    tmpObj.XScaleFactor = scaleCoff;
                                    tmpObj.YScaleFactor = scaleCoff;
                                    tmpObj.XScaleFactor = scaleCoff;
                                    if (attr.Keys.Count > 0)
                                    {
                                        SetupAttribs(tmpObj, attr);
                                        tmpObj.Update();
                                    }
                                }

                                startPoint[0] = startPoint[0] + tmpWidth - dep2x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = startPoint[0] + dep2x - dep1x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = point[0] + dep1x;
                                // The inner top wall row at dep2y below the top wall, with the
                                // same full pattern as the others.
                                startPoint[1] = endArea[1] - dep2y;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = point[0] + dep2x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = point[0] + tmpWidth;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                for (int i = 0; i < columnNumber - 5; i++)
                                {
                                    startPoint[0] = startPoint[0] + D;
                                    tmpObj = InsertBlock(CAD, block, startPoint);
                                    tmpObj.XScaleFactor = scaleCoff;
                                    tmpObj.YScaleFactor = scaleCoff;
                                    tmpObj.XScaleFactor = scaleCoff;
                                    if (attr.Keys.Count > 0)
                                    {
                                        SetupAttribs(tmpObj, attr);
                                        tmpObj.Update();
                                    }
                                }

                                startPoint[0] = startPoint[0] + tmpWidth - dep2x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }

                                startPoint[0] = startPoint[0] + dep2x - dep1x;
                                tmpObj = InsertBlock(CAD, block, startPoint);
                                tmpObj.XScaleFactor = scaleCoff;
                                tmpObj.YScaleFactor = scaleCoff;
                                tmpObj.XScaleFactor = scaleCoff;
                                if (attr.Keys.Count > 0)
                                {
                                    SetupAttribs(tmpObj, attr);
                                    tmpObj.Update();
                                }
                            }

                            // This mode keeps the exact spacing D by S and only decides how many
                            // fit.
                            if (Globals.InsertAutoMode == InsertAutoMode.MaximumDistanceAccordingToTheNorm)
                            {

                                //4 Wyznaczenie wymiarów i ilości tryskaczy
                                width = endArea[0] - startArea[0];
                                // The signed differences are positive because RotateArea has
                                // ordered the corners.
                                height = endArea[1] - startArea[1];

                                double allWidth = width;
                                // This mode uses the rounded counts with the exact spacing,
                                // placing the first sprinkler half a spacing from the wall. For
                                // example, width 10 and D 3 give 3 columns at 1.5, 4.5 and 7.5.
                                moreColumn = (int)Math.Round((allWidth / D), 0);
                                // Rounding is to nearest with midpoints to even. A count of 0
                                // divides to infinity for doubles rather than throwing, so the
                                // check below passes and the loops insert nothing.
                                moreRow = (int)Math.Round((height / S), 0);

                                // Calculate square size
                                heightDist = allWidth / moreColumn;
                                // Here the full cell size (size divided by count) is compared with
                                // minDistanceToWall, not half a cell as in the evenly spaced mode.
                                widthDist = height / moreRow;

                                if (Math.Abs(widthDist) < minDistanceToWall || Math.Abs(heightDist) < minDistanceToWall)
                                {
                                    if (MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "RentaVio", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                                    {
                                        RestoreInsertSetting(CAD.ActiveDocument);
                                        return false;
                                    }
                                }

                                // The far margin is not forced to equal D/2. For width 11 and D 3
                                // there are 4 columns at 1.5, 4.5, 7.5 and 10.5, leaving 0.5 to
                                // the right wall.
                                startArea[0] = startArea[0] + D / 2;
                                startArea[1] = startArea[1] + S / 2;


                                AcadBlockReference newObj = null;
                                for (var row = 0; row < moreRow; row++)
                                {
                                    for (var column = 0; column < moreColumn; column++)
                                    {
                                        // Calculate start point
                                        startPoint[0] = startArea[0] + D * column;
                                        startPoint[1] = startArea[1] + S * row;

                                        // Insert first else make copy
                                        if (column == 0 && row == 0)
                                        {
                                            newObj = InsertBlock(CAD, block, startPoint);
                                            newObj.XScaleFactor = scaleCoff;
                                            newObj.YScaleFactor = scaleCoff;
                                            newObj.XScaleFactor = scaleCoff;
                                            if (attr.Keys.Count > 0)
                                            {
                                                SetupAttribs(newObj, attr);
                                                newObj.Update();
                                            }
                                        }
                                        else
                                        {
                                            dynamic obj = newObj.Copy();
                                            obj.Move(startArea, startPoint);
                                        }
                                    }
                                }
                            }
                            // Reached after whichever mode ran, and also when no mode matched. It
                            // undoes the system variables applied by BackUpInsertSetting.
                            RestoreInsertSetting(CAD.ActiveDocument);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any COM or calculation error is logged by message only, and the method
                    // reports failure with false.
                    logger.Error(e.Message);
                    return false;
                }
            }
            // This point is also reached when no CAD was found or the user picked no point or
            // corner.
            return true;
        }

        /// <summary>
        /// Reorders two opposite rectangle corners in place so that first becomes lower-left and
        /// second upper-right. xDistance and yDistance must be the absolute width and height of the
        /// rectangle.
        /// </summary>
        private static void RotateArea(double[] first, double[] second, double xDistance, double yDistance)
        {
            // Second corner below and left of the first: the points are swapped whole. Afterwards
            // neither of the checks below matches.
            if (second[0] < first[0] && second[1] < first[1])
            {
                double x = first[0];
                double y = first[1];

                first[0] = second[0];
                first[1] = second[1];

                second[0] = x;
                second[1] = y;
            }

            // Second corner upper-left: the X values are exchanged using the width. Example: first
            // (10,0), second (2,5), width 8 give first (2,0) and second (10,5).
            if (second[0] < first[0] && second[1] > first[1])
            {
                first[0] = first[0] - xDistance;
                second[0] = second[0] + xDistance;
                return;
            }

            // Second corner lower-right: the Y values are exchanged the same way using the height.
            if (second[0] > first[0] && second[1] < first[1])
            {
                first[1] = first[1] - yDistance;
                second[1] = second[1] + yDistance;
                return;
            }
        }

        /// <summary>
        /// The user places the first block interactively. Up to multiple−1 further copies follow,
        /// each offset by (width, height) from the previous one, with attributes taken from the
        /// attribute array. Returns true once a new block reference is detected.
        /// </summary>
        public bool InsertBlock(string block, Hashtable[] attribute, double width, double height, int multiple, bool rotate = false)
        {
            // Index of the attribute table for the block being filled, counted from 0 for the
            // user-placed block.
            int index = 0;
            //Try to catch CAD active document
            AcadApplication CAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;

            // With a zero offset every copy would land on the same point, so only one block is
            // inserted.
            if (width == 0 && height == 0)
            {
                multiple = 1;
            }

            // Without a running CAD document an exception with a translated message is thrown
            // instead of returning false.
            if (CAD != null && CAD.ActiveDocument != null)
            {

                // Sends Escape to cancel any command still running, so the insert command starts
                // at a clean prompt.
                SendCmd("\x1B");
                Interaction.AppActivate(CAD.Caption);
                // The model-space count before inserting is the baseline for detecting that a new
                // entity was created.
                int objCount = CAD.ActiveDocument.ModelSpace.Count;

                //Get last element select
                AcadSelectionSet set = CAD.ActiveDocument.PickfirstSelectionSet;
                // Remembers the last entity that existed before the insert, so it is not mistaken
                // for the new block later.
                dynamic lastSelect = null;
                if (set != null)
                {
                    // acSelectionSetLast selects the most recently created visible entity. The set
                    // is cleared afterwards so it can be reused.
                    set.Select(AcSelect.acSelectionSetLast);
                    if (set.Count > 0)
                    {
                        lastSelect = set.Item(0);
                    }
                    set.Clear();
                }

                //Create the newer block
                try
                {

                    //Inser env and backup old
                    BackUpInsertSetting(CAD.ActiveDocument);

                    //Make CAD command to insert block in specify place

                    string cmd = "";
                    if (!rotate)
                    {
                        // The pause makes the LISP command wait for the user's insertion point,
                        // with scales 1 and 1 and rotation 0 fixed. Backslashes in the path become
                        // forward slashes because backslash is an escape character in AutoLISP
                        // strings.
                        cmd = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" \"0\")\r\n", block.Replace('\\', '/'));
                        SendCmd(cmd);
                    }
                    else
                    {
                        // The second pause lets the user also pick the rotation.
                        cmd = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" pause)\r\n", block.Replace('\\', '/'));
                        SendCmd(cmd);

                        // While model space has not grown, the code waits in steps of 1, 3.5 and
                        // 3.9 seconds, at most 8.4 seconds in total, to give the user time to
                        // finish the picks.
                        if (objCount == CAD.ActiveDocument.ModelSpace.Count)
                        {
                            Thread.Sleep(1000);
                            if (objCount == CAD.ActiveDocument.ModelSpace.Count)
                            {
                                Thread.Sleep(3500);
                                if (objCount == CAD.ActiveDocument.ModelSpace.Count)
                                {
                                    Thread.Sleep(3900);
                                }
                            }
                        }
                    }
                    //Check insert ok
                    if (objCount < CAD.ActiveDocument.ModelSpace.Count && set != null)
                    {

                        //Insert ok so get last object in selection
                        set.Clear();
                        // Reselects the last entity, which after a successful insert is the new
                        // block.
                        set.Select(AcSelect.acSelectionSetLast);
                        // The new block is accepted only when it differs from the entity that was
                        // last before the command.
                        if (set.Count > 0 && set.Item(0) != lastSelect)
                        {

                            // If the new entity is not a block reference, the cast gives null and
                            // the loop is skipped, but true is still returned.
                            AcadBlockReference obj = set.Item(0) as AcadBlockReference;
                            while (obj != null)
                            {
                                //Set up attribs
                                Hashtable attribs = attribute[attribute.Count() > 1 ? index : 0];
                                // With more than one table, the block at position index takes
                                // table index. A single table is shared by every block.
                                if (attribs.Keys.Count > 0)
                                {
                                    SetupAttribs(obj, attribs);
                                    obj.Update();
                                }

                                //Check more
                                multiple--;
                                // multiple counts the user-placed block too. With multiple 3, the
                                // loop fills the first block and creates two more.
                                if (multiple <= 0) break;

                                //Calc new insert offset
                                double[] objOffset = obj.InsertionPoint as double[];
                                // The insertion point comes back as a variant. Anything other than
                                // a 3-element double array ends the chain.
                                if (objOffset == null || objOffset.Length < 3) break;
                                // Each offset is added to the previous block's point, so the
                                // copies form a chain. Starting at P with width 100 and height 0:
                                // P, P+(100,0), P+(200,0).
                                double[] newOffset = { objOffset[0] + width, objOffset[1] + height, objOffset[2] };

                                //Create copy command
                                obj = InsertBlock(CAD, block, newOffset);

                                // Moves to the attribute table for the next block in the chain.
                                index++;
                            }
                            // The finally block still restores the system variables on this early
                            // return.
                            return true;
                        }
                    }
                }
                finally
                {
                    //Restore setings
                    RestoreInsertSetting(CAD.ActiveDocument);
                }
            }
            else
                throw new Exception("Nie odnaleziono środowiska CAD".T());

            // Reached when model space did not grow or no new last entity was found.
            return false;
        }

        //Utils
        private void SetupAttribs(AcadBlockReference obj, Hashtable attributes)
        {
            // A null reference is ignored, so callers can pass the result of an as-cast directly.
            if (obj == null) return;
            try
            {
                // GetAttributes returns a variant array. If it is not an object array, nothing is
                // set.
                object[] atts = obj.GetAttributes() as object[];
                if (atts != null)
                {
                    foreach (object i in atts)
                    {
                        AcadAttributeReference tmp = i as AcadAttributeReference;
                        if (tmp != null)
                        {
                            string tagName = tmp.TagString;
                            // Keys are cast to string by the foreach, so the table must use string
                            // keys. Tags with no matching key keep their current text.
                            foreach (string key in attributes.Keys)
                            {
                                // Tags and keys match regardless of case, so the key "name" fills
                                // the tag "NAME".
                                if (tagName != null && tagName.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    try
                                    {
                                        // The value is written as text through ToString.
                                        tmp.TextString = attributes[key].ToString();
                                    }
                                    catch (Exception e)
                                    {
                                        // If the value cannot be converted or written, the tag
                                        // gets a single space and the error is logged, and the
                                        // other tags are still processed.
                                        tmp.TextString = " ";
                                        logger.Error(e.Message);
                                    }

                                    // Only the first matching key is used for a tag.
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Any other failure while reading or writing the attributes is logged and not
                // rethrown.
                logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Return all atributes from block
        /// </summary>
        private Hashtable GetAllAttribs(AcadBlockReference obj)
        {
            // For a null reference or a block without attributes, the result is an empty table.
            Hashtable retValue = new Hashtable();
            if (obj != null)
            {
                object[] atts = obj.GetAttributes() as object[];
                if (atts != null)
                {
                    foreach (object i in atts)
                    {
                        AcadAttributeReference tmp = i as AcadAttributeReference;
                        if (tmp != null)
                        {
                            string tagName = tmp.TagString;
                            string tagValue = tmp.TextString;
                            // The table is keyed by tag with the text as value. If two attributes
                            // share a tag, the later one overwrites the earlier one.
                            retValue[tagName] = tagValue;
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Stores CAD enviorment and apply a new one to current document
        /// </summary>
        private void BackUpInsertSetting(AcadDocument doc)
        {
            // A null document leaves every system variable unchanged.
            if (doc == null) return;

            for (int i = 0; i < insertEnv.Count; i++)
            {
                store s = insertEnv[i];
                // Records the current value of the variable named by ID in backup before applying
                // value. Calling this twice before a restore would overwrite backup with the
                // values it had just set.
                s.backup = doc.GetVariable(s.ID);
                doc.SetVariable(s.ID, s.value);
            }
        }

        private void SetLayerOn(AcadApplication CAD, string name, bool on)
        {
            // Nothing happens when no CAD application is passed.
            if (CAD == null)
            {
                return;
            }

            AcadLayers layers = CAD.ActiveDocument.Layers;
            // The search runs from the last index down to 1, so the layer at index 0 is never
            // checked. Names are compared case-sensitively and only the first match is changed.
            for (var i = layers.Count - 1; i > 0; i--)
            {
                AcadLayer l = layers.Item(i);
                if (l.Name == name)
                {
                    // The property is only written when the state actually changes.
                    if (l.LayerOn == on)
                    {
                        return;
                    }

                    // LayerOn controls visibility. Frozen and locked states are left as they are.
                    l.LayerOn = on;
                    return;
                }
            }
        }

        public void SetLayerOn(string name, bool on)
        {
            // Looks up the running CAD application and then calls the overload above.
            AcadApplication CAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            SetLayerOn(CAD, name, on);
            // The active viewport is regenerated so the visibility change shows at once.
            CAD.ActiveDocument.Regen(AcRegenType.acActiveViewport);
        }

        public bool SetActiveLayer(string layerName)
        {
            // A null or empty name is rejected before CAD is contacted.
            if (layerName == null || layerName == string.Empty)
            {
                return false;
            }

            AcadApplication CAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            // A negative result from CheckLayerExist means the layer was not found. It is then
            // created before being activated.
            if (CheckLayerExist(CAD, layerName) < 0)
            {
                // The new layer is created with the arguments 255, 0, 0 and false.
                CreateLayer(layerName, 255, 0, 0, false);
            }

            if (CAD != null && CAD.ActiveDocument != null)
            {
                AcadLayers layers = CAD.ActiveDocument.Layers;
                // Every layer is compared by exact, case-sensitive name, and a match becomes the
                // document's active layer.
                for (var i = 0; i < layers.Count; i++)
                {
                    AcadLayer l = layers.Item(i);
                    if (l.Name == layerName)
                    {
                        CAD.ActiveDocument.ActiveLayer = l;
                    }
                }
            }

            // True is returned for any non-empty name, including when no CAD document was
            // available.
            return true;
        }
    }

    #endregion
}
