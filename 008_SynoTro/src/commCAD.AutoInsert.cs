/*
 * Places block references into the running CAD drawing through its COM automation interface.
 * InsertAuto asks the user for a rectangle and fills it with a grid of blocks, using one of four
 * spacing schemes picked by Globals.InsertAutoMode. InsertBlock instead lets the user place one
 * block with an insert command and then repeats it at a fixed offset. Both call
 * BackUpInsertSetting before drawing, which overrides the document variables listed in the shared
 * insertEnv collection, and call RestoreInsertSetting on their normal and cancel exits.
 * SetupAttribs writes attribute text onto each placed block from a Hashtable keyed by tag, and
 * GetAllAttribs reads tags back the same way. SetLayerOn switches a named layer on or off and
 * regenerates the view.
 */
using System;
using System.Collections;

using Microsoft.VisualBasic;
using System.Linq;
using Bridge;
using System.Windows.Forms;
using System.Threading;
using DataStructure;
using Globals = DataStructure.Globals;
using NLog;

namespace SynoTro
{
    public partial class commCAD : IBridgeCAD
    {
        /// <summary>
        /// Lays out a rectangular grid of blocks inside a user-picked rectangle. D is the column
        /// spacing along X and S is the row spacing along Y. The layout comes from
        /// Globals.InsertAutoMode. Returns false in four cases: the rectangle has zero width or
        /// height, the user declines a distance warning, the room is too small for the
        /// wall-compacting layout, or an exception is caught. It returns true otherwise, including
        /// when no application or document is found or when a pick yields null.
        /// </summary>
        public bool InsertAuto(string block, Hashtable[] attribute, double S, double D, DWGScale scale, InsertAutoMode mode,
            double maxDistanceToWall, double minDistanceToWall)
        {
            // Only the first Hashtable supplies attribute values, so attribute must hold at least
            // one element. This indexing happens before the try block, so an empty array throws
            // straight to the caller.
            var parametres = attribute[0];
            // Uniform scale factor written to X, Y and Z of every block placed below. It is 1 by
            // default, 10 for millimetre drawings and 0.01 for inch drawings.
            double block_width = 1;
            // GetActiveObject binds to the CAD instance that is already running under
            // CAD_COM_LIBRARY. The as-cast gives null if that object is not a GcadApplication.
            GcadVbaLib.GcadApplication app = System.Runtime.InteropServices.Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;
            // Spacings and the minimum wall distance are converted to drawing units before any
            // geometry is done. They are multiplied by 100 for Units.m and by 1000 for Units.mm,
            // so with mm units D = 3 becomes 3000. Other units leave them as given.
            if (Globals.DwgUnits == Units.m)
            {
                D *= 100;
                S *= 100;
                minDistanceToWall *= 100;
            }
            else
                if (Globals.DwgUnits == Units.mm)
                {
                    D *= 1000;
                    S *= 1000;
                    minDistanceToWall *= 1000;
                    block_width = 10;
                }

            // This test stands apart from the m/mm chain. Inch drawings keep D, S and the minimum
            // distance unchanged and only alter the block scale.
            if (Globals.DwgUnits == Units.Inches)
                block_width = 0.01;

            // first and second receive the picked corners. RotateArea then rewrites them in place,
            // and each layout branch shifts first onto the position of its first block.
            double[] first = null;
            double[] second = null;
            // working is one buffer reused for every grid position. It has three elements because
            // insertion points are 3D, and its Z element stays 0.
            double[] working = new double[3];
            // xDistance and yDistance hold the room width and height. In most branches y and z
            // hold the X and Y wall margins, while the last branch reuses x for the height.
            double xDistance = 0;
            double yDistance = 0;
            double x = 0;
            double y = 0;
            double z = 0;
            int horizNumber = 0;
            int vertNumber = 0;
            // With no application or no active document, nothing is drawn and the method still
            // falls through to return true.
            if (app != null)
            {
                if (app.ActiveDocument != null)
                {
                    try
                    {

                        // Brings the CAD window to the front so the point prompts that follow get
                        // the user's clicks.
                        Interaction.AppActivate(app.Caption); //get focus to CAD
                        Print(Translator.Trans.T("Wybierz pierwszy punkt:"));
                        // GetPoint waits for a pick and returns X, Y and Z as a double array. A
                        // null result skips all drawing and the method returns true.
                        first = app.ActiveDocument.Utility.GetPoint(Type.Missing, Type.Missing) as double[];
                        if (first != null)
                        {
                            Print(Translator.Trans.T("Wskaż narożnik:"));
                            // GetCorner rubber-bands a rectangle from first and returns the
                            // opposite corner. The user may drag in any diagonal direction, which
                            // RotateArea later normalises.
                            second = app.ActiveDocument.Utility.GetCorner(first, Type.Missing) as double[];
                            if (second != null)
                            {
                                // Absolute values keep both sizes positive whatever the drag
                                // direction, and RotateArea relies on that when it swaps
                                // coordinates.
                                xDistance = Math.Abs(second[0] - first[0]); //distance between x ordinates
                                yDistance = Math.Abs(second[1] - first[1]); //distance between y ordinates
                                // A degenerate rectangle is rejected before BackUpInsertSetting
                                // runs, so this exit has no settings to restore.
                                if (xDistance == 0 | yDistance == 0)
                                {
                                    Print("UWAGA: Nieprawidłowe pomieszczenie!");
                                    return false;
                                }

                                // From here on, every early return inside the layout branches
                                // calls RestoreInsertSetting before leaving, and the normal path
                                // restores after the branches.
                                BackUpInsertSetting(app.ActiveDocument);


                                // Afterwards first is the lower-left corner and second the
                                // upper-right one. Every branch depends on this because it only
                                // adds positive offsets to first.
                                RotateArea(first, second, xDistance, yDistance);



                                #region //AROUND WALLS
                                // CompactEvenly spreads the blocks evenly. The spacing is shrunk
                                // below D and S so the grid fills the room, with a half-step
                                // margin at every wall.
                                if (Globals.InsertAutoMode == InsertAutoMode.CompactEvenly)
                                {


                                    // Truncation plus one gives floor(x/D)+1 columns, so the
                                    // resulting spacing is always strictly less than D. Example:
                                    // xDistance 1000 with D 300 gives 3.33+1, truncated to 4. A
                                    // width of exactly 900 also gives 4, with a step of 225.
                                    horizNumber = (int)((xDistance / D) + 1);
                                    vertNumber = (int)((yDistance / S) + 1);
                                    // Despite the names, stepY is the X spacing (columns) and
                                    // stepX is the Y spacing (rows). Continuing the example,
                                    // 1000/4 = 250.
                                    var stepY = xDistance / horizNumber;
                                    var stepX = yDistance / vertNumber;
                                    // The margin is half a step. With a step of 250 the margin is
                                    // 125 and the columns fall at 125, 375, 625 and 875, which is
                                    // symmetric about the room centre.
                                    y = stepY / 2;
                                    z = stepX / 2;

                                    // Warns when the half-step margin is below the minimum in
                                    // either direction. Choosing Yes keeps going with the
                                    // too-close layout, and choosing No restores settings and
                                    // returns false.
                                    if (Math.Abs(y) < minDistanceToWall || Math.Abs(z) < minDistanceToWall)
                                    {
                                        DialogResult ret = MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "LIFEcad",
                                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                        if (ret == DialogResult.No)
                                        {
                                            RestoreInsertSetting(app.ActiveDocument);
                                            return false;
                                        }
                                    }

                                    // first is shifted in place so that afterwards it equals the
                                    // first block's position. The Copy/Move below uses that point
                                    // as its base.
                                    first[0] = first[0] + y; //shift first ordinate by wall distance
                                    first[1] = first[1] + z; //shift first ordinate by wall distance

                                    // Only one reference is created from the block name. Every
                                    // other position is a copy of it, so all of them carry its
                                    // scale and attribute values.
                                    GcadVbaLib.GcadBlockReference block1 = null; //first inserted block
                                    for (int j = 0; j < vertNumber; j++)
                                        //Y HERE
                                        for (int i = 0; i < horizNumber; i++)
                                        {
                                            //X HERE
                                            working[0] = first[0] + stepY * i; //coordinate with applied layout (X)
                                            // j walks rows along Y and i walks columns along X, so
                                            // blocks are produced row by row from the bottom-left.
                                            working[1] = first[1] + stepX * j; //coordinate with applied layout (Y)

                                            // The first cell's position equals first, which makes
                                            // block1's insertion point the base point for every
                                            // later Move.
                                            if (i == 0 && j == 0)
                                            {
                                                block1 = InsertBlock(app, block, working);
                                                
                                                // The scale is set on the original before any copy
                                                // is made, so the copies inherit it.
                                                block1.XScaleFactor = block_width;
                                                block1.YScaleFactor = block_width;
                                                block1.ZScaleFactor = block_width;

                                                
                                                #region //ATTRIBUTE
                                                // An empty Hashtable skips attribute filling. Update
                                                // redraws the reference after its attribute text has
                                                // changed.
                                                if (parametres.Keys.Count > 0)
                                                {
                                                    SetupAttribs(block1, parametres);
                                                    block1.Update();
                                                }
                                                #endregion

                                            }
                                            else
                                                block1.Copy().Move(first, working);
                                        }


                                } //if (Globals.InsertAutoMode == InsertAutoMode.CompactEvenly)
                                #endregion AROUND WALL

                                #region //AROUND WALLS STANDARD
                                // MoveTheWholeGroup keeps the exact spacing D and S and centres
                                // the whole grid in the room, putting any leftover length into
                                // equal wall margins.
                                if (Globals.InsertAutoMode == InsertAutoMode.MoveTheWholeGroup)
                                {

                                    // Math.Round rounds to the nearest whole number and sends
                                    // exact halves to the even neighbour. 1000/300 gives 3 and
                                    // 1100/300 gives 4. A side shorter than half the spacing
                                    // rounds to 0, and then this branch draws nothing.
                                    horizNumber = (int)Math.Round(xDistance / D);
                                    vertNumber = (int)Math.Round(yDistance / S);
                                    // The margin is half the leftover length. With 1000, D 300 and
                                    // 3 columns: (1000 − 600)/2 = 200, so the blocks sit at 200,
                                    // 500 and 800. Because the count exceeds x/D by at most one
                                    // half, the margin is never below D/4.
                                    y = (xDistance - (horizNumber - 1) * D) / 2;
                                    z = (yDistance - (vertNumber - 1) * S) / 2;

                                    if (Math.Abs(y) < minDistanceToWall || Math.Abs(z) < minDistanceToWall)
                                    {
                                        DialogResult ret = MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "LIFEcad",
                                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                        if (ret == DialogResult.No)
                                        {
                                            RestoreInsertSetting(app.ActiveDocument);
                                            return false;
                                        }
                                    }

                                    first[0] = first[0] + y; //shift first ordinate by wall distance
                                    first[1] = first[1] + z; //shift first ordinate by wall distance

                                    GcadVbaLib.GcadBlockReference block1 = null; //first inserted block

                                    // The bound i <= count − 1 is the same as i < count, giving
                                    // exactly horizNumber by vertNumber blocks.
                                    for (int j = 0; j <= vertNumber - 1; j++)
                                        for (int i = 0; i <= horizNumber - 1; i++)
                                        {
                                            // Unlike CompactEvenly, neighbouring blocks here are
                                            // exactly D and S apart.
                                            working[0] = first[0] + D * i; //coordinate with applied layout (X)
                                            working[1] = first[1] + S * j; //coordinate with applied layout (Y)

                                            if (i == 0 && j == 0)
                                            {
                                                block1 = InsertBlock(app, block, working);
                                                block1.XScaleFactor = block_width;
                                                block1.YScaleFactor = block_width;
                                                block1.ZScaleFactor = block_width;

                                                #region //ATTRIBUTE
                                                if (parametres.Keys.Count > 0)
                                                {
                                                    SetupAttribs(block1, parametres);
                                                    block1.Update();
                                                }
                                                #endregion
                                            }
                                            else
                                                block1.Copy().Move(first, working);
                                        }

                                } //if (Globals.InsertAutoMode == InsertAutoMode.MoveTheWholeGroup)
                                #endregion AROUND WALL STANDARD

                                #region ALTERNATE FULL
                                // CompactTheWallSprinklers builds an interior grid at spacing D
                                // and S and adds two extra rows and columns near each wall. Those
                                // edge blocks are squeezed toward the wall at fixed fractions of
                                // the interior margin, and each one is inserted and given
                                // attributes separately.
                                if (Globals.InsertAutoMode == InsertAutoMode.CompactTheWallSprinklers)
                                {
                                    // working_1 is the cursor for the edge blocks. firstink keeps
                                    // the normalised lower-left room corner before the shift.
                                    // insertfirst keeps the first interior block's position for
                                    // use as the Move base.
                                    double[] working_1 = new double[3];
                                    double[] firstink = new double[3];
                                    double[] insertfirst = new double[3];
                                    firstink[0] = first[0];
                                    firstink[1] = first[1];
                                    // The +1 makes the grid one line longer than the nearest-whole
                                    // count, so y and z can go negative. Example: x = 1100 with D
                                    // = 300 rounds 3.67 to 4, giving 5 columns and y = (1100 −
                                    // 1200)/2 = −50. That is why the distance check below uses
                                    // Math.Abs.
                                    horizNumber = (int)Math.Round(xDistance / D) +1;
                                    vertNumber = (int)Math.Round(yDistance / S) +1;
                                    y = (xDistance - (horizNumber - 1) * D) / 2;
                                    z = (yDistance - (vertNumber - 1) * S) / 2;

                                    // At least 6 columns and 5 rows are needed. This guarantees
                                    // the interior loops run at least once, and x1, y1, z1, z2, x2
                                    // and y2 are only computed inside them.
                                    if (horizNumber < 6 || vertNumber < 5)
                                    {
                                        MessageBox.Show("Pomieszczenie jest zbyt małe do zastosowania tego typu rozmieszczenia.", "LIFEcad", MessageBoxButtons.OK,
                                                        MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                        RestoreInsertSetting(app.ActiveDocument);
                                        return false;
                                    }

                                    // Same Yes/No distance warning as the other branches, applied
                                    // to the possibly negative margins.
                                    if (Math.Abs(y) < minDistanceToWall || Math.Abs(z) < minDistanceToWall)
                                    {
                                        DialogResult ret = MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "LIFEcad",
                                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                        if (ret == DialogResult.No)
                                        {
                                            RestoreInsertSetting(app.ActiveDocument);
                                            return false;
                                        }

                                    }



                                    // After this shift, grid column i lies at first + D·i and
                                    // column 0 lies one margin in from the wall.
                                    first[0] = first[0] + y; //shift first ordinate by wall distance
                                    first[1] = first[1] + z; //shift first ordinate by wall distance

                                    // These are wall distances. x1 and y1 run from the wall to the
                                    // first interior column or row. z2 and z1 are 0.6 of those
                                    // distances, and x2 and y2 are 0.333 of z2 and z1, which is
                                    // roughly a fifth of x1 and y1.
                                    double z1 = 0;
                                    double z2 = 0;
                                    double x1 = 0;
                                    double x2 = 0;
                                    double y1 = 0;
                                    double y2 = 0;

                                    // block1 is the one interior reference that gets copied.
                                    // new_block receives each separately inserted edge block in
                                    // turn.
                                    GcadVbaLib.GcadBlockReference block1 = null;//first inserted block

                                    GcadVbaLib.GcadBlockReference new_block = null;

                                    // The interior grid skips the first two and the last two grid
                                    // lines in each direction, giving (columns − 4)·(rows − 4)
                                    // copied blocks. The compact edge rows and columns stand in
                                    // for the skipped lines.
                                    for (int j = 2; j <= vertNumber - 3; j++)
                                        //Y HERE
                                        for (int i = 2; i <= horizNumber - 3; i++)
                                        {
                                            //X HERE
                                            working[0] = first[0] + D * i; //coordinate with applied layout (X)
                                            working[1] = first[1] + S * j; //coordinate with applied layout (Y)

                                            // The first interior cell fixes all the edge offsets.
                                            // Example: xDistance 1950 and D 300 give 6.5, rounded
                                            // to 6 (even), so there are 7 columns and y = 75. Then
                                            // x1 = 75 + 600 = 675, z2 = 405 and x2 ≈ 134.865.
                                            if (i == 2 && j == 2)
                                            {
                                                insertfirst[0] = working[0];
                                                insertfirst[1] = working[1];
                                                x1 = Math.Abs(firstink[0] - working[0]);
                                                y1 = Math.Abs(firstink[1] - working[1]);
                                                z2 = 0.6 * x1;
                                                z1 = 0.6 * y1;
                                                x2 = 0.333 * z2;
                                                y2 = 0.333 * z1;
                                                block1 = InsertBlock(app, block, working);
                                                block1.XScaleFactor = block_width;
                                                block1.YScaleFactor = block_width;
                                                block1.ZScaleFactor = block_width;

                                                #region //ATTRIBUTE
                                                if (parametres.Keys.Count > 0)
                                                {
                                                    SetupAttribs(block1, parametres);
                                                    block1.Update();
                                                }
                                                #endregion

                                            }

                                            else
                                            {
                                                // Copies are moved relative to insertfirst because
                                                // block1 sits at the first interior cell rather than
                                                // at first.
                                                block1.Copy().Move(insertfirst, working);
                                            }






                                        }


                                    // The first edge row sits y2 above the bottom wall. Its left
                                    // two blocks are at x2 and z2 from the left wall, which are
                                    // 134.865 and 405 in the 1950 example.
                                    working_1[0] = firstink[0] + x2;
                                    working_1[1] = firstink[1] + y2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    // Second block of this row, z2 in from the left wall.
                                    working_1[0] = firstink[0] + z2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    // x1 is the X of the first interior column, so from here the
                                    // row lines up with the interior grid (675 in the example).
                                    working_1[0] = firstink[0] + x1;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion


                                    // Adds columns − 5 more blocks at spacing D, ending on the
                                    // last interior column at x1 + (columns − 5)·D. Because the
                                    // margins are symmetric, that equals xDistance − x1 (975 and
                                    // 1275 in the example).
                                    for (int l = 0; l < horizNumber - 5; l++)
                                    {
                                        working_1[0] = working_1[0] + D;
                                        new_block = InsertBlock(app, block, working_1);
                                        new_block.XScaleFactor = block_width;
                                        new_block.YScaleFactor = block_width;
                                        new_block.ZScaleFactor = block_width;
                                        #region //ATTRIBUTE
                                        if (parametres.Keys.Count > 0)
                                        {
                                            SetupAttribs(new_block, parametres);
                                            new_block.Update();
                                        }
                                        #endregion

                                    }

                                    // Moving by x1 − z2 lands at xDistance − z2, the mirror of the
                                    // left z2 column: 1275 + 675 − 405 = 1545 = 1950 − 405.
                                    working_1[0] = working_1[0] + x1 - z2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    // Moving by z2 − x2 lands at xDistance − x2, mirroring the
                                    // left x2 column: 1545 + 405 − 134.865 = 1815.135.
                                    working_1[0] = working_1[0] + z2 - x2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion




                                    // The second edge row sits z1 above the bottom wall and
                                    // repeats the full column pattern of the first edge row.
                                    working_1[0] = firstink[0] + x2;
                                    working_1[1] = firstink[1] + z1;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    working_1[0] = firstink[0] + z2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    working_1[0] = firstink[0] + x1;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    for (int l = 0; l < horizNumber - 5; l++)
                                    {
                                        working_1[0] = working_1[0] + D;
                                        new_block = InsertBlock(app, block, working_1);
                                        new_block.XScaleFactor = block_width;
                                        new_block.YScaleFactor = block_width;
                                        new_block.ZScaleFactor = block_width;
                                        #region //ATTRIBUTE
                                        if (parametres.Keys.Count > 0)
                                        {
                                            SetupAttribs(new_block, parametres);
                                            new_block.Update();
                                        }
                                        #endregion
                                    }


                                    working_1[0] = working_1[0] + x1 - z2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    working_1[0] = working_1[0] + z2 - x2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion



                                    // This row sits at y1, the same height as interior row j = 2.
                                    // Only the four wall-side columns are inserted because the
                                    // interior grid already covers the middle columns of this row.
                                    working_1[0] = firstink[0] + x2;
                                    working_1[1] = firstink[1] + y1;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    working_1[0] = firstink[0] + z2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    // The cursor jumps across the interior columns without
                                    // inserting, ending at firstink + x1 + (columns − 5)·D, so the
                                    // right-side offsets below mirror the left ones.
                                    working_1[0] = firstink[0] + x1;
                                    for (int l = 0; l < horizNumber - 5; l++)
                                    {
                                        working_1[0] = working_1[0] + D;
                                    }

                                    working_1[0] = working_1[0] + x1 - z2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    working_1[0] = working_1[0] + z2 - x2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion




                                    // Runs rows − 5 times, one for each interior row from j = 3 to
                                    // rows − 3. Together with the y1 row, this gives every
                                    // interior row its four wall-side blocks.
                                    for (int l = 0; l < vertNumber - 5; l++)
                                    {
                                        // X is reset on each pass because the previous pass left
                                        // the cursor on the right side, while Y keeps climbing by
                                        // S.
                                        working_1[0] = firstink[0] + x2;
                                        working_1[1] = working_1[1] + S;

                                        new_block = InsertBlock(app, block, working_1);
                                        new_block.XScaleFactor = block_width;
                                        new_block.YScaleFactor = block_width;
                                        new_block.ZScaleFactor = block_width;
                                        #region //ATTRIBUTE
                                        if (parametres.Keys.Count > 0)
                                        {
                                            SetupAttribs(new_block, parametres);
                                            new_block.Update();
                                        }
                                        #endregion

                                        working_1[0] = firstink[0] + z2;
                                        new_block = InsertBlock(app, block, working_1);
                                        new_block.XScaleFactor = block_width;
                                        new_block.YScaleFactor = block_width;
                                        new_block.ZScaleFactor = block_width;
                                        #region //ATTRIBUTE
                                        if (parametres.Keys.Count > 0)
                                        {
                                            SetupAttribs(new_block, parametres);
                                            new_block.Update();
                                        }
                                        #endregion

                                        working_1[0] = firstink[0] + x1;
                                        for (int m = 0; m < horizNumber - 5; m++)
                                        {
                                            working_1[0] = working_1[0] + D;
                                        }

                                        working_1[0] = working_1[0] + x1 - z2;
                                        new_block = InsertBlock(app, block, working_1);
                                        new_block.XScaleFactor = block_width;
                                        new_block.YScaleFactor = block_width;
                                        new_block.ZScaleFactor = block_width;
                                        #region //ATTRIBUTE
                                        if (parametres.Keys.Count > 0)
                                        {
                                            SetupAttribs(new_block, parametres);
                                            new_block.Update();
                                        }
                                        #endregion

                                        working_1[0] = working_1[0] + z2 - x2;

                                        new_block = InsertBlock(app, block, working_1);
                                        new_block.XScaleFactor = block_width;
                                        new_block.YScaleFactor = block_width;
                                        new_block.ZScaleFactor = block_width;
                                        #region //ATTRIBUTE
                                        if (parametres.Keys.Count > 0)
                                        {
                                            SetupAttribs(new_block, parametres);
                                            new_block.Update();
                                        }
                                        #endregion
                                    }

                                    // The top edge rows are measured down from second[1], which
                                    // after RotateArea is the top wall. second − y2 mirrors the
                                    // bottom y2 row with the same full column pattern.
                                    working_1[0] = firstink[0] + x2;
                                    working_1[1] = second[1] - y2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    // Second block of the top y2 row, z2 in from the left wall.
                                    working_1[0] = firstink[0] + z2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    // First interior-aligned column of the top y2 row; the loop
                                    // below continues it at spacing D.
                                    working_1[0] = firstink[0] + x1;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    for (int l = 0; l < horizNumber - 5; l++)
                                    {
                                        working_1[0] = working_1[0] + D;
                                        new_block = InsertBlock(app, block, working_1);
                                        new_block.XScaleFactor = block_width;
                                        new_block.YScaleFactor = block_width;
                                        new_block.ZScaleFactor = block_width;
                                        #region //ATTRIBUTE
                                        if (parametres.Keys.Count > 0)
                                        {
                                            SetupAttribs(new_block, parametres);
                                            new_block.Update();
                                        }
                                        #endregion
                                    }

                                    // Right-side mirror of the z2 column on the top y2 row.
                                    working_1[0] = working_1[0] + x1 - z2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    working_1[0] = working_1[0] + z2 - x2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    // The second-from-top edge row sits at second − z1, mirroring
                                    // the bottom z1 row, with the same full column pattern.
                                    working_1[0] = firstink[0] + x2;
                                    working_1[1] = second[1] - z1;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion
                                    working_1[0] = firstink[0] + z2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    working_1[0] = firstink[0] + x1;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    for (int l = 0; l < horizNumber - 5; l++)
                                    {
                                        working_1[0] = working_1[0] + D;
                                        new_block = InsertBlock(app, block, working_1);
                                        new_block.XScaleFactor = block_width;
                                        new_block.YScaleFactor = block_width;
                                        new_block.ZScaleFactor = block_width;
                                        #region //ATTRIBUTE
                                        if (parametres.Keys.Count > 0)
                                        {
                                            SetupAttribs(new_block, parametres);
                                            new_block.Update();
                                        }
                                        #endregion
                                    }

                                    // Right-side z2 mirror on the second-from-top row; the next
                                    // step moves on to the x2 mirror.
                                    working_1[0] = working_1[0] + x1 - z2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion

                                    working_1[0] = working_1[0] + z2 - x2;
                                    new_block = InsertBlock(app, block, working_1);
                                    new_block.XScaleFactor = block_width;
                                    new_block.YScaleFactor = block_width;
                                    new_block.ZScaleFactor = block_width;
                                    #region //ATTRIBUTE
                                    if (parametres.Keys.Count > 0)
                                    {
                                        SetupAttribs(new_block, parametres);
                                        new_block.Update();
                                    }
                                    #endregion




                                } //if (Globals.InsertAutoMode == InsertAutoMode.CompactTheWallSprinklers)
                                #endregion ALTERNATE ALL

                                #region //FILL AREA
                                // MaximumDistanceAccordingToTheNorm places blocks at exactly D and
                                // S, starting half a spacing from the lower-left walls. Any
                                // leftover length ends up at the far walls.
                                if (Globals.InsertAutoMode == InsertAutoMode.MaximumDistanceAccordingToTheNorm)
                                {
                                    // The differences are recomputed with their signs. After
                                    // RotateArea both are positive and match the earlier absolute
                                    // values.
                                    xDistance = second[0] - first[0];
                                    yDistance = second[1] - first[1];
                                    double areaWidth = xDistance;
                                    // x is reused to hold the room height for this branch.
                                    x = yDistance;
                                    // Rounds to the nearest count, with exact halves going to the
                                    // even neighbour. The last block sits at (count − 0.5)·D,
                                    // which never passes the far wall because count ≤ width/D +
                                    // 0.5. Example: 1000/300 gives 3, with blocks at 150, 450 and
                                    // 750.
                                    horizNumber = (int)Math.Round(areaWidth / D, 0);
                                    vertNumber = (int)Math.Round(x / S, 0);
                                    // In this branch y and z are the average cell width and
                                    // height, not margins, and they only feed the warning check. A
                                    // count of 0 makes them infinite, so the check passes and the
                                    // loops draw nothing.
                                    y = areaWidth / horizNumber;
                                    z = x / vertNumber;

                                    if (Math.Abs(y) < minDistanceToWall || Math.Abs(z) < minDistanceToWall)
                                    {
                                        DialogResult ret = MessageBox.Show("UWAGA: Zbyt mała odległość tryskaczy od ściany! Czy chcesz kontynuować?", "LIFEcad",
                                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                        if (ret == DialogResult.No)
                                        {
                                            RestoreInsertSetting(app.ActiveDocument);
                                            return false;
                                        }
                                    }

                                    // The margin is fixed at D/2 and S/2 whatever the room size.
                                    // In the 1000 example this leaves 250 at the far wall.
                                    first[0] = first[0] + D / 2; //shift first ordinate by half of the spacing
                                    first[1] = first[1] + S / 2; //shift first ordinate by half of the spacing

                                    GcadVbaLib.GcadBlockReference block1 = null; //first inserted block
                                    for (int j = 0; j < vertNumber; j++)
                                        for (int i = 0; i < horizNumber; i++)
                                        {
                                            working[0] = first[0] + D * i; //coordinate with applied layout (X)
                                            working[1] = first[1] + S * j; //coordinate with applied layout (Y)

                                            if (i == 0 && j == 0)
                                            {
                                                block1 = InsertBlock(app, block, working);
                                                block1.XScaleFactor = block_width;
                                                block1.YScaleFactor = block_width;
                                                block1.ZScaleFactor = block_width;

                                                #region //ATTRIBUTE
                                                if (parametres.Keys.Count > 0)
                                                {
                                                    SetupAttribs(block1, parametres);
                                                    block1.Update();
                                                }
                                                #endregion
                                            }
                                            else
                                                block1.Copy().Move(first, working);
                                        }
                                } //if (Globals.InsertAutoMode == InsertAutoMode.MaximumDistanceAccordingToTheNorm)
                                #endregion

                                // Runs after whichever branch matched. If Globals.InsertAutoMode
                                // matches none of the four, nothing is drawn but settings are
                                // still backed up, restored, and the method returns true.
                                RestoreInsertSetting(app.ActiveDocument);
                            } //if second != null
                        } //if first != null
                    } //try
                    catch (Exception ex)
                    {
                        // Only the exception message is logged, and the caller just sees false.
                        logger.Error(ex.Message);
                        return false;
                    }
                } //doc != null
            } //app != null
            // Reached on success and also when there is no application or document or a pick
            // returned null.
            return true;
        }

        /// <summary>
        /// Reorders two corner points in place so that first becomes the lower-left corner and
        /// second the upper-right one. Only X and Y are touched. xDistance and yDistance must be
        /// the absolute corner differences, because the swaps are done by adding and subtracting
        /// them.
        /// </summary>
        private static void RotateArea(double[] first, double[] second, double xDistance, double yDistance)
        {
            // Both coordinates of second are smaller, so the two points are swapped whole.
            if (second[0] < first[0] && second[1] < first[1])
            {
                var xt = first[0];
                var yt = first[1];
                first[0] = second[0];
                first[1] = second[1];
                second[0] = xt;
                second[1] = yt;
            }

            if (second[0] < first[0] && second[1] > first[1])
            {
                // first.x − xDistance equals second.x, and second.x + xDistance equals first.x, so
                // only the X values trade places. Example: first (10,0) and second (4,5) become
                // first (4,0) and second (10,5).
                first[0] = first[0] - xDistance;  //x needs to be subtracted because by default first is always left and second is always right
                second[0] = second[0] + xDistance;
            }

            if (second[0] > first[0] && second[1] < first[1])
            {
                // Same trick on Y: first (0,10) and second (5,4) become first (0,4) and second
                // (5,10). After any one of these cases, none of the later conditions hold.
                first[1] = first[1] - yDistance; //y needs to be subtracted because by default first is always bottom and second is always up
                second[1] = second[1] + yDistance;
            }
        }
        /// <summary>
        /// Starts an interactive insert of the block file, then places multiple − 1 further copies,
        /// each offset by (width, height) from the previous one. Returns true once a new block
        /// reference is found. Returns false if model space did not grow or the newest object is
        /// unchanged. Throws when no application or document is available.
        /// </summary>
        public bool InsertBlock(string block, Hashtable[] attribute, double width, double height, int multiple, bool rotate = false)
        {
            // Index into attribute for the block currently being filled; it advances once per
            // extra block placed.
            int list_index = 0;

            GcadVbaLib.GcadApplication app = System.Runtime.InteropServices.Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;
            // With both offsets zero, every copy would land on the same point, so only one block
            // is placed.
            if (width == 0.0 && height == 0.0)
                multiple = 1;

            if (app != null && app.ActiveDocument != null)
            {
                // Sends an escape character first so any command already running at the CAD prompt
                // is cancelled before the insert starts.
                SendCmd("\x1b");
                Interaction.AppActivate(app.Caption); //get focus into the GstarCAD window

                // Baseline entity count in model space, used later to tell whether the insert
                // actually added something.
                int prev = app.ActiveDocument.ModelSpace.Count;
                // The pickfirst set serves as a scratch selection. Selecting gcSelectionSetLast
                // fetches the newest entity, which is remembered in first so a later newest entity
                // can be compared against it.
                var pickFirst = app.ActiveDocument.PickfirstSelectionSet;
                object first = null;
                if (pickFirst != null)
                {
                    pickFirst.Select(GcadVbaLib.GcSelect.gcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    if (pickFirst.Count > 0)
                    {
                        first = pickFirst.Item(0);
                    }
                    // Clearing the set stops the user's existing selection from feeding into the
                    // insert command.
                    pickFirst.Clear();
                }
                try
                {

                    // This sits inside the try so the finally block restores the settings even
                    // when the loop returns early.
                    BackUpInsertSetting(app.ActiveDocument);

                    //WAIT FOR USER TO INITIATE INSERT
                    string str = "";
                    if (rotate == false)
                    {
                        // Builds a LISP command string. Backslashes become slashes because a
                        // backslash starts an escape inside LISP strings. pause waits for the
                        // user's insertion point, the two "1" values are the X and Y scale, "0"
                        // fixes the rotation, and the trailing CR/LF submits the line.
                        str = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" \"0\")\r\n", block.Replace('\\', '/')); //block inserted without promting user for rotation

                        SendCmd(str);
                    }
                    else
                    {
                        // Here the rotation is left to a second pause, so the user picks it
                        // interactively.
                        str = string.Format("(command \"_-insert\" \"{0}\" pause \"1\" \"1\" pause)\r\n", block.Replace('\\', '/')); //user is promted for rotation
                        SendCmd(str);
                        // Polls the entity count after waits of 1, 3.5 and 3.9 seconds, about 8.4
                        // seconds in total, and stops waiting as soon as the count grows. The
                        // non-rotating path does no waiting.
                        if (prev == app.ActiveDocument.ModelSpace.Count)
                        {
                            Thread.Sleep(1000);
                            if (prev == app.ActiveDocument.ModelSpace.Count)
                            {
                                Thread.Sleep(3500);
                                if (prev == app.ActiveDocument.ModelSpace.Count)
                                {
                                    Thread.Sleep(3900);
                                }
                            }
                        }
                    }
                    // If model space has not grown, control skips to the final return false after
                    // the finally block runs.
                    if (prev < app.ActiveDocument.ModelSpace.Count)
                    {
                        if (pickFirst != null)
                        {
                            pickFirst.Clear();
                            pickFirst.Select(GcadVbaLib.GcSelect.gcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                            // The newest entity is fetched again. An empty result, or the same
                            // object captured before the insert, means the insert placed nothing
                            // new.
                            if (pickFirst.Count <= 0 || pickFirst.Item(0) == first)
                            {
                                return false;
                            }
                            else
                            {
                                // If the newest entity is not a block reference, the cast gives
                                // null, the loop is skipped and the method returns true with no
                                // attributes set.
                                GcadVbaLib.GcadBlockReference reference = pickFirst.Item(0) as GcadVbaLib.GcadBlockReference;
                                while (reference != null)
                                {
                                    // A single Hashtable is shared by every block. With two or
                                    // more, block number k uses attribute[k], so the array needs
                                    // one entry per block placed. For multiple = 3 that means
                                    // entries 0, 1 and 2.
                                    var one_attrib = attribute[attribute.Count() > 1 ? list_index : 0];

                                    if (one_attrib.Keys.Count > 0)
                                    {
                                        SetupAttribs(reference, one_attrib);
                                        reference.Update();
                                    }
                                    // The counter drops after each filled block. A multiple of 1,
                                    // 0 or a negative value still leaves the user's own block and
                                    // then stops.
                                    multiple = multiple - 1;
                                    if (multiple <= 0)
                                    {
                                        break;
                                    }
                                    // InsertionPoint comes back as a variant. A missing or short
                                    // array ends the repetition without failing the call.
                                    var pnt = reference.InsertionPoint as double[];
                                    if (pnt == null || pnt.Length < 3)
                                    {
                                        break;
                                    }
                                    // Each copy is offset from the previous copy, not from the
                                    // first. With a user pick at (0,0), width 500, height 0 and
                                    // multiple 3, blocks land at (0,0), (500,0) and (1000,0), all
                                    // keeping the original Z.
                                    var pnt1 = new double[3] { pnt[0] + width, pnt[1] + height, pnt[2] };
                                    // The returned reference becomes the current one for the next
                                    // pass. A null return ends the loop.
                                    reference = InsertBlock(app, block, pnt1);
                                    list_index++;
                                }
                                return true;
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on every exit from the try, including the returns inside the loop and
                    // an exception thrown out of it.
                    RestoreInsertSetting(app.ActiveDocument);
                }
            }
            else
                throw new Exception(Translator.Trans.T("Nie odnaleziono środowiska CAD"));
            // Reached when model space did not grow or when there was no pickfirst set to inspect.
            return false;
        }

        /// <summary>
        /// Copies values from a Hashtable onto a block's attributes, matching each attribute tag to
        /// a key without regard to case. Attributes with no matching key keep their text, and keys
        /// with no matching tag are ignored. All errors are logged and swallowed, so the caller
        /// cannot tell whether every value was written.
        /// </summary>
        private void SetupAttribs(GcadVbaLib.GcadBlockReference obj, Hashtable attributes)
        {
            if (obj != null)
            {
                try
                {
                    // GetAttributes returns a variant array. If the cast fails or the block has no
                    // attributes array, nothing is changed.
                    var atribs = obj.GetAttributes() as object[];
                    if (atribs != null)
                    {
                        foreach (var a in atribs)
                        {
                            var ar = a as GcadVbaLib.GcadAttributeReference;
                            if (ar != null)
                            {
                                var tag = ar.TagString;
                                // Keys are enumerated as strings. A non-string key throws
                                // InvalidCastException, which the outer catch logs, leaving the
                                // remaining attributes unset.
                                foreach (string key in attributes.Keys)
                                {
                                    // Invariant, case-insensitive comparison, so tag "TYPE"
                                    // matches key "type". A null tag matches nothing.
                                    if (tag != null && tag.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        try
                                        {
                                            // A null value throws on ToString; the inner catch
                                            // then writes a single space and logs the error, and
                                            // moves on to the next attribute.
                                            ar.TextString = attributes[key].ToString();

                                        }
                                        catch (Exception ex)
                                        {
                                            ar.TextString = " ";
                                            logger.Error(ex.Message);
                                        }
                                        // Stops after the first matching key, so if two keys
                                        // differ only in case, whichever the Hashtable enumerates
                                        // first wins.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The whole attribute pass is abandoned on this error, but the exception does
                    // not reach the caller.
                    logger.Error(ex.Message);
                }
            }
        }
        /// <summary>
        /// Builds a tag-to-text Hashtable from a block's attributes. It returns an empty table for
        /// a null block or one without an attributes array. If two attributes share a tag, the
        /// later one overwrites the earlier.
        /// </summary>
        private Hashtable GetAllAttribs(GcadVbaLib.GcadBlockReference obj)
        {
            Hashtable retList = new Hashtable();
            if (obj != null)
            {
                var atribs = obj.GetAttributes() as object[];
                if (atribs != null)
                {
                    foreach (var a in atribs)
                    {
                        var ar = a as GcadVbaLib.GcadAttributeReference;
                        if (ar != null)
                        {
                            var tag = ar.TagString;
                            var val = ar.TextString;
                            retList[tag] = val;
                        }
                    }
                }
            }
            return retList;
        }


        /// <summary>
        /// For each entry in insertEnv, saves the document's current value of that variable and
        /// then applies the entry's preset value. A null document changes nothing.
        /// </summary>
        void BackUpInsertSetting(GcadVbaLib.GcadDocument doc)
        {
            if (doc == null)
            {
                return;
            }

            for (int i = 0; i < insertEnv.Count; i++)
            {
                var one = insertEnv[i];
                
                // The read comes before the write so the value in force before the insert is what
                // lands in backup.
                one.backup = doc.GetVariable(one.ID);
                doc.SetVariable(one.ID, one.value);
            }
        }
        /// <summary>
        /// Finds the first layer whose name equals name and sets its visibility. Nothing happens if
        /// no layer matches or if app is null.
        /// </summary>
        private void SetLayerOn(GcadVbaLib.GcadApplication app, string name, bool on)
        {
            if (app == null)
            {
                return;
            }
            var layers = app.ActiveDocument.Layers;
            // Walks indices downward from Count − 1 to 1, so the layer at index 0 is never
            // examined.
            for (int i = layers.Count - 1; i > 0; i--)
            {
                var layer = layers.Item(i);
                // Plain string equality, so the match is ordinal and case-sensitive.
                if (layer.Name == name)
                {
                    // The property is only written when it differs, and the loop stops at the
                    // first match either way.
                    if (layer.LayerOn == on)
                    {
                        break;
                    }
                    layer.LayerOn = on;
                    break;
                }
            }

        }

        /// <summary>
        /// Binds to the running CAD instance, updates the layer, then regenerates the active
        /// viewport so the visibility change shows on screen.
        /// </summary>
        public void SetLayerOn(string name, bool on)
        {
            var app = System.Runtime.InteropServices.Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadVbaLib.GcadApplication;
            SetLayerOn(app, name, on);
            app.ActiveDocument.Regen(GcadVbaLib.GcRegenType.gcActiveViewport);
        }

    }
}
