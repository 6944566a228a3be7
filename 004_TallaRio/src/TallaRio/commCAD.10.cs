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
		/// Returns the index in pointList of the last source block handled, or -1 if there is none.
		/// A block at an existing point updates that point instead of adding a duplicate.
		/// </summary>
		private int AddBlocks(List<Vertices> pointList, AutoCAD.AcadApplication g, List<string> sprinklersLayers, int mode = 0)
		{
			AutoCAD.AcadBlockReference ent = null;
			int result = -1;
			AutoCAD.AcadSelectionSet acadSelectionSet = null;
			string text = Globals.CurrentSectionName;
			// Modes 0, 3 and 6 read bends from the "LIFEcad" section. Other modes read them from
			// the current section.
			bool flag = mode == 3 || mode == 0 || mode == 6;
			if (flag)
			{
				text = "LIFEcad";
			}
			List<Bend> bends = this.GetBends(text);
			// Each layer uses four filter entries (<AND, INSERT, layer, AND>), plus the outer <OR
			// and OR>. For example, 2 layers give 10 entries.
			int num = sprinklersLayers.Count * 4 + 2;
			short[] filterType = new short[num];
			object[] filterData = new object[num];
			filterType[0] = -4;
			filterData[0] = "<OR";
			filterType[num - 1] = -4;
			filterData[num - 1] = "OR>";
			int num2 = 0;
			for (int i = 1; i < num - 1; i += 4)
			{
				filterType[i] = -4;
				filterData[i] = "<AND";
				filterType[i + 1] = 0;
				filterData[i + 1] = "INSERT";
				filterType[i + 2] = 8;
				filterData[i + 2] = sprinklersLayers[num2];
				filterType[i + 3] = -4;
				filterData[i + 3] = "AND>";
				num2++;
			}
			acadSelectionSet = g.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetInsert");
			acadSelectionSet.Clear();
			acadSelectionSet.Select(AutoCAD.AcSelect.acSelectionSetAll, null, null, filterType, filterData);
			int count = acadSelectionSet.Count;
			this.Print("Liczba bloków: " + Conversions.ToString(count));
			int num3 = 0;
			int num4 = count - 1;
			for (int j = num3; j <= num4; j++)
			{
				double num5 = 0.0;
				// Progress is printed every 10 blocks.
				bool flag2 = j % 10 == 0;
				if (flag2)
				{
					this.Print("Proszę czekać " + Conversions.ToString(j) + "/" + Conversions.ToString(count));
				}
				ent = (acadSelectionSet.Item(j) as AutoCAD.AcadBlockReference);
				string name = ent.Name;
				// Loop blocks are skipped completely and never become points.
				bool flag3 = name.Contains(configData.GetLoopBlockName());
				if (!flag3)
				{
					// Only source blocks or names containing "_spr" become points. Every other
					// block is ignored.
					bool flag4 = name.Contains(configData.GetSourceBlockName()) || name.IndexOf("_spr") >= 0;
					if (flag4)
					{
						Vertices vertices = new Vertices(pointList.Count, ent.InsertionPoint[0], ent.InsertionPoint[1], ent.InsertionPoint[2], g.ActiveDocument.Name);
						vertices.Type = 1;
						vertices.W = 1;
						vertices.BlockName = name;
						bool flag5 = name.Contains("spr_bend_");
						if (flag5)
						{
							vertices.IsBend = true;
						}
						Hashtable allAttribs = this.GetAllAttribs(ent);
						bool flag6 = this.GetAttribFromHashtable("BLOCK_TYPE", allAttribs) == "Sprinkler";
						if (flag6)
						{
							vertices.EType = ElemetType.Sprinkler;
							Sprinkler sprinkler = new Sprinkler();
							sprinkler.Name = this.GetAttribFromHashtable("NAME", allAttribs);
							sprinkler.OccupancyHazard = this.GetAttribFromHashtable("OCCUPANCY_HAZARD", allAttribs);
							sprinkler.SprinklerType = this.GetAttribFromHashtable("SPRINKLER_TYPE", allAttribs);
							double num6 = 0.0;
							// If parsing fails, TryParse leaves the density at 0.
							double.TryParse(this.GetAttribFromHashtable("MIN_DENSITY", allAttribs), out num6);
							sprinkler.MinimumDensity = num6;
							try
							{
								// A missing or non-integer count gives 0.
								sprinkler.SprinklerCount = int.Parse(this.GetAttribFromHashtable("DESCRIPTION_01", allAttribs));
							}
							catch (Exception)
							{
								sprinkler.SprinklerCount = 0;
							}
							try
							{
								sprinkler.MinimumCalculateArea = double.Parse(this.GetAttribFromHashtable("DESCRIPTION_02", allAttribs));
								bool flag7 = sprinkler.MinimumCalculateArea == 0.0;
								if (flag7)
								{
									// An area of zero and an unparsable area both fall back to
									// 375.0.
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
								// A bad K-factor is reported only when SPRINKLER_TYPE is
								// non-empty. In every case KFactor falls back to 0.
								bool flag8 = sprinkler.SprinklerType != "";
								if (flag8)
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
								sprinkler.DNMm = double.Parse(this.GetAttribFromHashtable("DESCRIPTION_03", allAttribs));
								// The DN is derived from the K-factor, so K-FACTOR_OFF must be
								// parsed before this step. A zero K from a failed parse feeds
								// straight into this lookup.
								bool flag9 = sprinkler.DNMm == 0.0;
								if (flag9)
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
								bool flag10 = sprinkler.SprinklerType != "";
								if (flag10)
								{
									double x2 = Math.Round(ent.InsertionPoint[0], 2);
									double y2 = Math.Round(ent.InsertionPoint[1], 2);
									errorList.Add("Błąd parametru MIN_PRESSURE_AT_SPRINKLER w tryskaczu. X=" + x2.ToString() + " Y=" + y2.ToString());
								}
								sprinkler.MinimumPressureAtSprinkler = 0.0;
							}
							bool flag11 = !this.CheckPointExist(pointList, vertices) && !name.Contains(configData.GetLoopBlockName());
							if (flag11)
							{
								vertices.sSprinkler = sprinkler;
								pointList.Add(vertices);
								bool flag12 = name.Contains(configData.GetSourceBlockName());
								if (flag12)
								{
									result = pointList.Count - 1;
								}
							}
							else
							{
								pointList[this.GetPointID(pointList, vertices)].Type = 1;
								pointList[this.GetPointID(pointList, vertices)].EType = ElemetType.Sprinkler;
								pointList[this.GetPointID(pointList, vertices)].sSprinkler = sprinkler;
								pointList[this.GetPointID(pointList, vertices)].PType = PipeType.Other;
								pointList[this.GetPointID(pointList, vertices)].BlockName = vertices.BlockName;
								bool flag13 = name.Contains(configData.GetSourceBlockName());
								if (flag13)
								{
									result = this.GetPointID(pointList, vertices);
								}
								bool flag14 = name.Contains("spr_bend_");
								if (flag14)
								{
									pointList[this.GetPointID(pointList, vertices)].IsBend = true;
									foreach (Bend bend in bends)
									{
										// Positions match within 0.001 on X and Y only. If several
										// bends match, the last one wins.
										if (Math.Abs(bend.X - ent.InsertionPoint[0]) < 0.001 && Math.Abs(bend.Y - ent.InsertionPoint[1]) < 0.001)
										{
											pointList[this.GetPointID(pointList, vertices)].H = bend.Elevation;
											pointList[this.GetPointID(pointList, vertices)].BendDN = bend.Dn;
										}
									}
								}
							}
						}
						else
						{
							bool flag16 = name.Contains("spr_bend_");
							if (flag16)
							{
								foreach (Bend bend2 in bends)
								{
									if (Math.Abs(bend2.X - ent.InsertionPoint[0]) < 0.001 && Math.Abs(bend2.Y - ent.InsertionPoint[1]) < 0.001)
									{
										vertices.H = bend2.Elevation;
										num5 = bend2.Dn;
									}
								}
								vertices.EType = ElemetType.Bend;
								vertices.IsBend = true;
							}
							else
							{
								bool flag18 = name.Contains("spr_riser_up_");
								if (flag18)
								{
									vertices.EType = ElemetType.Riser_UP;
								}
								else
								{
									bool flag19 = name.Contains("spr_riser_down_");
									if (flag19)
									{
										vertices.EType = ElemetType.Riser_DOWN;
									}
									else
									{
										// This check must stay after the up and down checks,
										// because "spr_riser_up_" and "spr_riser_down_" both
										// contain "spr_riser_".
										bool flag20 = name.Contains("spr_riser_");
										if (flag20)
										{
											vertices.EType = ElemetType.Riser_UP_DOWN;
										}
										else
										{
											bool flag21 = name.Contains("spr_pump_");
											if (flag21)
											{
												vertices.EType = ElemetType.Pump;
											}
											else
											{
												vertices.EType = ElemetType.Other;
											}
										}
									}
								}
							}
							// Long-arc blocks are never added as new points. They can only mark an
							// existing point at the same position as IsLongArc.
							bool flag22 = !this.CheckPointExist(pointList, vertices) && !name.Contains(configData.GetLoopBlockName()) && !name.Contains(configData.GetLongArcBlockName());
							if (flag22)
							{
								vertices.sSprinkler = null;
								// A new point's ID is its index in pointList.
								vertices.ID = pointList.Count;
								pointList.Add(vertices);
								bool flag23 = name.Contains(configData.GetSourceBlockName());
								if (flag23)
								{
									result = pointList.Count - 1;
								}
							}
							else
							{
								try
								{
									// Non-sprinkler points get Type 3. Sprinkler points get Type
									// 1.
									pointList[this.GetPointID(pointList, vertices)].Type = 3;
									// A plain pipe block does not overwrite a more specific
									// element type already stored on the point.
									bool flag24 = vertices.EType != ElemetType.Other;
									if (flag24)
									{
										pointList[this.GetPointID(pointList, vertices)].EType = vertices.EType;
									}
									pointList[this.GetPointID(pointList, vertices)].sSprinkler = null;
									pointList[this.GetPointID(pointList, vertices)].PType = PipeType.Other;
									pointList[this.GetPointID(pointList, vertices)].BlockName = vertices.BlockName;
									// num5 is reset to 0 for every block, so this stores 0 unless
									// a bend matched this block's position.
									pointList[this.GetPointID(pointList, vertices)].BendDN = num5;
									// IsBend can be set here but never cleared, whatever order the
									// blocks come in.
									bool flag25 = !pointList[this.GetPointID(pointList, vertices)].IsBend;
									if (flag25)
									{
										pointList[this.GetPointID(pointList, vertices)].IsBend = vertices.IsBend;
									}
									// Elevation is filled only when the stored point has none, so
									// an earlier nonzero value is kept.
									bool flag26 = pointList[this.GetPointID(pointList, vertices)].H == 0.0;
									if (flag26)
									{
										pointList[this.GetPointID(pointList, vertices)].H = vertices.H;
									}
									bool flag27 = name.Contains(configData.GetLongArcBlockName());
									if (flag27)
									{
										pointList[this.GetPointID(pointList, vertices)].IsLongArc = true;
									}
									bool flag28 = name.Contains(configData.GetSourceBlockName());
									if (flag28)
									{
										result = this.GetPointID(pointList, vertices);
									}
								}
								catch (Exception ex)
								{
									// If updating the existing point fails, the error is logged
									// and the loop moves on to the next block.
									logger.Error(ex.Message);
								}
							}
						}
					}
				}
			}
			acadSelectionSet.Clear();
			// The named selection set is removed once the loop finishes.
			acadSelectionSet.Delete();
			return result;
		}
	}
}
