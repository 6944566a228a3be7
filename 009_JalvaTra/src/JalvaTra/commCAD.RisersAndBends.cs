/*
 * Reads, creates and links sprinkler-system annotations in the active ZWCAD drawing through its
 * COM interface. GetRisers and GetMaxDN scan the whole drawing with temporary named selection
 * sets: GetRisers reads riser data from multileaders whose content block carries tagged
 * attributes, and GetMaxDN reads pipe sizes from tag block references. MakeRiser and MakeBend
 * insert a symbol block, ask the user for a leader point, and build a multileader whose tagged
 * attributes (NO, SYMBOL, PIPE_SIZE, BLOCK_TYPE, ELEVATION) are the same tags GetRisers later
 * reads back. ConnectSprinklers draws branch lines from selected sprinkler blocks to their
 * perpendicular foot on a picked collector line. Every public routine fetches the running CAD
 * application with Marshal.GetActiveObject, so an instance must already be open.
 */
using Bridge;
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DataStructure;
using Microsoft.VisualBasic;
using NLog;
using Translator;
using ZWCAD;

namespace JalvaTra
{
	public partial class commCAD : IBridgeCAD
	{
		/// <summary>
		/// Collects every riser multileader in the active drawing and returns them as Riser
		/// objects, or an empty list when there is no application, no document or no match.
		/// </summary>
		public List<Riser> GetRisers()
		{
			List<Riser> listOfRisers = new List<Riser>();

			// These hold the ObjectIDs of the attribute definitions found in the content block,
			// and GetBlockAttributeValue uses them to read the per-leader values.
			long AttributeNO = 0;
			long AttributeSymbol = 0;
			long AttributeDiameter = 0;
			long AttributeBlockTyp = 0;


			
			ZcadApplication zcApp =Marshal.GetActiveObject(CAD_COM_LIBRARY) as ZcadApplication;
            if (zcApp !=null) 
            {
                  if (zcApp.ActiveDocument != null)
            {
		            // The single filter entry uses group code 0, the DXF entity type, so only
		            // multileaders are selected.
		            short[] FilterType = new short[1];
		            Array FilterData = new object[] { "MULTILEADER" };
		            ZcadSelectionSet oSelectionSet = zcApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionRISER");
		            try
		            {
		            oSelectionSet.Clear();
		            oSelectionSet.Select(ZcSelect.zcSelectionSetAll,null, null, FilterType, FilterData);
		            if (oSelectionSet.Count > 0)
		            {
			            foreach (ZcadEntity ioEnt in oSelectionSet)
			            {
				            ZcadMLeader ioLeader = ioEnt as ZcadMLeader;
				            if (ioLeader !=null)
				            {
					            string bName = ioLeader.ContentBlockName;
					            if (bName != null && bName.Contains("RentaVio_spr_riser"))
					            {
						            Riser riser = new Riser();
						            // MakeRiser starts the leader line at the block insertion
						            // point, so the leader's first vertex gives back the riser
						            // position.
						            double[] insertPoint = GetLeaderInsertPoint(zcApp, ioLeader);
						            riser.X = insertPoint[0];
						            riser.Y = insertPoint[1];
						            riser.Handle = ioLeader.Handle;
						            riser.Dwg = zcApp.ActiveDocument.Name;
						            riser.Layer = ioLeader.Layer;
						            // The content block definition is scanned, not the leader,
						            // because the leader stores attribute values keyed by the
						            // definition's ObjectID.
						            foreach (ZcadEntity item in zcApp.ActiveDocument.Blocks.Item(bName))
						            {
							            if (item.ObjectName == "AcDbAttributeDefinition")
							            {
								            ZcadAttribute ioAttr = item as ZcadAttribute;
								            try
								            {
									            if (ioAttr.TagString == "NO")
									            {
										            AttributeNO = item.ObjectID;
									            }

									            if (ioAttr.TagString == "SYMBOL")
									            {
										            AttributeSymbol = item.ObjectID;
									            }

									            if (ioAttr.TagString == "PIPE_SIZE")
									            {
										            AttributeDiameter = item.ObjectID;
									            }

									            if (ioAttr.TagString == "BLOCK_TYPE")
									            {
										            AttributeBlockTyp = item.ObjectID;
									            }
								            }
								            catch (Exception e)
								            {
									            Print("RentaVio - e1" + e.Message);
								            }
							            }
						            }

						            try
						            {
							            riser.Name = ioLeader.GetBlockAttributeValue(AttributeNO);
							            riser.Symbol = ioLeader.GetBlockAttributeValue(AttributeSymbol);
							            riser.Diameter = ioLeader.GetBlockAttributeValue(AttributeDiameter);
							            double Dn = 0;
							            // Strips the DN prefix before parsing; "DN 100" becomes
							            // "100" and Dn is 100, while text that is not a number
							            // leaves Dn at 0.
							            double.TryParse(riser.Diameter.Replace("DN", "").Trim(), out Dn);
							            riser.Dn = Dn;
							            // The strings match ElemetType names, which MakeRiser
							            // writes with et.ToString(); any other value, including an
							            // empty one, is treated as Riser_UP_DOWN.
							            switch (ioLeader.GetBlockAttributeValue(AttributeBlockTyp))
							            {
								            case "Riser_UP":
									            riser.EType = ElemetType.Riser_UP;
									            break;
								            case "Riser_DOWN":
									            riser.EType = ElemetType.Riser_DOWN;
									            break;
								            case "Riser_UP_DOWN":
									            riser.EType = ElemetType.Riser_UP_DOWN;
									            break;
								            default:
									            riser.EType = ElemetType.Riser_UP_DOWN;
									            break;
							            }
						            }
						            catch (Exception e)
						            {
							            Print("RentaVio - e2" + e.Message);
						            }


						            // Leaders whose NO attribute is empty are not returned.
						            if (riser.Name != null && riser.Name != String.Empty)
							            listOfRisers.Add(riser);
					            }
				            }
			            }
		            }

		            }
		            finally
		            {
			            // Runs even when an exception escapes, so the named set is removed from
			            // the document's SelectionSets collection before returning.
			            oSelectionSet.Clear();
			            oSelectionSet.Delete();
		            }
            }
			
		}
            
		
		return listOfRisers;
	}
		
