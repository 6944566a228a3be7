/*
 * Merges the graphs of several drawings into one calculation graph, and picks pipe data and the
 * farthest sprinkler for the calculation. ConnectDWG appends the points, adjacency lists and lines
 * of each later graph to the first graph and shifts their IDs. It then links risers with the same
 * name in consecutive drawings. SetPipeMaterial copies the current section's material and join
 * type into a CalcData.
 */
using System.Collections.Generic;
using DataStructure;
using Bridge;


namespace SynoTro
{
	/// <summary>
	/// bridge for LifeCAD.
	/// </summary>
	public partial class commCAD : IBridgeCAD
	{

		/// <summary>
		/// set in calc params pipe material type
		/// </summary>
		static private void SetPipeMaterial(ProjectData pd, int dnVal, CalcData cd, PipeType pt)
		{
			// Distribution pipes take the section's main material only while dnVal is at least
			// cd.DN, and smaller diameters take the Next material and join. If either section
			// value is null, cd keeps what it had.
			if (pt == PipeType.Distribution)
			{
				if (pd.SectionItems.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial != null &&
					pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin != null &&
					dnVal >= cd.DN)
				{
					cd.PMaterial = pd.SectionItems.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial;
					cd.PConnType = pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin;
				}
				else
				{
					if (pd.SectionItems.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial != null &&
						pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin != null)
					{
						cd.PMaterial = pd.SectionItems.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial;
						cd.PConnType = pd.SectionItems.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin;
					}
				}
			}
			else
			{
				if (pd.SectionItems.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial != null &&
					pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin != null)
				{
					cd.PMaterial = pd.SectionItems.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial;
					cd.PConnType = pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin;
				}
			}
		}

		/// <summary>
		/// Find near sprinkler in calculate area
		/// </summary>
		static private int FindMaxSprinklerInCalculateArea(Gh grCalc, int startID)
		{
			// Returns the ID of the sprinkler with the longest shortest-path length from startID,
			// and stays -1 when the list is empty or no length exceeds 0.
			int retValue = -1;
			double dd = 0, d = 0;
			if (Globals.SprinklersToCalculate.Count > 0)
			{
				foreach (Vertices v in Globals.SprinklersToCalculate)
				{
					string eh = "";
					d = grCalc.SPLengthPointToPoint(startID, v.ID, ref eh);
					if (d > dd)
					{
						dd = d;
						retValue = v.ID;
					}
				}
			}
			return retValue;
		}

		/// <summary>
		/// Connect DWG files
		/// </summary>
		private Gh ConnectDWG(List<Gh> graphList, List<List<Riser>> riserList)
		{
			if (graphList.Count == 0) return null;

			int source = 0;

			// The first graph is changed in place and returned, and the vertices of later graphs
			// are renumbered as well.
			Gh returnGh = graphList[0];
			source = returnGh.PointList.Count;

			for (int ii = 0; ii < graphList.Count; ii++)
			{
				if (ii > 0)
				{
					foreach (Vertices v in graphList[ii].PointList)
					{
						returnGh.PointList.Add(v);
						// Adjacency lists are read by the old ID, before v.ID is shifted below.
						returnGh.slistEl.Add(graphList[ii].slistEl[v.ID]);
						returnGh.dG.slistEl.Add(graphList[ii].dG.slistEl[v.ID]);
						foreach (Vertices v1 in graphList[ii].slistEl[v.ID])
						{
							// Only entries that still hold their original ID are shifted, so an
							// entry that was already renumbered is not offset twice.
							if (v1.ID == v1.OrgID)
							{
								v1.ID = source + v1.ID;
							}
						}
						// Example: if the first graph has 10 points and the second has 5, vertex 3
						// of the second becomes 13, and source then becomes 15 for the next graph.
						v.ID = source + v.ID;
					}
					foreach (Line l in graphList[ii].LineList)
					{
						returnGh.LineList.Add(l);
					}
					foreach (Line l in graphList[ii].PipeList)
					{
						returnGh.PipeList.Add(l);
					}
					source = source + graphList[ii].PointList.Count;
				}
			}
			// Each drawing's risers are matched only with the risers of the next drawing, so fewer
			// than two lists link nothing. A negative point ID skips the pair, and the edge is
			// added to both the graph and its dG.
			for (int ii = 0; ii < riserList.Count - 1; ii++)
			{
				foreach (Riser r0 in riserList[ii])
				{
					foreach (Riser r1 in riserList[ii + 1])
					{
						if (r0.Name == r1.Name)
						{
							Print("Riser connect " + r0.Name + "->" + r0.Symbol);
							int p0 = GetPointID(returnGh.PointList, r0.X, r0.Y, 0, r0.Dwg);
							int p1 = GetPointID(returnGh.PointList, r1.X, r1.Y, 0, r1.Dwg);
							if (p0 >= 0 && p1 >= 0)
							{
								returnGh.AddElement(p0, returnGh.PointList[p1]);
								returnGh.dG.AddElement(p0, returnGh.PointList[p1]);
							}
						}
					}
				}
			}
			return returnGh;
		}
	}
}
