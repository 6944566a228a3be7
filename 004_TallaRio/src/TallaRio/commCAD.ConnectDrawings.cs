/*
 * Picks pipe material and joint type for the current section, finds the calculated sprinkler
 * farthest from a start point, and merges several drawing graphs into one. The section data is
 * reached through Globals.CurrentSectionID and the candidate sprinklers through
 * Globals.SprinklersToCalculate. ConnectDWG renumbers the points of each later graph after the
 * first. It then links risers that share a name across neighbouring drawings, so the merged graph
 * can be walked as one network.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using DataStructure;
using Globals = DataStructure.Globals;
using Translator;

namespace TallaRio
{
	/// 
	/// Klasa komunikujaca LIFECAD z AutoCAD. Zawiera podstawowe funkcje do rysowania bloków, linii, tekstu etc na rysunku AutoCAD.
	/// 
	public partial class commCAD : Bridge.IBridgeCAD
    {
		
        /// 
        /// Metoda odpowiedzialna za ustaniwe materialu i rodzaju polaczenia rur we wskazanej sekcji
        /// 
        private static void SetPipeMaterial(ProjectData pd, int dnVal, CalcData cd, PipeType pt)
        {
            // Distribution pipes may take one of two material/joint pairs, chosen by comparing
            // dnVal with cd.DN; any other pipe type uses the collector pair.
            if (pt == PipeType.Distribution)
            {
                // When material or joint is null, cd is left unchanged.
                if ((pd.SectionItems.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial != null) && (pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin != null) && (dnVal >= cd.DN))
                {
                    cd.PMaterial = pd.SectionItems.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial;
                    cd.PConnType = pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin;
                }
                else if ((pd.SectionItems.SectionList[Globals.CurrentSectionID].DistributionPipesMaterial != null) && (pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineJoin != null))
                {
                    // This branch is reached only when both values are set and dnVal is below
                    // cd.DN, e.g. dnVal 40 and cd.DN 50.
                    cd.PMaterial = pd.SectionItems.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineMaterial;
                    cd.PConnType = pd.SectionItems.SectionList[Globals.CurrentSectionID].NextTypeOfPipelineJoin;
                }
            }
            else
            {
                // The collector pair is copied only when both its values are set.
                if ((pd.SectionItems.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial != null) && (pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin != null))
                {
                    cd.PMaterial = pd.SectionItems.SectionList[Globals.CurrentSectionID].CollectorsPipesMaterial;
                    cd.PConnType = pd.SectionItems.SectionList[Globals.CurrentSectionID].TypeOfPipelineColectorsJoin;
                }
            }
        }

        /// 
        /// Metoda odnalezienia spryskiacza na sieci, który jest najdalej od punktu wejścia wody do systemu
        /// 
        private static int FindMaxSprinklerInCalculateArea(Gh grCalc, int startID)
        {
            // Stays -1 when the list is empty or no path length exceeds 0.
            int result = -1;
            Double maxLength = 0;
            if (Globals.SprinklersToCalculate.Count > 0)
            {
                foreach (Vertices item in Globals.SprinklersToCalculate)
                {
                    String tab = "";
                    Double length = grCalc.SPLengthPointToPoint(startID, item.ID, ref tab, true, 0);
                    // The comparison is strict, so on equal lengths the sprinkler met first is
                    // kept.
                    if (length > maxLength)
                    {
                        maxLength = length;
                        result = item.ID;
                    }
                }
            }
            return result;
        }

        /// 
        /// Metoda tworzenia grafu na sieci wraz z połączeniami pionów między połączonymi plikami.
        /// 
        private Gh ConnectDWG(List<Gh> graphList, List<List<Riser>> riserList)
        {
		     
		    // An empty list gives null, so callers must check for null.
		    if(graphList.Count == 0)
		    {
		    	return null;
		    }
		    int IDcounter = 0;
		    // The first graph's points keep their IDs and the later graphs are appended to it.
		    Gh resoultGraph = graphList[0];
		    IDcounter = resoultGraph.PointList.Count;
		    for(int i = 0; i < graphList.Count; i++)
		    {
		    	if(i>0)
		    	{
			    	foreach(Vertices item in graphList[i].PointList)
			    	{
				    	resoultGraph.PointList.Add(item);
				    	// The adjacency rows are read by the point's old ID, so this must come
				    	// before the point is renumbered.
				    	resoultGraph.slistEl.Add(graphList[i].slistEl[item.ID]);
				    	resoultGraph.dG.slistEl.Add(graphList[i].dG.slistEl[item.ID]);
				    	foreach(Vertices i1 in graphList[i].slistEl[item.ID])
				    	{
				    		// A neighbour whose ID still equals its OrgID has not been shifted
				    		// yet. The check keeps a shared vertex from being offset twice.
				    		if(i1.ID == i1.OrgID)
				    		{
				    			i1.ID = IDcounter + i1.ID;
				    		}
				    	}
				    	// Example: if graph 0 has 5 points, graph 1's points 0..2 become 5..7 and
				    	// IDcounter becomes 8.
				    	item.ID = IDcounter + item.ID;
			    	}
			    	foreach(Line item in graphList[i].LineList)
			    	{
			    		resoultGraph.LineList.Add(item);
			    	}
					foreach(Line item in graphList[i].PipeList)
			    	{
			    		resoultGraph.PipeList.Add(item);
			    	}
			    	IDcounter += graphList[i].PointList.Count;
		    	}
		    }
		    
		    //riser connect in two riserlist
		    for(int i = 0; i < riserList.Count - 1; i++)
		    {
		   		// Only risers in neighbouring drawings (i and i+1) are compared, and they are
		   		// matched by name.
		   		foreach(Riser ir1 in riserList[i])
		   		{
		   			foreach(Riser ir2 in riserList[i+1])
		   			{
		   				if(ir1.Name == ir2.Name)
		   				{
		   					Print("Riser connect " + ir1.Name + "->" + ir1.Symbol);
		   					// Points are looked up by coordinates and drawing. A negative result,
		   					// tested below, skips the link.
		   					int id1 = GetPointID(resoultGraph.PointList, ir1.X, ir1.Y, 0, ir1.Dwg);
		   					int id2 = GetPointID(resoultGraph.PointList, ir2.X, ir2.Y, 0, ir2.Dwg);
		   					if(id1 >= 0 && id2 >= 0)
		   					{
								// PointList is indexed by id2, which relies on each point's list
								// position matching its renumbered ID. The same edge is added to
								// dG.
								resoultGraph.AddElement(id1, resoultGraph.PointList[id2]);
								resoultGraph.dG.AddElement(id1, resoultGraph.PointList[id2]);
		   					}
		   				}
		   			}
		   		}
		    }
		    return resoultGraph;
        }
	}
}
