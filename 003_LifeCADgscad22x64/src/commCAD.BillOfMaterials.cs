/*
 * Builds bill-of-materials rows for a sprinkler pipe network from a graph of vertices, the
 * drawing's blocks and the project's section and floor settings. GetBOM optionally refreshes edge
 * DN values and `gr.PipeList` from the drawing, runs CalculateV, then writes one pipe row per
 * same-drawing edge. GetFittingsBOM then adds fitting rows chosen by each vertex's outgoing-edge
 * count, bend flags and turn angle. GetBOM ends with rows for the "LIFEcad_spr" blocks: extra pipe
 * rows for risers, bends and sprinklers, and piece rows from block attributes. Every row goes
 * through `Globals.AddToBOMLis`, numbered from the current `Globals.BomList` count, so the call
 * order fixes the order of the rows.
 */
using DataStructure;
using System;
using GcadVbaLib;
using System.Collections.Generic;
using Bridge;
using System.Collections;

namespace LifeCADgscad22x64
{
    public partial class commCAD : Bridge.IBridgeCAD
    {
        /// <summary>
        /// Fills the bill of materials by side effect and returns nothing. `pd` and `s` and
        /// `sourceID` are passed on to CalculateV. `ssBlock` is only deleted, and `mode` 1 or 2
        /// makes the drawing be queried for edge DN and elevation. The graph `gr` must keep
        /// `PointList` and `slistEl` in step: `slistEl[i]` holds the neighbours of `PointList[i]`,
        /// and a vertex's `ID` is used as its index in both lists.
        /// </summary>
        void GetBOM(ProjectData pd,Sections s,int mode, GcadSelectionSet ssBlock, GcadApplication g, List<Block> blockList,int sourceID, Gh gr)
        {
        	Print("GetBOM");

            // Hold the current edge's endpoints: the start vertex and one of its neighbours,
            // overwritten on each inner pass.
            double x1 = 0, y1 = 0, x2 = 0, y2 = 0;

            // The selection set is deleted before any reading. A failure here is only logged, so
            // the bill of materials is still built.
            try
            {
                if (ssBlock != null)
                {
                    ssBlock.Delete();
                }
            }
            catch (Exception e)
            {
                logger.Error(e.Message);
            }
            
            // Visits each directed edge once, from vertex `i` to each entry of `slistEl[i]`.
            for(int i=0;i<gr.PointList.Count;i++)
            {
                // The try covers one vertex. An exception logs the message and skips the rest of
                // that vertex's edges, then the outer loop goes on with the next vertex.
                try
                {
                    for (int j = 0; j < gr.slistEl[i].Count; j++)
                    {
                        x1 = gr.PointList[i].X;
                        y1 = gr.PointList[i].Y;
                        x2 = gr.slistEl[i][j].X;
                        y2 = gr.slistEl[i][j].Y;

                        // Only modes 1 and 2 read DN and elevation from the drawing. Any other
                        // mode leaves the stored DN values and `PipeList` as they were before this
                        // call.
                        if (mode == 1 || mode == 2)//1 update BOM 2 update
                        {
                            // The start vertex's drawing name is passed to both lookups, so an
                            // edge is resolved in the drawing its start vertex belongs to.
                            double dn = GetDN(g, blockList, x1, y1, x2, y2, gr.PointList[i].DWG, "");
                            double z = GetZ(g, blockList, x1, y1, x2, y2, gr.PointList[i].DWG, "");

                            // A DN of zero is treated as "no pipe found". The neighbour keeps its
                            // old DN and no Line is added, so `PipeList` only holds edges with a
                            // non-zero DN.
                            if (dn != 0)
                            {
                                gr.slistEl[i][j].DN = dn;
                                // The Line is tagged with the active document's name, not with the
                                // vertex's DWG value, together with the elevation from GetZ.
                                gr.PipeList.Add(new Line(x1, y1, x2, y2, dn, g.ActiveDocument.Name, z));
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e.Message);
                }
            }

            // Incremented once for each block whose BLOCK_TYPE attribute is "Sprinkler".
            int IDSprinkler = 0;
            
			// Runs after the DN pass and before any row is written, so the pipe and fitting rows
			// below see any changes it makes to `gr`.
			CalculateV(g, gr, blockList, sourceID,s,pd);
            
            // The outer loop yields one group of pipe rows per vertex, one row for each outgoing
            // edge that stays in the same drawing.
            foreach(Vertices v in gr.PointList)
            {
                int count = 0;
				// Collects the DN of each edge of this vertex, e.g. "DN 50/32/" after two edges,
				// and is rebuilt for every vertex.
				string TXT = "DN ";            	
            	

                Print("Proszę czekać...");

                foreach (Vertices v2 in gr.slistEl[v.ID])
                {
                    // Edges to a vertex in another drawing get no pipe row here, so a link between
                    // drawings is never counted as pipe length.
                    if (v2.DWG != v.DWG)
                    {
                        continue;
                    }

                    // The DN is looked up again with empty drawing names instead of reading the
                    // value stored above. A zero only prints a message, and the row is still
                    // written with "DN0".
                    double dn = GetDN(g, blockList, v.X, v.Y, v2.X, v2.Y, "", "");

                    if (dn == 0)
                    {
                        Print("DN = 0");
                    }


                    // Counts the edges of this vertex that produced a row.
                    count++;

                    // A pipe row has seven columns: number, name, material, join type, DN, unit
                    // "m", and the length as quantity.
                    List<string> local = new List<string>();
                    local.Add((Globals.BomList.Count + 1).ToString());//numer
                    local.Add(" Rura");//nazwa

                    // Fixed at 0, so the pipe rows always take the first section's materials and
                    // MaxDN, whatever section the pipe is drawn in.
                    int iID = 0;
                    int DNLimit = 0;

                    // MaxDN such as "DN50" becomes 50. When the text does not parse, TryParse
                    // leaves 0, so every positive DN counts as above the limit.
                    int.TryParse(pd.SectionItems.SectionList[iID].MaxDN.Replace("DN", ""), out DNLimit);

                    // Distribution pipes choose their material by size. Any other pipe type takes
                    // the collector material without a size check.
                    if (gr.GetPipeType(v.X, v.Y, v2.X, v2.Y) == PipeType.Distribution)
                    {
                        // With both distribution values set, a DN up to the limit keeps the
                        // distribution material and join. For example, MaxDN "DN50" with dn 40
                        // stays distribution, while dn 65 falls through to the "Next" values.
                        if (pd.SectionItems.SectionList[iID].DistributionPipesMaterial != null && pd.SectionItems.SectionList[iID].TypeOfPipelineJoin != null && DNLimit >= dn)
                        {
                            local.Add(pd.SectionItems.SectionList[iID].DistributionPipesMaterial);
                            local.Add(pd.SectionItems.SectionList[iID].TypeOfPipelineJoin);
                        }
                        else if(pd.SectionItems.SectionList[iID].DistributionPipesMaterial != null && pd.SectionItems.SectionList[iID].TypeOfPipelineJoin != null)
                        {
                            local.Add(pd.SectionItems.SectionList[iID].NextTypeOfPipelineMaterial);
                            local.Add(pd.SectionItems.SectionList[iID].NextTypeOfPipelineJoin);
                        }
                        else
                        {
                            // When a distribution value is missing, fixed fallback texts are used.
                            // They start with a hyphen, unlike the padding texts further down.
                            local.Add("-Stal");
                            local.Add("-Schedule 10");
                        }
                    }
                    else
                    {
                        if (pd.SectionItems.SectionList[iID].CollectorsPipesMaterial != null && pd.SectionItems.SectionList[iID].TypeOfPipelineColectorsJoin != null)
                        {
                            local.Add(pd.SectionItems.SectionList[iID].CollectorsPipesMaterial);
                            local.Add(pd.SectionItems.SectionList[iID].TypeOfPipelineColectorsJoin);
                        }
                        else
                        {
                            local.Add("-Stal");
                            local.Add("-Schedule 10");
                        }
                    }

                    if (local.Count < 3)
                    {
                        local.Add("Stal");//gatunek np. stal
                    }

                    if (local.Count < 4)
                    {
                        local.Add("Schedule 10");//typ połączenia
                    }

                    local.Add("DN" + dn.ToString());
                    TXT = TXT + dn.ToString() +"/";
                    local.Add("m");
                    if (TXT == "0")
                    {
                        Print("DN0");
                    }
                    // Both points get z = 0, so the length is measured in plan from the two
                    // vertices' X and Y only.
                    double[] p1 = new double[] { gr.PointList[v2.ID].X, gr.PointList[v2.ID].Y, 0 };
                    double[] p2 = new double[] { gr.PointList[v.ID].X, gr.PointList[v.ID].Y, 0 };
                    double distance = GetDistance3D(p1, p2);

                    // The converted length is divided by 1000 and formatted with two decimals by
                    // `ToString("F2")`, e.g. a converted 2500 becomes "2.50". The outer "{0:N2}"
                    // gets a string, so it leaves that text unchanged.
                    local.Add(string.Format("{0:N2}", (ConvertLengthByUnit(distance)/1000).ToString("F2")));
                    // Pipe rows pass true as the second argument, and piece rows from fittings and
                    // blocks pass false.
                    Globals.AddToBOMLis(local,true);
                }

            }

            // Fitting rows are written after all pipe rows and before the block rows, which fixes
            // where they appear in the list.
            GetFittingsBOM(g, blockList, gr);

            // Only blocks whose name contains "LIFEcad_spr" are listed. Pipe tags, sources and
            // long-turn blocks are skipped entirely.
            foreach (Block bl in blockList)
            {
                if (bl.Name.Contains("LIFEcad_spr"))
                {

                    if (bl.Name.Contains("LIFEcad_spr_pipe_tag") || bl.Name.Contains("LIFEcad_spr_source") || bl.Name.Contains("LIFEcad_spr_long_turn"))
                    {
                        continue;
                    }
                    
                    int iID = 0;
                    
                    // Takes the first section whose Name occurs inside the block's layer name. For
                    // example, section "S2" matches layer "LIFEcad_S2_pipes".
                    for (iID = 0; iID < pd.SectionItems.SectionList.Count; iID++)
                    {
                        if (bl.LayerName.Contains(pd.SectionItems.SectionList[iID].Name))
                        {
                            break;
                        }
                    }

                    // When no section name matches, the loop ends at the list count and the first
                    // section is used.
                    if (iID == pd.SectionItems.SectionList.Count)
                    {
                        iID = 0;
                    }

                    int iIDDwg = 0;
                    
                    // Finds the floor whose DwgFile contains the block's drawing name. With no
                    // match the index equals the count, and the riser height below stays 0.
                    for (iIDDwg = 0; iIDDwg < pd.FloorItems.FloorList.Count; iIDDwg++)
                    {
                        if (pd.FloorItems.FloorList[iIDDwg].DwgFile.Contains(bl.DwgName))
                        {
                            break;
                        }
                    }

                    // Riser and bend blocks get a pipe row whose quantity is a height instead of a
                    // plan length. They still fall through to the attribute-based piece row after
                    // it.
                    if(bl.Name.Contains("riser_up") || bl.Name.Contains("LIFEcad_spr_bend"))
                    {
                        List<string> local = new List<string>();

                        local.Add((Globals.BomList.Count + 1).ToString());//numer
                        local.Add(" Rura");//nazwa

                        // Both points are the block's position. The type found here is only a
                        // starting value, and the vertex check below may turn it into
                        // Distribution.
                        PipeType pt = gr.GetPipeType(bl.X, bl.Y, bl.X, bl.Y);
                        double height = 0;                 
                        // The starting DN is the graph's DN at the block point, made positive. A
                        // matching riser or bend below replaces it, and a Diameter that fails to
                        // parse sets it to 0 through TryParse.
                        double dnD = Math.Abs(gr.GetDN(bl.X, bl.Y, ""));

                        int DNLimit = 0;

                        int.TryParse(pd.SectionItems.SectionList[iID].MaxDN.Replace("DN", ""), out DNLimit);

                        if (bl.Name.Contains("riser_up"))
                        {
                            if (iIDDwg < pd.FloorItems.FloorList.Count)
                            {
                                // The starting height is the floor's HeightFloor. GetRisersH
                                // replaces it with the gap to the next pipe level above, when
                                // there is one.
                                height = pd.FloorItems.FloorList[iIDDwg].HeightFloor;

                                height = GetRisersH(pd,bl.DwgName,height);
                            }
                            
                            // Every riser within 0.001 of the block overrides the DN, so when
                            // several match, the last one wins.
                            foreach (Riser riser in GetRisers())
                            {
                                if (Globals.ComparePoints(riser.X, riser.Y, bl.X, bl.Y, 0.001))
                                {
                                    double.TryParse(riser.Diameter.Replace("DN",""), out dnD);
                                }
                            }
                        }
                        else
                        {
                            // Bends must match both the drawing and the position. The height is
                            // the absolute elevation divided by 1000, e.g. -3000 gives 3.
                            foreach (Bend b in GetBends("LIFEcad"))
                            {
                                if (bl.Name.Contains("LIFEcad_spr_bend") && bl.DwgName == b.Dwg && Globals.ComparePoints(bl.X,bl.Y,b.X,b.Y, 0.001))
                                {
                                    height = Math.Abs(b.Elevation)/1000;
                                    double.TryParse(b.Diameter.Replace("DN", ""), out dnD);
                                }
                            }
                        }

                        // A negative result means no graph vertex lies at the block position, so
                        // the pipe type keeps the value from GetPipeType.
                        int layerType = GetPointID(gr.PointList, bl.X, bl.Y, 0, g.ActiveDocument.Name);

                        if (layerType >= 0)
                        {
                            // The riser or bend counts as distribution if any neighbour is
                            // Distribution. It also counts if a neighbour's first neighbour is
                            // Distribution or lies on a layer containing "_rozdzielcze". The first
                            // hit stops the search.
                            foreach (Vertices vr in gr.slistEl[layerType])
                            {
                                if (vr.PType == PipeType.Distribution)
                                {
                                    pt = PipeType.Distribution;
                                    break;
                                }
                                else
                                {
                                    if (gr.slistEl[vr.ID].Count > 0)
                                    {
                                        if (gr.slistEl[vr.ID][0].PType == PipeType.Distribution || gr.GetPipeLayer(bl.X, bl.Y, gr.slistEl[vr.ID][0].X, gr.slistEl[vr.ID][0].Y).Contains("_rozdzielcze"))
                                        {
                                            pt = PipeType.Distribution;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
            
                        // A collector riser or bend takes the section's collector material and
                        // join with no size check.
                        if (pt == PipeType.Collector)
                        {
                            local.Add(pd.SectionItems.SectionList[iID].CollectorsPipesMaterial);//nazwa 
                            local.Add(pd.SectionItems.SectionList[iID].TypeOfPipelineColectorsJoin);//typ połączenia
                        } 
                        else 
                        {
                            // The same size rule as the pipe rows, but using the riser or bend DN
                            // and the section matched by layer.
                            if (pd.SectionItems.SectionList[iID].DistributionPipesMaterial != null && pd.SectionItems.SectionList[iID].TypeOfPipelineJoin != null && DNLimit >= dnD)
                            {
                                local.Add(pd.SectionItems.SectionList[iID].DistributionPipesMaterial);//nazwa 
                                local.Add(pd.SectionItems.SectionList[iID].TypeOfPipelineJoin);//typ połączenia
                            }
                            else
                            {
                                local.Add(pd.SectionItems.SectionList[iID].NextTypeOfPipelineMaterial);
                                local.Add(pd.SectionItems.SectionList[iID].NextTypeOfPipelineJoin);
                            }
                        }

                        // Unlike the pipe rows, the quantity column holds the height as plain
                        // `ToString` text, not a two-decimal length.
                        local.Add("DN" + Math.Abs(dnD).ToString());
                        local.Add("m");
                        local.Add(height.ToString());

                        Globals.AddToBOMLis(local,true);
                    }

                    // The block reference is taken from the active document by its handle, and all
                    // of its attributes are read into a table keyed by tag.
                    var acadBlock = (GcadEntity)g.ActiveDocument.HandleToObject(bl.Handle) as GcadBlockReference;
                    Hashtable attributes = GetAllAttribs(acadBlock);


                    string type = GetAttribFromHashtable("BLOCK_TYPE", attributes);
                    string layerName = GetAttribFromHashtable("LIFECAD_REPORT", attributes);

                    // The LIFECAD_REPORT label is preferred and BLOCK_TYPE is the fallback. When
                    // both are empty, no piece row is written for the block.
                    if (layerName == "")
                    {
                        layerName = type;
                    }
                    
                    string dn1 = GetAttribFromHashtable("DN1", attributes);
                    string dn2 = GetAttribFromHashtable("DN2", attributes);
                    string dn = GetAttribFromHashtable("DN", attributes);

                    // Builds a combined size label. With DN "DN50" and DN1 "DN32", the label is
                    // "DN50/32".
                    if (dn1 != "" && dn != "")
                    {
                        dn = dn + "/" + dn1.Replace("DN", "");
                    }

                    // Adding DN2 "DN25" to the label above gives "DN50/32/25".
                    if (dn2 != "" && dn != "")
                    {
                        dn = dn + "/" + dn2.Replace("DN", "");
                    }

                    // When both DN1 and DN2 are present, this replaces the whole label with DN1
                    // and DN2 only. For the example above, the result is "DN32/25".
                    if (dn1 != "" && dn2 != "")
                    {
                        dn = dn1 + "/" + dn2.Replace("DN", "");
                    }

                    // This text goes into the fourth column of the piece row, where pipe rows hold
                    // the join type.
                    string left = "";//teraz do opisu wrzucam

                    // For a sprinkler, the description is built from type, RTI and K-factor, e.g.
                    // "Upright 50 K80".
                    if (type == "Sprinkler")
                   	{
                   		left = GetAttribFromHashtable("SPRINKLER_TYPE", attributes) + " " + GetAttribFromHashtable("RTI", attributes) + " K" + GetAttribFromHashtable("K-FACTOR_OFF", attributes);
                   		
                   		IDSprinkler++;
                   		{
                            // make a rura declaration
                            string ts0 = GetAttribFromHashtable("DESCRIPTION_03", attributes);
                            // Each sprinkler also adds a pipe row. DESCRIPTION_03 of 160 or more
                            // gives "DN32"; any other number or text that does not parse gives
                            // "DN25".
                            double dn0 = 0;
                            string dn0_s = "DN25";
                            if (double.TryParse(ts0, out dn0))
                            {
                                if (dn0 >= 160)
                                {
                                    dn0_s = "DN32";
                                }
                            }
                            // The quantity is the absolute ELEVATION attribute, or 0 when it does
                            // not parse. The first section's distribution material and join are
                            // always used here.
                            string ts = GetAttribFromHashtable("ELEVATION", attributes);
                            double dn1d = 0;
                            double.TryParse(ts, out dn1d);
                            dn1d = Math.Abs(dn1d);
                            Globals.AddToBOMLis(new List<string>() { (Globals.BomList.Count + 1).ToString(), " Rura", pd.SectionItems.SectionList[0].DistributionPipesMaterial, pd.SectionItems.SectionList[0].TypeOfPipelineJoin, dn0_s, "m", dn1d.ToString() }, true);
                    	}
                    }

                    if (layerName != string.Empty)
                    {

                        string txtf = GetAttribFromHashtable("DESCRIPTION", attributes);

                        // For a pump, DESCRIPTION is appended to the label. When DESCRIPTION is
                        // not empty, a fixed sentence replaces the description text.
                        if (type == "Pump")
                        {
                            layerName = layerName + " " + txtf;

                            if (txtf != "")
                            {
                                left = "Zastosuj skonfigurowany zestaw pompowy według karty katalogowej producenta.";
                            }
                        }

                        // A piece row has an empty material column, the description, the combined
                        // DN label, unit "szt." and quantity "1".
                        Globals.AddToBOMLis(new List<string>() { (Globals.BomList.Count + 1).ToString(), layerName, "", left, dn, "szt.", "1" }, false);
                 
                    }
                }
            }
        }

        /// <summary>
        /// Returns the height from the given drawing's floor up to the nearest floor above it. A
        /// floor's pipe level is OrdinateFloor plus DefaultPipelineOrdinate, and the smallest
        /// positive difference from the given floor wins. For example, with pipe levels 3, 6.5 and
        /// 10 and the given floor at 3, the result is 3.5. When no floor lies higher, `h` is
        /// returned unchanged. The index from GetFloorIDByDwg is used directly to read the given
        /// floor.
        /// </summary>
        static double GetRisersH(ProjectData pd,string dwg,double h)
        {
            double topLim = double.MaxValue;

            int iID = pd.GetFloorIDByDwg(dwg);

            foreach(Floor floor in pd.FloorItems.FloorList)
            {
                double v = (floor.DefaultPipelineOrdinate + floor.OrdinateFloor) - (pd.FloorItems.FloorList[iID].OrdinateFloor + pd.FloorItems.FloorList[iID].DefaultPipelineOrdinate);
                
                if(v > 0 && v < topLim)
                {
                    topLim = v;                    
                }
            }

            if(topLim != double.MaxValue)
            {
                h = topLim;
            }

            return h;
        }

        /// <summary>
        /// Adds fitting rows for each graph vertex. `dList` holds the incoming DN first, then the
        /// outgoing DNs, with a nearly straight outgoing edge merged into the first entry. The
        /// number of outgoing edges then picks the branch: 0 for end points, 1 for elbows or single
        /// tees, 2 for tees, and 3 or more for crosses.
        /// </summary>
        void GetFittingsBOM(GcadApplication g, List<Block> blockList, Gh gr) 
        {
            foreach (Vertices v in gr.PointList)
            {
                int i = 0;
                string dn = "DN";

                // Holds the DN of the incoming edge, when a predecessor exists, followed by the DN
                // of each outgoing edge that was not merged into it.
                List<double> dList = new List<double>();
                int iPrev = gr.FindPrevVertices(v.ID);
                // 25 is only a default. It is added to `dList` only when the predecessor lookup
                // succeeds, and then GetDN overwrites it.
                double d1 = 25;

                // With no predecessor these stay 0, so angles are measured from the origin.
                // `dList` is then empty, so the first outgoing DN is added as a new entry instead
                // of being merged.
                double xPrev = 0, yPrev = 0;

                if (iPrev >= 0)
                {
                    xPrev = gr.PointList[iPrev].X;
                    yPrev = gr.PointList[iPrev].Y;

                    d1 = GetDN(g, blockList, xPrev, yPrev, v.X, v.Y, "", "");
                    dList.Add(d1);
                }

                foreach (Vertices v2 in gr.slistEl[v.ID])
                {
                    i++;
                    double d2 = GetDN(g, blockList, v.X, v.Y, v2.X, v2.Y, "", "");
                    double angle = Globals.GetAngle(xPrev, yPrev, v.X, v.Y, v2.X, v2.Y);
                    
                    // An outgoing edge with positive DN that turns less than 10 degrees is taken
                    // as the straight run. Its DN raises the first entry, e.g. incoming 40 and
                    // straight 50 gives `dList[0]` = 50.
                    if(d2 > 0 && angle < 10 && dList.Count > 0)
                    {
                        dList[0] = Math.Max(dList[0], d2);
                    }
                    else
                    {
                        dList.Add(d2);
                    }
                }

                if(v.BlockName != null && v.BlockName != string.Empty)
                {
                    if(v.BlockName.Contains("_50"))
                    {
                        v.BlockName.Replace("_50", "");
                    }

                    if(v.BlockName.Contains("_100"))
                    {
                        v.BlockName.Replace("_100", "");
                    }

                    if(v.BlockName.Contains("_200"))
                    {
                        v.BlockName.Replace("_200", "");
                    }
                }
                // No outgoing edges means an end point. The list is sorted largest first, so
                // `dList[0]` is the biggest DN met here.
                if (gr.slistEl[v.ID].Count == 0) // Sprinlker
                {
                    dList.Sort();
                    dList.Reverse();

                    // An end vertex with a sprinkler gets an elbow at the largest DN, or at DN25
                    // when no DN was collected.
                    if (v.sSprinkler != null)
                    {
                        if (dList.Count > 0)
                        {
                            dn = dn + dList[0].ToString();
                            AddFitingToBOM(dn, "Kolanko 90");
                        }
                        else
                        {
                            AddFitingToBOM("DN25","Kolanko 90");
                        }
                    }
                    else
                    {
                        // Without a sprinkler and with no DN collected, `dn` stays as just "DN"
                        // for any fitting added below.
                        if (dList.Count > 0)
                        {
                            dn = dn + dList[0].ToString();
                        }
                    }

                    if (v.IsLongArc == false)
                    {


                        // A short-radius end gets a 90-degree elbow for a bend, fixed point or
                        // Xzero, and a tee for an XY splitter. A sprinkler end that is also a bend
                        // is counted twice: once above and once here.
                        if (v.IsBend || v.EType == ElemetType.SprFixPoint || v.EType == ElemetType.Xzero)
                        {
                            AddFitingToBOM(dn, "Kolanko 90");
                            logger.Info("p1 kolano");
                        }



                        if (v.EType == ElemetType.XySplitter)
                        {
                            AddFitingToBOM(dn, "Trójnik");
                        }
                
                    }
                    else
                    {
                        // A long-arc end adds one long-radius bend for any of the four cases, XY
                        // splitters included.
                        if (v.IsBend || v.EType == ElemetType.XySplitter || v.EType == ElemetType.SprFixPoint || v.EType == ElemetType.Xzero)
                        {
                            AddFitingToBOM(dn, "Kolano długi łuk");//kolanko
                            logger.Info("p2 kolano długi łuk");
                        }
                    }
                }

                // The two-edge and three-or-more-edge branches end with `break`, and the
                // single-edge case runs once anyway. So each vertex goes through this loop body at
                // most once.
                foreach (Vertices v2 in gr.slistEl[v.ID])
                {
                    dn = "DN";


                    // With one outgoing edge, the label uses the largest DN collected. When the
                    // list is empty, it uses the neighbour's stored DN.
                    if (gr.slistEl[v.ID].Count == 1)
                    {
                        dList.Sort();
                        dList.Reverse();

                        if (dList.Count > 0)
                        {
                            dn = dn + dList[0].ToString();
                        }
                        else
                        {
                            dn = dn + v2.DN.ToString();
                        }

                        double angle = 0;
                        // Finds the predecessor again to get the turn angle and the incoming DN.
                        // Without a predecessor the angle is 0 and the incoming DN stays 25.
                        int it = gr.FindPrevVertices(v.ID);
                        double xP = 0, yP = 0;
                        double d3 = 25;

                        if (it >= 0)
                        {
                            xP = gr.PointList[it].X;
                            yP = gr.PointList[it].Y;
                            angle = Globals.GetAngle(xP, yP, v.X, v.Y, v2.X, v2.Y);

                            d3 = GetDN(g, blockList, xP, yP, v.X, v.Y, "", "");
                        }

                        // A sprinkler on a through pipe gets a tee. When the incoming DN and the
                        // sprinkler DN differ, the label shows both, e.g. d3 32 and sprinkler 25
                        // gives "DN32/25".
                        if (v.EType == ElemetType.Sprinkler)
                        {
                                int dnFix = Globals.GetSprinklerDN(v.sSprinkler.DNMm);

                                if (d3 != dnFix)
                                {
                                    AddFitingToBOM("DN" + d3.ToString() + "/" + dnFix.ToString(), "Trójnik");
                                }
                                else
                                {
                                    AddFitingToBOM("DN" + d3.ToString(), "Trójnik");
                                }
                        }
                        else
                        if(v.EType == ElemetType.SprFixPoint || v.EType == ElemetType.Xzero)
                        { 
                            // A turn of more than 10 and less than 180 degrees at a fixed point or
                            // Xzero counts as an elbow plus a tee.
                            if (angle > 10 && angle < 180)
                            {
                                logger.Info("trójnik lub czwórnik");
                                AddFitingToBOM(dn, "Kolanko 90");
                                AddFitingToBOM(dn, "Trójnik");
                            }
                            else
                            {
                                // When the vertex is not turning, a start vertex (no predecessor)
                                // gets an elbow. A vertex in the active document gets a tee, and
                                // one in another document gets an elbow.
                                if (gr.FindPrevVertices(v.ID) < 0)
                                {
                                    AddFitingToBOM(dn, "Kolanko 90");
                                }
                                else
                                if (v.DWG == g.ActiveDocument.Name)
                                {
                                    AddFitingToBOM(dn, "Trójnik");
                                }
                                else
                                {
                                    AddFitingToBOM(dn, "Kolanko 90");
                                }
                            }
                        }
                        else
                        if (v.EType == ElemetType.XySplitter)
                        {
                            // An XY splitter with one outgoing edge is always counted as two tees,
                            // whatever the angle.
                            logger.Info("2x trójnik lub czwórnik ID19-21");

                            AddFitingToBOM(dn, "Trójnik");
                            AddFitingToBOM(dn, "Trójnik");
                        }
                        else
                        {
                            
                            if (v.IsLongArc == false)
                            {
                                if (v.IsBend)
                                {
                                    // The bend's own DN comes from the bend list, matching drawing
                                    // and position within 0.001. It stays 0 when no bend matches.
                                    List<Bend> bends = GetBends("LIFEcad");
                                    double dLeadingBend = 0; //get bend DN  
                                    string dn1 = "";

                                    foreach (Bend b in bends)
                                    {
                                        if (v.DWG == b.Dwg && Globals.ComparePoints(v.X, v.Y, b.X, b.Y, 0.001))
                                        {
                                            double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dLeadingBend);
                                        }
                                    } 

                                    // `dList[0]` is the largest DN after the sort above. A label
                                    // like "DN50/40" is used when it differs from the bend DN.
                                    dn1 = dList[0].ToString();
                                    
                                    if(dn1 != dLeadingBend.ToString())
                                    {
                                        dn = "DN" + dn1 + "/" + dLeadingBend.ToString();
                                    }
                                    else
                                    {
                                        dn = "DN" + dn1;
                                    }

                                    AddFitingToBOM(dn, "Kolanko 90");//kolanko
                                    
                                    // Every vertex except the source adds a second elbow from the
                                    // bend DN to the second-largest DN. For example, with `dList`
                                    // [50, 32] and a bend of 40, the two elbows are "DN50/40" and
                                    // "DN40/32".
                                    if (v.ID != Globals.SourceID)
                                    {
                                        if (dList.Count > 1)
                                        {
                                           
                                                AddFitingToBOM("DN" + dLeadingBend + "/" + dList[1], "Kolanko 90");//kolanko
                                        }
                                        else
                                        {
                                            AddFitingToBOM("DN" + dLeadingBend, "Kolanko 90");//kolanko
                                        }
                                    }
                                }
                                else
                                {
                                    // The turn angle picks the elbows: over 10 up to 55 gives one
                                    // 45-degree elbow; over 55 up to 100 gives one 90-degree
                                    // elbow; over 100 up to 145 gives a 45 plus a 90; over 145 and
                                    // below 180 gives two 90s. Angles of 10 or less, or of 180 or
                                    // more, add nothing.
                                    if (angle > 10 && angle <= 55)
                                    {
                                        logger.Info("kolano 45");

                                        AddFitingToBOM(dn, "Kolanko 45");//kolanko 45
                                    }

                                    if (angle > 55 && angle <= 100)
                                    {
                                        logger.Info("kolano");

                                        AddFitingToBOM(dn, "Kolanko 90");//kolanko 90
                                    }

                                    if (angle > 100 && angle <= 145)
                                    {
                                        logger.Info("2x kolano");

                                        AddFitingToBOM(dn, "Kolanko 45");
                                        AddFitingToBOM(dn, "Kolanko 90");
                                    }

                                    if (angle > 145 && angle < 180)
                                    {
                                        logger.Info("2x kolano");

                                        AddFitingToBOM(dn, "Kolanko 90");
                                        AddFitingToBOM(dn, "Kolanko 90");
                                    }
                                }
                            }

                            // Long-arc vertices follow the same rules, with the 90-degree elbow
                            // replaced by a long-radius bend. The 45-degree elbow stays as it is.
                            if (v.IsLongArc == true)
                            {
                                if (v.IsBend)
                                {
                                    List<Bend> bends = GetBends("LIFEcad");
                                    double dLeadingBend = 0; //get bend DN  
                                    string dn1 = "";
                                    
                                    foreach (Bend b in bends)
                                    {
                                        if (v.DWG == b.Dwg && Globals.ComparePoints(v.X, v.Y, b.X, b.Y, 0.001))
                                        {
                                            double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dLeadingBend);
                                        }
                                    }

                                    {

                                        dn1 = dList[0].ToString();

                                        if (dn1 != dLeadingBend.ToString())
                                        {
                                            dn = "DN" + dn1 + "/" + dLeadingBend.ToString();
                                        }
                                        else
                                        {
                                            dn = "DN" + dn1;
                                        }

                                        // A long-arc bend gets one long-radius bend, labelled with
                                        // the largest DN and the bend DN.
                                        AddFitingToBOM(dn, "Kolanko długi łuk");//kolanko

                                    }
                                    
                                    // As in the short-radius case, every vertex except the source
                                    // gets a second long-radius bend, from the bend DN to
                                    // `dList[1]` or to the bend DN alone.
                                    if (v.ID != Globals.SourceID)
                                    {
                                        if (dList.Count > 1)
                                        {
                                            
                                                AddFitingToBOM("DN" + dLeadingBend + "/" + dList[1], "Kolanko długi łuk");//kolanko LOM
                                        }
                                        else
                                        {
                                            AddFitingToBOM("DN" + dLeadingBend, "Kolanko długi łuk");//kolanko LOM
                                        }
                                    }
                                }
                                else
                                {
                                    if (angle > 10 && angle <= 55)
                                    {
                                        logger.Info("kolano");

                                        AddFitingToBOM(dn, "Kolanko 45");
                                    }

                                    if (angle > 55 && angle <= 100)
                                    {
                                        logger.Info("kolano długi łuk");

                                        AddFitingToBOM(dn, "Kolanko długi łuk");//kolanko LOM
                                    }

                                    if (angle > 100 && angle <= 145)
                                    {
                                        logger.Info("kolano");
                                        logger.Info("kolano długi łuk");

                                        AddFitingToBOM(dn, "Kolanko 45");//kolanko 45
                                        AddFitingToBOM(dn, "Kolanko długi łuk");//kolanko LOM
                                    }

                                    if (angle > 145 && angle < 180)
                                    {
                                        logger.Info("2x kolano długi łuk");

                                        AddFitingToBOM(dn, "Kolanko długi łuk");
                                        AddFitingToBOM(dn, "Kolanko długi łuk");
                                    }
                                }
                            }
                        }
                    }

                    // With two outgoing edges, `dList` is not sorted, so the first entry is the
                    // incoming or merged DN. For example, [50, 32] gives "DN50/32", while [40, 40]
                    // gives "DN40".
                    if (gr.slistEl[v.ID].Count == 2)
                    {
                        dn = "DN";

                        if (dList.Count >= 2)
                        {
                            if (dList[0] == dList[1])
                            {
                                dn = dn + dList[1].ToString();
                            }
                            else
                            {
                                dn = dn + (dList[0]).ToString() + "/" + dList[1].ToString();
                            }
                        }
                        else
                        {
                            // This expects at least one collected DN. A single entry is used on
                            // its own.
                            dn = dn + dList[0].ToString();
                        }

                        // Fixed points and Xzero vertices with two branches count as two tees, and
                        // XY splitters as three.
                        if (v.EType == ElemetType.SprFixPoint || v.EType == ElemetType.Xzero)
                        {
                            AddFitingToBOM(dn, "Trójnik");
                            AddFitingToBOM(dn, "Trójnik"); 
                        }
                        else
                        if (v.EType == ElemetType.XySplitter)
                        {
                            AddFitingToBOM(dn, "Trójnik");
                            AddFitingToBOM(dn, "Trójnik");
                            AddFitingToBOM(dn, "Trójnik");//num of colect pipes
                        }
                        else
                        {
                            
                            if (v.IsLongArc == false)
                            {
                                
                                // A short-radius bend with two branches adds a tee labelled with
                                // the largest DN and the bend DN, plus a 90-degree elbow at the
                                // bend DN.
                                if (v.IsBend)
                                {
                                    List<Bend> bends = GetBends("LIFEcad");
                                    double dLeadingBend = 0; //get bend DN   
                                    string dn1 = "";

                                    foreach (Bend b in bends)
                                    {
                                        if (v.DWG == b.Dwg && Globals.ComparePoints(v.X,v.Y,b.X,b.Y, 0.001))
                                        {
                                            double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dLeadingBend);
                                        }
                                    }

                                    dn1 = dList[0].ToString();

                                    if (dn1 != dLeadingBend.ToString())
                                    {
                                        dn = "DN" + dn1 + "/" + dLeadingBend.ToString();
                                    }
                                    else
                                    {
                                        dn = "DN" + dn1;
                                    }

                                    AddFitingToBOM(dn, "Trójnik");
                                    AddFitingToBOM("DN" + dLeadingBend, "Kolanko 90");//kolanko 90
                                }
                                else
                                {
                                    // A plain two-way split adds a single tee, plus a long-radius
                                    // bend when the vertex is marked long-arc.
                                    AddFitingToBOM(dn, "Trójnik");
                                }
                            }
                            else
                            {                   
                                if (v.IsBend)
                                {
                                    List<Bend> bends = GetBends("LIFEcad");
                                    double dLeadingBend = 0; //get bend DN  
                                    string dn1 = "";

                                    foreach (Bend b in bends)
                                    {
                                        if (v.DWG == b.Dwg && Globals.ComparePoints(v.X, v.Y, b.X, b.Y, 0.001))
                                        {
                                            double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dLeadingBend);
                                        }
                                    }

                                    {
                                        dn1 = dList[0].ToString();

                                        if (dn1 != dLeadingBend.ToString())
                                        {
                                            dn = "DN" + dn1 + "/" + dLeadingBend.ToString();
                                        }
                                        else
                                        {
                                            dn = "DN" + dn1;
                                        }

                                        AddFitingToBOM(dn, "Trójnik");
                                        AddFitingToBOM("DN" + dLeadingBend, "Kolanko długi łuk");//kolanko LOM
                                    }
                                }
                                else
                                {
                                    AddFitingToBOM(dn, "Trójnik");
                                    AddFitingToBOM(dn, "Kolanko długi łuk");
                                }
                            }
                        }

                        // Ends the edge loop so that a two-way vertex is counted only once.
                        break;
                    }

                    // With three or more outgoing edges, the label uses the largest collected DN,
                    // or the vertex's own DN when the list is empty.
                    if (gr.slistEl[v.ID].Count >= 3)
                    {
                        dn = "DN";

                        dList.Sort();
                        dList.Reverse();

                        if (dList.Count > 0)
                        {
                            dn = dn + dList[0].ToString();
                        }
                        else
                        {
                            dn = dn + v.DN;
                        }

                        if (v.IsLongArc == false)
                        {
                            if (v.IsBend)
                            {
                                List<Bend> bends = GetBends("LIFEcad");
                                double dLeadingBend = 0; //get bend DN 

                                foreach (Bend b in bends)
                                {
                                    if (v.DWG == b.Dwg && Globals.ComparePoints(v.X, v.Y, b.X, b.Y, 0.001))
                                    {
                                        double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dLeadingBend);
                                    }
                                }

                                // The bend DN is added to the label only when it differs, e.g.
                                // "DN65" with a bend of 50 gives "DN65/50".
                                if(dn.Replace("DN","") != dLeadingBend.ToString())
                                {
                                    dn = dn + "/" + dLeadingBend.ToString();
                                }

                                // A short-radius bend here counts as two tees and a 90-degree
                                // elbow. Without a bend it counts as one "Czwórnik" piece.
                                AddFitingToBOM(dn, "Trójnik");
                                AddFitingToBOM("DN" + dLeadingBend, "Trójnik");
                                AddFitingToBOM("DN" + dLeadingBend, "Kolanko 90");
                            }
                            else
                            {
                                AddFitingToBOM(dn, "Czwórnik");
                            }
                        }
                        else
                        {
                            // The long-arc versions swap the elbow for a long-radius bend. A plain
                            // long-arc vertex counts as a tee plus a long-radius bend instead of a
                            // "Czwórnik".
                            if (v.IsBend)
                            {
                                List<Bend> bends = GetBends("LIFEcad");
                                double dLeadingBend = 0; //get bend DN 

                                foreach (Bend b in bends)
                                {
                                    if (v.DWG == b.Dwg && Globals.ComparePoints(v.X, v.Y, b.X, b.Y, 0.001))
                                    {
                                        double.TryParse(b.Diameter.Replace("DN", "").Trim(), out dLeadingBend);
                                    }
                                }

                                {
                                    if (dn.Replace("DN", "") != dLeadingBend.ToString())
                                    {
                                        dn = dn + "/" + dLeadingBend.ToString();
                                    }

                                    AddFitingToBOM(dn, "Trójnik");
                                    AddFitingToBOM("DN" + dLeadingBend, "Trójnik");
                                    AddFitingToBOM("DN" + dLeadingBend, "Kolanko długi łuk");
                                }
                            }
                            else
                            {
                                AddFitingToBOM(dn, "Trójnik");
                                AddFitingToBOM(dn, "Kolanko długi łuk");
                            }
                        }

                        // Ends the edge loop so that a three-or-more-way vertex is counted only
                        // once.
                        break;
                    }
                }
            }
        }



        /// <summary>
        /// Writes one piece row with quantity "1", unit "szt.", empty material and description
        /// columns, and the DN label in the DN column. The row number is taken from the list count
        /// just before the add.
        /// </summary>
        private static void AddFitingToBOM(string dN, string name)
        {
            Globals.AddToBOMLis(new List<string>() { (Globals.BomList.Count + 1).ToString(), name, "", "", dN, "szt.", "1" }, false);
        }

        double CalculateD(List<Vertices> labelList, GcadSelectionSet ssBlock)
        {
            return 0;
        }
    }
}
