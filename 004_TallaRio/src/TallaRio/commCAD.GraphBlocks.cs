/*
 * Builds the graph's vertex list from block references in the active AutoCAD drawing. AddBlocks
 * selects INSERT entities on the given sprinkler layers, keeps those whose names mark them as
 * source or sprinkler-related blocks, and either appends a new Vertices entry or updates the one
 * already at the same position. Sprinkler blocks get a Sprinkler object filled from their
 * attributes. Other blocks are classified by name fragments and matched against bend records for
 * elevation and DN. Parse problems in key sprinkler attributes go to errorList, and the method
 * returns the list index of the source block, or -1.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CSharp;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using NLog;
using Cursor = System.Windows.Forms.Cursor;
using MessageBox = System.Windows.Forms.MessageBox;

using DataStructure;
using Globals = DataStructure.Globals;
using Translator;
using Bridge;

namespace TallaRio
{
    public partial class commCAD : IBridgeCAD
	{
		/// <summary>
		/// Changes pointList in place. Modes 0, 3 and 6 read bends from the LIFEcad section; other
		/// modes read them from the current section.
		/// </summary>
		private int AddBlocks(List<Vertices> pointList, AutoCAD.AcadApplication g, List<string> sprinklersLayers, int mode = 0)
		{
			AutoCAD.AcadBlockReference ent = null;
			int indexOfSource = -1;
			AutoCAD.AcadSelectionSet acadSelectionSet = null;
			string sectionName = Globals.CurrentSectionName;
			if (mode == 3 || mode == 0 || mode == 6)
			{
				sectionName = "LIFEcad";
			}
			List<Bend> bends = this.GetBends(sectionName);
			// The filter is one OR group that wraps an AND group of four entries per layer, plus
			// the opening and closing OR markers. With two layers, filterCount is 2*4+2 = 10:
			// index 0 is <OR, indices 1-4 and 5-8 are the two AND groups, and index 9 is OR>.
			int filterCount = sprinklersLayers.Count * 4 + 2;
			short[] filterType = new short[filterCount];
			object[] filterData = new object[filterCount];
			filterType[0] = -4;
			filterData[0] = "<OR";
			filterType[filterCount - 1] = -4;
			filterData[filterCount - 1] = "OR>";
			int layerIndex = 0;
			// Group code -4 marks a conditional operator, 0 the entity type and 8 the layer name,
			// so each group matches INSERT entities on one layer. i steps by 4 while layerIndex
			// steps by 1.
			for (int i = 1; i < filterCount - 1; i += 4)
			{
				filterType[i] = -4;
				filterData[i] = "<AND";
				filterType[i + 1] = 0;
				filterData[i + 1] = "INSERT";
				filterType[i + 2] = 8;
				filterData[i + 2] = sprinklersLayers[layerIndex];
				filterType[i + 3] = -4;
				filterData[i + 3] = "AND>";
				layerIndex++;
			}
			// The named set is cleared before selecting and deleted after the loop, so each call
			// starts from an empty set of this name.
			acadSelectionSet = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetInsert");
			acadSelectionSet.Clear();
			acadSelectionSet.Select(AutoCAD.AcSelect.acSelectionSetAll, null, null, filterType, filterData);
			int count = acadSelectionSet.Count;
			this.Print("Liczba bloków: " + Conversions.ToString(count));
			int firstIndex = 0;
			int lastIndex = count - 1;
			for (int j = firstIndex; j <= lastIndex; j++)
			{
				double bendDn = 0.0;
				// Progress is printed every tenth block, at j = 0, 10, 20 and so on.
				if (j % 10 == 0)
				{
					this.Print("Proszę czekać " + Conversions.ToString(j) + "/" + Conversions.ToString(count));
				}
				ent = (acadSelectionSet.Item(j) as AutoCAD.AcadBlockReference);
				string name = ent.Name;
				// Loop blocks are skipped entirely. Of the rest, only names containing the source
				// block name or "_spr" become vertices.
				if (!name.Contains(configData.GetLoopBlockName()))
				{
					if (name.Contains(configData.GetSourceBlockName()) || name.IndexOf("_spr") >= 0)
					{
						// The new vertex takes the current list count as its ID and the block's
						// insertion point as its coordinates.
						Vertices pt = new Vertices(pointList.Count, ent.InsertionPoint[0], ent.InsertionPoint[1], ent.InsertionPoint[2], g.ActiveDocument.Name);
						pt.Type = 1;
						pt.W = 1;
						pt.BlockName = name;
						if (name.Contains("spr_bend_"))
						{
							pt.IsBend = true;
						}
						Hashtable allAttribs = this.GetAllAttribs(ent);
						if (this.GetAttribFromHashtable("BLOCK_TYPE", allAttribs) == "Sprinkler")
						{
							pt.EType = ElemetType.Sprinkler;
							Sprinkler sprinkler = new Sprinkler();
							sprinkler.Name = this.GetAttribFromHashtable("NAME", allAttribs);
							sprinkler.OccupancyHazard = this.GetAttribFromHashtable("OCCUPANCY_HAZARD", allAttribs);
							sprinkler.SprinklerType = this.GetAttribFromHashtable("SPRINKLER_TYPE", allAttribs);
							// TryParse leaves minDensity at 0 when the attribute does not parse.
							double minDensity = 0.0;
							double.TryParse(this.GetAttribFromHashtable("MIN_DENSITY", allAttribs), out minDensity);
							sprinkler.MinimumDensity = minDensity;
							try
							{
								sprinkler.SprinklerCount = int.Parse(this.GetAttribFromHashtable("DESCRIPTION_01", allAttribs));
							}
							catch (Exception)
							{
								sprinkler.SprinklerCount = 0;
							}
							try
							{
								// A value of 0 and an unparsable value both fall back to 375.
								sprinkler.MinimumCalculateArea = double.Parse(this.GetAttribFromHashtable("DESCRIPTION_02", allAttribs));
								if (sprinkler.MinimumCalculateArea == 0.0)
								{
									sprinkler.MinimumCalculateArea = 375.0;
								}
							}
							catch (Exception)
							{
								sprinkler.MinimumCalculateArea = 375.0;
							}
							try
							{
								sprinkler.Elevation = double.Parse(this.GetAttribFromHashtable("ELEVATION", allAttribs));
							}
							catch (Exception)
							{
								sprinkler.Elevation = 0.0;
							}
							try
							{
								sprinkler.KFactor = double.Parse(this.GetAttribFromHashtable("K-FACTOR_OFF", allAttribs));
							}
							catch (Exception)
							{
								// A bad K-factor is reported with the rounded position only when
								// SprinklerType is non-empty. KFactor becomes 0 either way.
								if (sprinkler.SprinklerType != "")
								{
									double x = Math.Round(ent.InsertionPoint[0], 2);
									double y = Math.Round(ent.InsertionPoint[1], 2);
									errorList.Add(string.Concat(new string[]
									{
										"Błąd parametru K-FACTOR w tryskaczu. X=",
										x.ToString(),
										" Y=",
										y.ToString(),
										" ",
										this.GetAttribFromHashtable("K-FACTOR_OFF", allAttribs)
									}));
								}
								sprinkler.KFactor = 0.0;
							}
							try
							{
								// When DESCRIPTION_03 is 0 or unparsable, the DN is looked up from
								// the K-factor set just above, which may itself be 0.
								sprinkler.DNMm = double.Parse(this.GetAttribFromHashtable("DESCRIPTION_03", allAttribs));
								if (sprinkler.DNMm == 0.0)
								{
									sprinkler.DNMm = (double)Globals.aGetSprinklerDNByK(sprinkler.KFactor);
								}
							}
							catch (Exception)
							{
								sprinkler.DNMm = (double)Globals.aGetSprinklerDNByK(sprinkler.KFactor);
							}
							try
							{
								sprinkler.MinimumPressureAtSprinkler = double.Parse(this.GetAttribFromHashtable("MIN_PRESSURE_AT_SPRINKLER", allAttribs));
							}
							catch (Exception)
							{
								if (sprinkler.SprinklerType != "")
								{
									double x = Math.Round(ent.InsertionPoint[0], 2);
									double y = Math.Round(ent.InsertionPoint[1], 2);
									errorList.Add("Błąd parametru MIN_PRESSURE_AT_SPRINKLER w tryskaczu. X=" + x.ToString() + " Y=" + y.ToString());
								}
								sprinkler.MinimumPressureAtSprinkler = 0.0;
							}
							// A point already in the list at this position is updated instead of
							// duplicated, so the sprinkler data replaces whatever an earlier block
							// stored there.
							if (!this.CheckPointExist(pointList, pt) && !name.Contains(configData.GetLoopBlockName()))
							{
								pt.sSprinkler = sprinkler;
								pointList.Add(pt);
								if (name.Contains(configData.GetSourceBlockName()))
								{
									indexOfSource = pointList.Count - 1;
								}
							}
							else
							{
								pointList[this.GetPointID(pointList, pt)].Type = 1;
								pointList[this.GetPointID(pointList, pt)].EType = ElemetType.Sprinkler;
								pointList[this.GetPointID(pointList, pt)].sSprinkler = sprinkler;
								pointList[this.GetPointID(pointList, pt)].PType = PipeType.Other;
								pointList[this.GetPointID(pointList, pt)].BlockName = pt.BlockName;
								if (name.Contains(configData.GetSourceBlockName()))
								{
									indexOfSource = this.GetPointID(pointList, pt);
								}
								if (name.Contains("spr_bend_"))
								{
									pointList[this.GetPointID(pointList, pt)].IsBend = true;
									// The bend loop does not stop at the first hit. If several
									// bends lie within 0.001 of the insertion point in X and Y,
									// the last one sets H and BendDN.
									foreach (Bend bend in bends)
									{
										if (Math.Abs(bend.X - ent.InsertionPoint[0]) < 0.001 && Math.Abs(bend.Y - ent.InsertionPoint[1]) < 0.001)
										{
											pointList[this.GetPointID(pointList, pt)].H = bend.Elevation;
											pointList[this.GetPointID(pointList, pt)].BendDN = bend.Dn;
										}
									}
								}
							}
						}
						else
						{
							if (name.Contains("spr_bend_"))
							{
								foreach (Bend bend in bends)
								{
									if (Math.Abs(bend.X - ent.InsertionPoint[0]) < 0.001 && Math.Abs(bend.Y - ent.InsertionPoint[1]) < 0.001)
									{
										pt.H = bend.Elevation;
										bendDn = bend.Dn;
									}
								}
								pt.EType = ElemetType.Bend;
								pt.IsBend = true;
							}
							else
							{
								// The specific riser prefixes must be tested before "spr_riser_",
								// which also matches them. Reordering would classify up and down
								// risers as Riser_UP_DOWN.
								if (name.Contains("spr_riser_up_"))
								{
									pt.EType = ElemetType.Riser_UP;
								}
								else
								{
									if (name.Contains("spr_riser_down_"))
									{
										pt.EType = ElemetType.Riser_DOWN;
									}
									else
									{
										if (name.Contains("spr_riser_"))
										{
											pt.EType = ElemetType.Riser_UP_DOWN;
										}
										else
										{
											if (name.Contains("spr_pump_"))
											{
												pt.EType = ElemetType.Pump;
											}
											else
											{
												pt.EType = ElemetType.Other;
											}
										}
									}
								}
							}
							// Long-arc blocks never create a vertex. They always reach the else
							// branch, where they mark a vertex found at the same position with
							// IsLongArc.
							if (!this.CheckPointExist(pointList, pt) && !name.Contains(configData.GetLoopBlockName()) && !name.Contains(configData.GetLongArcBlockName()))
							{
								pt.sSprinkler = null;
								pt.ID = pointList.Count;
								pointList.Add(pt);
								if (name.Contains(configData.GetSourceBlockName()))
								{
									indexOfSource = pointList.Count - 1;
								}
							}
							else
							{
								try
								{
									// The existing vertex takes this block's type, but an Other
									// classification does not overwrite a more specific EType
									// stored earlier.
									pointList[this.GetPointID(pointList, pt)].Type = 3;
									if (pt.EType != ElemetType.Other)
									{
										pointList[this.GetPointID(pointList, pt)].EType = pt.EType;
									}
									pointList[this.GetPointID(pointList, pt)].sSprinkler = null;
									pointList[this.GetPointID(pointList, pt)].PType = PipeType.Other;
									pointList[this.GetPointID(pointList, pt)].BlockName = pt.BlockName;
									// bendDn is reset to 0 for every block, so this stores 0 unless
									// a bend matched this block's position.
									pointList[this.GetPointID(pointList, pt)].BendDN = bendDn;
									// IsBend is only ever raised here, and H is filled only when
									// the stored elevation is 0, so data set by earlier blocks is
									// kept.
									if (!pointList[this.GetPointID(pointList, pt)].IsBend)
									{
										pointList[this.GetPointID(pointList, pt)].IsBend = pt.IsBend;
									}
									if (pointList[this.GetPointID(pointList, pt)].H == 0.0)
									{
										pointList[this.GetPointID(pointList, pt)].H = pt.H;
									}
									if (name.Contains(configData.GetLongArcBlockName()))
									{
										pointList[this.GetPointID(pointList, pt)].IsLongArc = true;
									}
									if (name.Contains(configData.GetSourceBlockName()))
									{
										indexOfSource = this.GetPointID(pointList, pt);
									}
								}
								catch (Exception ex)
								{
									logger.Error(ex.Message);
								}
							}
						}
					}
				}
			}
			acadSelectionSet.Clear();
			acadSelectionSet.Delete();
			// Each source-block match overwrites indexOfSource, so the result is the index for the
			// last source block in selection order.
			return indexOfSource;
		}
	}
}