		/// <summary>
		/// Returns the largest whole DN number found in the PIPE_SIZE attribute of pipe tag block
		/// references, or 0 when none can be parsed.
		/// </summary>
		public int GetMaxDN()
		{
			ZcadApplication zcApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as ZcadApplication;
			int MaxDN = 0;
			Hashtable h = null;
			string s = string.Empty; 
			if (zcApp !=null) {
				if (zcApp.ActiveDocument != null) {
					short[] FilterType = new short[1];
					// Group code 0 with INSERT limits the selection to block references.
					Array FilterData = new object[] { "INSERT" };
					
					ZcadSelectionSet oSelectionSet = zcApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionDN");
					try
					{
					oSelectionSet.Clear();
					oSelectionSet.Select(ZcSelect.zcSelectionSetAll,null, null, FilterType, FilterData);
					
					if (oSelectionSet.Count > 0) {
						Print("Proszę czekać...");
						foreach (ZcadEntity ioEnt in oSelectionSet) {
							ZcadBlockReference ioblk = ioEnt as ZcadBlockReference;
							if (ioblk != null) {
								if (ioblk.Name.Contains("RentaVio_spr_pipe_tag")) {
									h = GetAllAttribs(ioblk);
									s = GetAttribFromHashtable("PIPE_SIZE", h);
									
									if (s != null && s != string.Empty) {
										// For example "DN80" becomes "80" and z is 80; a value
										// that does not parse leaves z at 0, so it never raises
										// MaxDN.
										s = s.Replace("DN", "");
										s = s.Trim();
										int z = 0;
										int.TryParse(s, out z);
										if (z > MaxDN)
											MaxDN = z;
									}
								}
							}
						}
					}
					}
					finally
					{
						oSelectionSet.Clear();
						oSelectionSet.Delete();
					}
				}
			}
			
			return MaxDN;
		}
		
		
		/// <summary>
		/// Places a riser symbol and a tagged multileader, then returns a Riser with the given
		/// values; it returns null if the document is missing, the block was not inserted or no
		/// leader point was picked.
		/// </summary>
		public Riser MakeRiser(string numbmerRiser, string symbolRiser, string diameterRiser, ElemetType et, string dwgRiser, string dwgTag, bool copyInsertPoint, double x, double y, string descriptionLayer)
		{
			// Block and leader scale follows the drawing units: 10 for millimetres, 0.01 for
			// metres, otherwise 1.
			var UnitFactor=1.0;
			if(Globals.DwgUnits==Units.cdbMillimeters)
				UnitFactor=10.0;
			
			if(Globals.DwgUnits==Units.cdbMeters)
				UnitFactor=0.01;
			
			
			Riser r = new Riser();


			ZcadApplication zcApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as ZcadApplication;
			
			if (zcApp != null && zcApp.ActiveDocument == null) {
				return null;
			}
			
			// Brings the CAD window to the front so the following point prompts reach the user.
			Interaction.AppActivate(zcApp.Caption);
			
			//stop last command
			SendCmd("\x1B");
			
			double[] inPt = new double[3];
			double[] ortPt = null;
			
			
			Print("Proszę czekać...");
			
			// When the tag block is not yet defined, inserting its drawing at the origin and
			// deleting the reference leaves the definition behind, which the multileader needs as
			// its content block.
			if(CheckBlockExist(zcApp,dwgTag)<0)
				zcApp.ActiveDocument.ModelSpace.InsertBlock(inPt,dwgTag,UnitFactor,UnitFactor,UnitFactor,0.0).Delete();
			
			// The model space count taken before insertion is compared afterwards to detect
			// whether InsertBlock added an entity.
			int z=zcApp.ActiveDocument.ModelSpace.Count;
			
			
			double[] insertPoint = new double[3];
			// With copyInsertPoint false the user picks the position; otherwise the supplied x and
			// y are used with z 0.
			if(!copyInsertPoint)
			{
				Print(Trans.T("Wybierz punkt wstawienia bloku:"));
				insertPoint = zcApp.ActiveDocument.Utility.GetPoint(Type.Missing, "Wybierz punkt wstawienia bloku:") as double[];
				zcApp.ActiveDocument.ModelSpace.InsertBlock(insertPoint,dwgRiser.Replace('\\','/'),UnitFactor,UnitFactor,UnitFactor,0.0);
			}
			else
			{
				double[] pt= new double[3] { x,y,0.0 };
				zcApp.ActiveDocument.ModelSpace.InsertBlock(pt,dwgRiser.Replace('/','\\'),UnitFactor,UnitFactor,UnitFactor,0.0);
			}
			
			// An unchanged count means no block reference was added, so nothing is annotated.
			if(zcApp.ActiveDocument.ModelSpace.Count==z)
				return null;
			
			
			if(!copyInsertPoint) 
				inPt=insertPoint;
			else
			{
				inPt[0]=x;
				inPt[1]=y;
			}
			
			Print(Trans.T("Określ położenie odnośnika:"));
			
			// GetPoint can throw when the prompt is not answered; the error is only logged and
			// ortPt stays null.
			try {
				ortPt = zcApp.ActiveDocument.Utility.GetPoint(Type.Missing, "Określ położenie odnośnika:") as double[];
			}
			catch(Exception e)
			{
				logger.Error(e.Message);
			}
			
			if (ortPt == null) {
				Print(Trans.T("Nie wybrano punktu końcowego."));
				
				// zcSelectionSetLast picks the most recently added entity, which is the riser
				// block just inserted, so a cancelled leader also undoes the block.
				ZcadSelectionSet oTempSelectionSet = zcApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionRISER");
				if (oTempSelectionSet != null) {
					oTempSelectionSet.Select(ZcSelect.zcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
					oTempSelectionSet.Erase();
					oTempSelectionSet.Clear();
					oTempSelectionSet.Delete();
				}
				
				return null;
			}
			
			
			// The leader runs from the insertion point to the picked point; GetRisers later reads
			// its first vertex as the riser position.
			double[] leaderLine = new double[6] { inPt[0], inPt[1], inPt[2], ortPt[0], ortPt[1], ortPt[2] };
			int num = 0;
			
			SetActiveLayer(descriptionLayer);
			ZcadMLeader leader1 = zcApp.ActiveDocument.ModelSpace.AddMLeader(leaderLine, out num);
			// The content block name is the tag drawing's file name without extension, the same
			// definition loaded above.
			leader1.ContentBlockName = Path.GetFileNameWithoutExtension(dwgTag);
			leader1.ScaleFactor = UnitFactor;
			leader1.Update();
			string bName = leader1.ContentBlockName;
			
			ZcadSelectionSet oSelectionSet2 = zcApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionRISER2");
			try
			{
			if (oSelectionSet2 != null) {
				// Selecting the last entity picks the multileader created by AddMLeader just
				// above.
				oSelectionSet2.Select(ZcSelect.zcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				if (oSelectionSet2.Count > 0) {
					string name=oSelectionSet2.Item(0).EntityName;
					ZcadEntity item1 = oSelectionSet2.Item(0);
					ZcadMLeader ioLeader = item1 as ZcadMLeader;
					
					r.X = inPt[0];
					r.Y = inPt[1];
					// The returned Riser keeps the leader handle; Dn and Layer are left unset
					// here.
					r.Handle = ioLeader.Handle;
					r.Dwg = zcApp.ActiveDocument.Name;
					r.Name = numbmerRiser;
					r.Symbol = symbolRiser;
					r.Diameter = diameterRiser;
					r.EType = et;
					
					
					// Each attribute value is set through the ObjectID of the matching definition
					// in the content block.
					foreach (ZcadEntity item in zcApp.ActiveDocument.Blocks.Item(bName)) {
						if (item.ObjectName == "AcDbAttributeDefinition") {
							ZcadAttribute ioAttr = item as ZcadAttribute;
							if (item as ZcadAttribute != null)
								if ((item as ZcadAttribute).TagString == "ID")
									ioLeader.SetBlockAttributeValue(item.ObjectID, "6000");
							if (ioAttr.TagString == "NO")
								ioLeader.SetBlockAttributeValue(item.ObjectID, numbmerRiser);
							if (ioAttr.TagString == "SYMBOL")
								ioLeader.SetBlockAttributeValue(item.ObjectID, symbolRiser);
							if (ioAttr.TagString == "PIPE_SIZE")
								ioLeader.SetBlockAttributeValue(item.ObjectID, diameterRiser);
							if (ioAttr.TagString == "BLOCK_TYPE")
								ioLeader.SetBlockAttributeValue(item.ObjectID, et.ToString());
							
							ioLeader.Update();
						}
					}
				}
			}
			
			}
			finally
			{
				oSelectionSet2.Clear();
				oSelectionSet2.Delete();
			}
			
			
			//stop last command
			SendCmd("\x1B");
			
			
			return r;
		}
		
		
		/// <summary>
		/// Works like MakeRiser without the copy option: it inserts a bend symbol at a picked point
		/// and adds a multileader tagged with elevation, size and type, returning null on failure
		/// or cancel.
		/// </summary>
		public Bend MakeBend(string elevationBend, string diameterBend, ElemetType et, string dwgBend, string dwgTag, string descriptionLayer)
		
		{
			
			var UnitFactor=1.0;
			if(Globals.DwgUnits==Units.cdbMillimeters)
				UnitFactor=10.0;
			
			if(Globals.DwgUnits==Units.cdbMeters)
				UnitFactor=0.01;
			
			Bend b = new Bend();
			
			ZcadApplication zcApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as ZcadApplication;
			if (zcApp != null && zcApp.ActiveDocument == null) {
				return null;
			}
			
			Interaction.AppActivate(zcApp.Caption);
			
			//stop last command
			SendCmd("\x1B");
			
			double[] inPt = new double[3];
			double[] ortPt = null;
			
			
			Print("Proszę czekać...");
			
			if(CheckBlockExist(zcApp,dwgTag)<0)
				zcApp.ActiveDocument.ModelSpace.InsertBlock(inPt,dwgTag,UnitFactor,UnitFactor,UnitFactor,0.0).Delete();
			
			int z=zcApp.ActiveDocument.ModelSpace.Count;
			
			Print(Trans.T("Wybierz punkt wstawienia bloku:"));
			double[] insertPoint = zcApp.ActiveDocument.Utility.GetPoint(Type.Missing, "Wybierz punkt wstawienia bloku:") as double[];
			zcApp.ActiveDocument.ModelSpace.InsertBlock(insertPoint,dwgBend.Replace('\\','/'),UnitFactor,UnitFactor,UnitFactor,0.0);
			
			// If no entity has appeared yet, it waits 1.5 seconds once before checking the count
			// again.
			if(z==zcApp.ActiveDocument.ModelSpace.Count)
				System.Threading.Thread.Sleep(1000*3/2);
			
			if(zcApp.ActiveDocument.ModelSpace.Count==z)
				return null;
			
			
			inPt=insertPoint;
			
			Print(Trans.T("Określ położenie odnośnika:"));
			
			try {
				ortPt = zcApp.ActiveDocument.Utility.GetPoint(Type.Missing, "Określ położenie odnośnika:") as double[];
			}
			catch(Exception e)
			{
				logger.Error(e.Message);
			}
			
			if (ortPt == null) {
				Print(Trans.T("Nie wybrano punktu końcowego."));
				
				// Erases the last added entity, the bend block, when no leader end point was
				// picked.
				ZcadSelectionSet oTempSelectionSet = zcApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionBEND");
				if (oTempSelectionSet != null) {
					oTempSelectionSet.Select(ZcSelect.zcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
					oTempSelectionSet.Erase();
					oTempSelectionSet.Clear();
					oTempSelectionSet.Delete();
				}
				
				return null;
			}
			
			
			
			double[] leaderLine = new double[6] { inPt[0], inPt[1], inPt[2], ortPt[0], ortPt[1], ortPt[2] };
			int num = 0;
			SetActiveLayer(descriptionLayer);
			ZcadMLeader leader1 = zcApp.ActiveDocument.ModelSpace.AddMLeader(leaderLine, out num);
			leader1.ContentBlockName = Path.GetFileNameWithoutExtension(dwgTag);
			string bName = leader1.ContentBlockName;
			
			leader1.ScaleFactor = UnitFactor;
			
			leader1.Update();
			ZcadSelectionSet oSelectionSet2 = zcApp.ActiveDocument.SelectionSets.Add("RentaVioSelectionBEND2");
			try
			{
			if (oSelectionSet2 != null) {
				oSelectionSet2.Select(ZcSelect.zcSelectionSetLast, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				if (oSelectionSet2.Count > 0) {
					ZcadMLeader ioLeader = oSelectionSet2.Item(0) as ZcadMLeader;
					b.X = inPt[0];
					b.Y = inPt[1];
					b.Handle = ioLeader.Handle;
					b.Dwg = zcApp.ActiveDocument.Name;
					// The bend's Name holds the elevation text that is also written to the
					// ELEVATION attribute.
					b.Name = elevationBend;
					b.Diameter = diameterBend;
					b.EType = et;
					foreach (ZcadEntity item in zcApp.ActiveDocument.Blocks.Item(bName)) {
						if (item.ObjectName == "AcDbAttributeDefinition") {
							ZcadAttribute ioAttr = item as ZcadAttribute;
							if (item as ZcadAttribute != null)
								if ((item as ZcadAttribute).TagString == "ID")
									ioLeader.SetBlockAttributeValue(item.ObjectID, "8000");
							if (ioAttr.TagString == "ELEVATION")
								ioLeader.SetBlockAttributeValue(item.ObjectID, elevationBend);
							if (ioAttr.TagString == "PIPE_SIZE")
								ioLeader.SetBlockAttributeValue(item.ObjectID, "DN" + diameterBend);
							if (ioAttr.TagString == "BLOCK_TYPE")
								ioLeader.SetBlockAttributeValue(item.ObjectID, et.ToString());
							
							ioLeader.Update();
						}
					}
				}
			}
			
			
			}
			finally
			{
				oSelectionSet2.Clear();
				oSelectionSet2.Delete();
			}
			
			//stop last command
			SendCmd("\x1B");
			
			return b;
		}
		
		
		
		/// <summary>
		/// Switches the leader to block content, then sets the first attribute whose tag equals
		/// attribName; returns true when one was set and false when the block has no such tag.
		/// </summary>
		private static bool SetLeaderAttrib(ZcadApplication zcApp, ZcadMLeader obj, string attribName, string attribVal)
		{
			
			obj.ContentType = ZcMLeaderContentType.zcBlockContent;
			string bName = obj.ContentBlockName;
			
			foreach (ZcadEntity item in zcApp.ActiveDocument.Blocks.Item(bName)) {
				if (item.ObjectName == "AcDbAttributeDefinition") {
					if ((item as ZcadAttribute).TagString == attribName) {
						obj.SetBlockAttributeValue(item.ObjectID, attribVal);
						obj.Update();
						return true;
					}
				}
			}
			return false;
		}
		
		private static double[] GetLeaderInsertPoint(ZcadApplication zcApp, ZcadMLeader obj)
		{
			var ooo = obj.GetLeaderLineVertices(0);
			return ooo;
		}
		
		/// <summary>
		/// Returns the value of the first attribute whose tag matches attribName, or an empty
		/// string when none matches; definitions with other tags only trigger an Update.
		/// </summary>
		private static string GetLeaderAttrib(ZcadApplication zcApp, ZcadMLeader obj, string attribName)
		{
			obj.ContentType = ZcMLeaderContentType.zcBlockContent;
			string bName = obj.ContentBlockName;
			
			foreach (ZcadEntity item in zcApp.ActiveDocument.Blocks.Item(bName)) {
				if (item.ObjectName == "AcDbAttributeDefinition") {
					ZcadAttribute ioAttr = item as ZcadAttribute;
					
					if (ioAttr.TagString == attribName) {
						return obj.GetBlockAttributeValue(ioAttr.ObjectID);
					}
					else
					{
						obj.Update();
					}
				}
			}
			return "";
		}
		
		/// <summary>
		/// Links neighbouring vertices in both directions after sorting them by LocalDistance; for
		/// sorted A, B, C it adds A to B, B to C, then C to B and B to A.
		/// </summary>
		private static void AddPointsToGh(Gh gr, List<Vertices> pointListOnLine)
		{
			var vert=pointListOnLine.OrderBy(x=>x.LocalDistance).ToList();
			
			try
			{
				// With fewer than two vertices both loops do nothing.
				for(int i=0; i<vert.Count-1;i++)
				{
					gr.AddElement(vert[i].ID,vert[i+1]);
				}
				
				for(int i=vert.Count-1; i>0;i--)
				{
					gr.AddElement(vert[i].ID,vert[i-1]);
				}
				
			}
			catch(Exception e)
			{
				// Any exception from AddElement is shown to the user and not rethrown.
				MessageBox.Show(e.Message);
			}
			
			
		}
		
		/// <summary>
		/// Projects p onto the line through p1 and p2 in the XY plane; z of the result stays 0, and
		/// p1 and p2 must differ in XY or the divisor is zero.
		/// </summary>
		private static double[] GetPerpendicularPoint(double[] p1, double[] p2, double[] p)
		{
			double u = 0;
			double[] point = new double[3];
			
			// u is the position of the foot along p1 to p2; with p1 (0,0), p2 (10,0) and p (3,4),
			// u is 30/100 = 0.3 and the point is (3,0).
			u=((p[0]-p1[0])*(p2[0]-p1[0])+(p[1]-p1[1])*(p2[1]-p1[1]))/(Math.Pow((p1[0]-p2[0]),2)+Math.Pow((p1[1]-p2[1]),2));
			point[0]=p1[0]+(p2[0]-p1[0])*u;
			point[1]=p1[1]+(p2[1]-p1[1])*u;
			
			return point;
		}
		
		/// <summary>
		/// Lets the user pick a collector line and a set of sprinklers, then draws branch lines
		/// from sprinklers to their perpendicular foot on the collector; it returns false when the
		/// pick is not a line or nothing was selected.
		/// </summary>
		public bool ConnectSprinklers()
		{
			ZcadApplication zcApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as ZcadApplication;
			double[] p1 = null;
			double[] p2 = null;
			
			double[] p1tmp = null;
			double[] p2tmp = null;
			
			double[] tmpP = new double[3] {0.0,0.0,0.0};
			double[] btmpP = new double[3] {0.0,0.0,0.0};
			
			ZcadBlockReference blockRef = null;
			ZcadEntity objLine = null;
			ZcadEntity obj = null;
			
			// Starting at -1 lets the first measured sprinkler of each pass become the farthest
			// one, since distances are never negative.
			double maxDistance = -1;
			bool haveIntersect = false;
			
			if(zcApp != null)
			{
				if(zcApp.ActiveDocument != null)
				{
					SendCmd("\x1B");
					ZcadSelectionSet oSelectionSet = zcApp.ActiveDocument.SelectionSets.Add("RentaVioSSSprinklersToConnect");

					object oObj=new object(); 
					object oPickPoint=new object();

					try
					{
						zcApp.ActiveDocument.Utility.GetEntity(out oObj, out oPickPoint,"Wybierz kolektor do którego mają zostać podłączone tryskacze:");
					
					}
					catch(Exception e)
					{
						Print("Wybrano niewłaściwy obiekt.");
						oSelectionSet.Clear();
						oSelectionSet.Delete();
						return false;
					}
					

					obj=(ZcadEntity)oObj;

					// Only a plain line can act as the collector; its end points define the line
					// used for projections.
					if (obj.ObjectName == "AcDbLine") 
					{
						ZcadLine pipeLine = obj as ZcadLine;
						p1 =pipeLine.StartPoint;
						p2 = pipeLine.EndPoint;
					} 
					else 
					{
						Print("Wybrano niewłaściwy obiekt.");
						oSelectionSet.Clear();
						oSelectionSet.Delete();
						return false;
					}
					
					Print(Trans.T("Wybierz tryskacze do połączenia:"));
					Interaction.AppActivate(zcApp.Caption);
					
					oSelectionSet.Clear();
					oSelectionSet.SelectOnScreen();
					if (oSelectionSet.Count == 0) 
					{
						oSelectionSet.Clear();
						oSelectionSet.Delete();
						return false;
					}
					
					Print("Proszę czekać...");
					
					int licznik=0;
					
					// Each pass takes the sprinkler farthest from the collector, draws its branch
					// line and drops the sprinklers served by it, repeating while the set is not
					// empty.
					while(oSelectionSet.Count>0)
					{
						for (int i = 0; i < oSelectionSet.Count; i++) 
						{
							objLine=oSelectionSet.Item(i);
							// Entities that are not block references on a layer containing
							// _tryskacze are removed from the set.
							if (objLine.ObjectName == "AcDbBlockReference" && objLine.Layer.Contains("_tryskacze")) 
							{
								blockRef = oSelectionSet.Item(i) as ZcadBlockReference;

								if(licznik==0)
								{
									// On the first pass, blocks whose type attribute is not Elemet
									// are removed and are not measured.
									string type=GetAllAttribs(blockRef)[configData.GetBlockTypeAttrib()] as string;
									if(type==null||type==string.Empty||type!=ElemetType.Elemet.ToString())
									{
										ZcadEntity[] o=new ZcadEntity[1] ;
										o[0]=objLine;
										oSelectionSet.RemoveItems(o);
										// Stepping i back keeps the loop on the item that moved
										// into the removed slot.
										i--;
										continue;
									}
								}
							
								tmpP = blockRef.InsertionPoint;
								p1tmp = GetPerpendicularPoint(p1, p2, tmpP);
								
								
								
								// The farthest sprinkler becomes p2tmp and its foot on the
								// collector becomes btmpP.
								if (Math.Abs(GetDistance3D(tmpP, p1tmp)) > maxDistance) 
								{
									maxDistance = Math.Abs(GetDistance3D(tmpP, p1tmp));
									
									p2tmp = tmpP;
									btmpP[0] = p1tmp[0];
									btmpP[1] = p1tmp[1];
									haveIntersect = true;
								}
								else if(IntersectWithPoint(btmpP, p2tmp, tmpP))
								{
									ZcadEntity[] o=new ZcadEntity[1] ;
									o[0]=objLine;
									oSelectionSet.RemoveItems(o);
									i--;
								}
								
							} 
							else 
							{
								ZcadEntity[] o=new ZcadEntity[1] ;
								o[0]=objLine;
								oSelectionSet.RemoveItems(o);
								i--;
								oSelectionSet.Update();
							}
						}
						
						if(haveIntersect)
						{
							// Draws the branch from the chosen sprinkler to its foot on the
							// collector.
							zcApp.ActiveDocument.ModelSpace.AddLine(p2tmp,btmpP);
							haveIntersect = false;
							// Repeats scans until a full pass removes nothing, dropping sprinklers
							// that IntersectWithPoint accepts on the drawn branch and any stray
							// entities.
							while(true)
							{
								haveIntersect = false;
								for (int i = 0; i < oSelectionSet.Count; i++) 
								{
									objLine=oSelectionSet.Item(i);
									if (objLine.ObjectName == "AcDbBlockReference" && objLine.Layer.Contains("_tryskacze")) 
									{
										blockRef = oSelectionSet.Item(i) as ZcadBlockReference;
										if(IntersectWithPoint(btmpP, p2tmp, blockRef.InsertionPoint))
										{
											ZcadEntity[] o=new ZcadEntity[1] ;
											o[0]=objLine;
											oSelectionSet.RemoveItems(o);
											haveIntersect = true;
										}
									} 
									else 
									{
										ZcadEntity[] o=new ZcadEntity[1] ;
										o[0]=objLine;
										oSelectionSet.RemoveItems(o);
										oSelectionSet.Update();
										haveIntersect = true;
									}
									
								}
								if(!haveIntersect)
									break;
							}
						}
						// Resets the per-pass state; licznik above zero also stops the type filter
						// from running again.
						maxDistance = -1;
						p2tmp=null;
						licznik++;
						
					}
					
					
					oSelectionSet.Clear();
					oSelectionSet.Delete();
					
					Print("Gotowe");
				}
			}
			
			return true;
		}
		
		
		/// <summary>
		/// Returns the attribute value as text, or an empty string when the key is missing or its
		/// value is null.
		/// </summary>
		public string GetAttribFromHashtable(string attribName, Hashtable ht)
		{
			if (ht[attribName] == null)
				return "";
			
			return ht[attribName].ToString();
		}
		
		
		/// <summary>
		/// Prints each vertex as ID, block name, element type and bend flag between separator
		/// lines.
		/// </summary>
		public void PrintVet(List<Vertices> vlist)
		{
			Print("-------------------------------------------------------");
			
			foreach(Vertices v in vlist)
			{
				Print(v.ID.ToString()+"->"+v.BlockName+"->"+v.EType.ToString()+"->"+v.IsBend.ToString());
			}
			
			Print("-------------------------------------------------------");
		}
		
	}//class
}
