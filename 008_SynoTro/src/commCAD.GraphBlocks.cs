/*
 * Reads block references from the active drawing into a shared list of points and returns the list
 * index of the source block, or -1 if no source block was met. A filter built from the given
 * layers selects the INSERT entities on them. Each kept block becomes a Vertices point that is
 * classed by its BLOCK_TYPE attribute and its name. The point is then either appended or merged
 * into the point that CheckPointExist and GetPointID find at the same place. Bends take elevation
 * and diameter from GetBends data for a section chosen by mode, and attribute parse failures go
 * into errorList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridge;
using DataStructure;
using Globals = DataStructure.Globals;
using GcadVbaLib;

namespace SynoTro
{
    public partial class commCAD : IBridgeCAD
    {
        #region AddBlocks

        /// <summary>
        /// Pobiera bloki i włącza je do listy
        /// </summary>
        private int AddBlocks(List<Vertices> pointList, GcadApplication g, List<string> sprinklersLayers, int mode = 0)
        {
            GcadBlockReference block;
            // Stays -1 unless a block whose name contains the source block name is added or
            // merged; a later source block overwrites an earlier index.
            int indexOfSource = -1;
        
            GcadSelectionSet ss = null;
            string secName = Globals.CurrentSectionName;
            // Modes 0, 3 and 6 read bend data from the fixed "LIFEcad" section, and any other mode
            // uses the current section name.
            if (mode == 3 || mode == 0 || mode == 6)
            {
                secName = "LIFEcad";
            }
            var list_of_bends = GetBends(secName);
            // Each layer needs four filter entries plus one opening and one closing entry, so two
            // layers give 2*4+2 = 10 entries.
            int selcount = (sprinklersLayers.Count * 4) + 2;
            short[] sfilterType = new short[selcount];
            object[] sfilterData = new object[selcount];

            // Group code -4 marks a conditional operator, 0 the entity type and 8 the layer, so
            // the filter reads OR over (AND of INSERT and layer) for each layer.
            sfilterType[0] = -4;
            sfilterData[0] = "<OR";
            sfilterType[selcount - 1] = -4;
            sfilterData[selcount - 1] = "OR>";
            int j = 0;
            // With two layers the loop fills indices 1-4 for layer 0 and 5-8 for layer 1, and j
            // walks the layer list in step with i.
            for (int i = 1; i < selcount - 1; i = i + 4)
            {
                sfilterType[i] = -4;
                sfilterData[i] = "<AND";
                sfilterType[i + 1] = 0;
                sfilterData[i + 1] = "INSERT";
                sfilterType[i + 2] = 8;
                sfilterData[i + 2] = sprinklersLayers[j];
                sfilterType[i + 3] = -4;
                sfilterData[i + 3] = "AND>";
                j++;
            }
            // The named selection set is emptied before the select and deleted at the end of the
            // method.
            ss = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetInsert");
            ss.Clear();
            ss.Select(GcSelect.gcSelectionSetAll, null, null, sfilterType, sfilterData);
            int count = ss.Count;
            Print(@"Liczba bloków: " + count);
            for (int i = 0; i < count; i++)
            {
                double Dn = 0.0;
                // Progress is printed for blocks 0, 10, 20 and so on.
                if (i % 10 == 0)
                {
                    Print(@"Proszę czekać " + i + @"/" + count);
                }
                block = ss.Item(i) as GcadBlockReference;
                string blName = block.Name;
                // Loop blocks are dropped at once, before any other test.
                if (blName.Contains(configData.GetLoopBlockName()))
                {
                    continue;
                }
                // Only blocks whose name contains the source block name or "_spr" go on; all
                // others are ignored.
                if (!blName.Contains(configData.GetSourceBlockName()) && blName.IndexOf(@"_spr") < 0)
                {
                    continue;
                }

                // Every candidate starts as Type 1 with W 1 at the block insertion point, tagged
                // with the document name.
                var pt = new Vertices(pointList.Count, block.InsertionPoint[0], block.InsertionPoint[1], block.InsertionPoint[2],
                    g.ActiveDocument.Name) {Type = 1, W = 1, BlockName = blName};
                if (blName.Contains(@"spr_bend_"))
                {
                    pt.IsBend = true;
                }

                var bData = GetAllAttribs(block);
                // Blocks whose BLOCK_TYPE attribute reads "Sprinkler" get sprinkler data; all
                // other blocks are classed by name in the else branch.
                if (GetAttribFromHashtable("BLOCK_TYPE", bData) == @"Sprinkler")
                {
                    pt.EType = ElemetType.Sprinkler;
                    var spr = new Sprinkler
                    {
                        Name = GetAttribFromHashtable("NAME", bData),
                        OccupancyHazard = GetAttribFromHashtable("OCCUPANCY_HAZARD", bData),
                        SprinklerType = GetAttribFromHashtable("SPRINKLER_TYPE", bData)
                    };
                    double md = 0;
                    var mds = GetAttribFromHashtable("MIN_DENSITY", bData);
                    // If MIN_DENSITY does not parse, TryParse leaves md at 0, so the minimum
                    // density becomes 0.
                    double.TryParse(mds, out md);
                    spr.MinimumDensity = md;

                    try
                    {
                        // A missing or non-integer DESCRIPTION_01 gives a count of 0.
                        spr.SprinklerCount = int.Parse(GetAttribFromHashtable("DESCRIPTION_01", bData));
                    }
                    catch (Exception)
                    {
                        spr.SprinklerCount = 0;
                    }
                  
                    try
                    {
                        // A DESCRIPTION_02 that is 0 or does not parse falls back to an area of
                        // 375.
                        spr.MinimumCalculateArea = double.Parse(GetAttribFromHashtable("DESCRIPTION_02", bData));
                        if (spr.MinimumCalculateArea == 0)
                        {
                            spr.MinimumCalculateArea = 375;
                        }
                    }
                    catch (Exception)
                    {
                        spr.MinimumCalculateArea = 375;
                    }
                
                    try
                    {
                        spr.Elevation = double.Parse(GetAttribFromHashtable("ELEVATION", bData));
                    }
                    catch (Exception)
                    {
                        spr.Elevation = 0;
                    }
                   

                    try
                    {
                        // A K-FACTOR_OFF that fails to parse gives 0, and is reported only when
                        // the sprinkler type is not empty.
                        spr.KFactor = double.Parse(GetAttribFromHashtable("K-FACTOR_OFF", bData));
                    }
                    catch (Exception)
                    {
                        if (spr.SprinklerType != @"")
                        {
                            // Coordinates in the message are rounded to two decimals, so
                            // X=1234.5678 shows as X=1234.57.
                            double bkx = Math.Round(block.InsertionPoint[0], 2);
                            double bky = Math.Round(block.InsertionPoint[1], 2);
                            errorList.Add("Błąd parametru K-FACTOR w tryskaczu. X=" + bkx + " Y=" + bky + " " + GetAttribFromHashtable("K-FACTOR_OFF", bData));
                        }

                        spr.KFactor = 0.0;
                    }
                  

                    try
                    {
                        spr.MinimumPressureAtSprinkler = double.Parse(GetAttribFromHashtable("MIN_PRESSURE_AT_SPRINKLER", bData));
                    }
                    catch (Exception)
                    {
                        if (spr.SprinklerType != @"")
                        {
                            double bkx = Math.Round(block.InsertionPoint[0], 2);
                            double bky = Math.Round(block.InsertionPoint[1], 2);
                            errorList.Add("Błąd parametru MIN_PRESSURE_AT_SPRINKLER w tryskaczu. X=" + bkx + " Y=" + bky);
                        }

                        spr.MinimumPressureAtSprinkler = 0.0;
                    }
                   

                    // A new position is appended with its sprinkler data; an existing position
                    // instead has its point turned into a sprinkler, keeping its other fields.
                    if (CheckPointExist(pointList, pt) == false
                        && !blName.Contains(configData.GetLoopBlockName()))
                    {
                        pt.sSprinkler = spr;
                        pointList.Add(pt);
                        if (blName.Contains(configData.GetSourceBlockName()))
                        {
                            indexOfSource = pointList.Count - 1;
                        }
                    }
                    else
                    {
                        // The stored point is set to Type 1, PipeType.Other and this block name,
                        // and its sprinkler data is replaced.
                        pointList[GetPointID(pointList, pt)].Type = 1; //sprinkler
                        pointList[GetPointID(pointList, pt)].EType = ElemetType.Sprinkler;
                        pointList[GetPointID(pointList, pt)].sSprinkler = spr;
                        pointList[GetPointID(pointList, pt)].PType = PipeType.Other;
                        pointList[GetPointID(pointList, pt)].BlockName = pt.BlockName;

                        if (blName.Contains(configData.GetSourceBlockName()))
                        {
                            indexOfSource = GetPointID(pointList, pt);
                        }
                        if (blName.Contains(@"spr_bend_"))
                        {
                            pointList[GetPointID(pointList, pt)].IsBend = true;
                            // Bends match by X and Y within 0.001. If several bends match, the
                            // last one in the list sets the values on the stored point.
                            foreach (var bend in list_of_bends)
                            {
                                if (Math.Abs(bend.X - block.InsertionPoint[0]) < 0.001 && Math.Abs(bend.Y - block.InsertionPoint[1]) < 0.001)
                                {
                                    pointList[GetPointID(pointList, pt)].H = bend.Elevation;
                                    pointList[GetPointID(pointList, pt)].BendDN = bend.Dn;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-sprinkler blocks are classed by name. The riser up and riser down tests
                    // come before the general riser test, since those names also contain
                    // "spr_riser_".
                    if (blName.Contains(@"spr_bend_"))
                    {
                        // Here the matched bend diameter goes into Dn, which is written as BendDN
                        // when an existing point is updated, and into BendDN of the new point.
                        foreach (var bend in list_of_bends)
                        {
                            if (Math.Abs(bend.X - block.InsertionPoint[0]) < 0.001 && Math.Abs(bend.Y - block.InsertionPoint[1]) < 0.001)
                            {
                                pt.H = bend.Elevation;
                                Dn = bend.Dn;
                                pt.BendDN = bend.Dn;
                            }
                        }

                        pt.EType = ElemetType.Bend;
                        pt.IsBend = true;
                    }
                    else if (blName.Contains(@"spr_riser_up_"))
                    {
                        pt.EType = ElemetType.Riser_UP;
                    }
                    else if (blName.Contains(@"spr_riser_down_"))
                    {
                        pt.EType = ElemetType.Riser_DOWN;
                    }
                    else if (blName.Contains(@"spr_riser_"))
                    {
                        pt.EType = ElemetType.Riser_UP_DOWN;
                    }
                    else if (blName.Contains(@"spr_pump_"))
                    {
                        pt.EType = ElemetType.Pump;
                    }
                    else
                    {
                        pt.EType = ElemetType.Other;
                    }
                      
                    // Long arc blocks are never appended as new points; they only mark an existing
                    // point at the same place.
                    if ((CheckPointExist(pointList, pt) == false
                         && !blName.Contains(configData.GetLoopBlockName())) && !blName.Contains(configData.GetLongArcBlockName()))
                    {
                        pt.sSprinkler = null;
                        // The ID is set to the index the point will have after Add.
                        pt.ID = pointList.Count;
                        pointList.Add(pt);
                        if (blName.Contains(configData.GetSourceBlockName()))
                        {
                            indexOfSource = pointList.Count - 1;
                        }
                    }
                    else
                    {
                        // Any exception during the merge is logged and the block is skipped.
                        // Fields already set before the exception stay set.
                        try
                        {
                            // The merged point becomes Type 3. Its element type is overwritten
                            // only when the name gave a specific kind.
                            pointList[GetPointID(pointList, pt)].Type = 3;
                            if (pt.EType != ElemetType.Other) //485 ustawia punkt bez tryskacza na pozostałe mimo ze to tryskacz
                            {
                                pointList[GetPointID(pointList, pt)].EType = pt.EType;
                            }
                            pointList[GetPointID(pointList, pt)].sSprinkler = null;
                            pointList[GetPointID(pointList, pt)].PType = PipeType.Other;
                            pointList[GetPointID(pointList, pt)].BlockName = pt.BlockName;
                            // Dn is reset to 0 for each block, so merging any block that is not a
                            // matched bend sets the stored BendDN to 0.
                            pointList[GetPointID(pointList, pt)].BendDN = Dn;

                            // IsBend can be switched on by a later block but is never switched
                            // off.
                            if (!pointList[GetPointID(pointList, pt)].IsBend)
                            {
                                pointList[GetPointID(pointList, pt)].IsBend = pt.IsBend;
                            }
                            // The stored elevation is kept unless it is 0, in which case the
                            // elevation from this block is used.
                            if (pointList[GetPointID(pointList, pt)].H == 0)
                            {
                                pointList[GetPointID(pointList, pt)].H = pt.H;
                            }
                            if ((blName.Contains(configData.GetLongArcBlockName())))
                                {
                                    pointList[GetPointID(pointList, pt)].IsLongArc = true;
                                }

                                if (blName.Contains(configData.GetSourceBlockName()))
                            {
                                indexOfSource = GetPointID(pointList, pt);
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex.Message);
                        }
                    }
                }
            }
            // The selection set is cleared and deleted, so the next call can add it again under
            // the same name.
            ss.Clear();
            ss.Delete();
            // The returned index refers to pointList as it stands after all blocks were added or
            // merged.
            return indexOfSource;
        }
        #endregion
    }
}
