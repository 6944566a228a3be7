/*
 * Helper methods on the COM-connected CAD side of the bridge, in three groups. The public methods
 * reach the running CAD application through Marshal.GetActiveObject with the CAD_COM_LIBRARY
 * identifier, then prompt, pick entities, toggle block attributes, or select and delete objects in
 * the active drawing. The selection-based methods filter with DXF group codes (0 entity type, 8
 * layer, -4 logical grouping) and delete their named selection sets afterwards so the same name
 * can be added again. The private geometry helpers test collinearity, 2D segment intersection and
 * tolerance-based vertex lookup on plain double arrays and Vertices lists. TestComm can append
 * ".1" to CAD_COM_LIBRARY, which changes the identifier every later call uses.
 */
using AutoCAD;
using Bridge;
using DataStructure;
using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Translator;

namespace TallaRio
{
    public partial class commCAD : IBridgeCAD
    {
        #region Private Methods

        /// <summary>
        /// Returns the index of the first layer in the active document whose name matches exactly,
        /// or -1 when there is no application or no match.
        /// </summary>
        private static int CheckLayerExist(AcadApplication g, string layerName)
        {
            if (g == null)
            {
                return -1;
            }
            AcadLayers layers = g.ActiveDocument.Layers;
			for (int i = 0; i < layers.Count; i++)
			{
				if (layers.Item(i).Name == layerName)
				{
					return i;
				}
			}
			return -1;
		}

        private static int CheckBlockExist(AcadApplication g, string blockName)
        {
            if (g == null)
            {
                return -1;
            }
            // Reduces a file path to a bare block name, e.g. "C:\blk\valve.dwg" becomes "valve",
            // so a block file path can be compared with block table names.
            blockName = Path.GetFileName(blockName.Replace(".dwg", ""));
            AcadBlocks blocks = g.ActiveDocument.Blocks;
            // Scans from the last block to the first, so when names repeat the highest matching
            // index is returned.
            for (int i = blocks.Count - 1; i >= 0; i--)
            {
                if (blocks.Item(i).Name == blockName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Writes each saved system variable in insertEnv back to the document; entries whose
        /// backup is null are skipped and keep their current value.
        /// </summary>
        private void RestoreInsertSetting(AcadDocument g)
        {
            if (g == null)
            {
                return;
            }
            for (int i = 0; i < insertEnv.Count; ++i)
            {
                store s = insertEnv[i];
                if (s.backup != null)
                {
                    g.SetVariable(s.ID, s.backup);
                }
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Checks that a CAD instance with an open document is reachable, throwing if not;
        /// forceCreation chooses between attaching to a running instance and creating one through
        /// its ProgID.
        /// </summary>
        public void TestComm(bool forceCreation)
        {
            AcadApplication g = null;
            try
            {
                if (!forceCreation)
                {
                    g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
                }
                else
                {
                    g = Microsoft.VisualBasic.Interaction.CreateObject(CAD_COM_LIBRARY, "") as AcadApplication;
                }
            }
            catch (Exception ex) 
            {//Jeżeli nie był do tej pory otwierany program Acad to wykorzystanie tylko lublioteki może informować, że nie ma włączonego Acad'a.
                //Dlatego uaktywnimy dedykowaną instancje Acad'a.
                try
                {
                    // Any failure above, including from CreateObject, falls back to the ".1"
                    // ProgID.
                    g = Marshal.GetActiveObject(CAD_COM_LIBRARY +".1") as AcadApplication;
                    // Appending ".1" to the shared identifier makes later GetActiveObject calls in
                    // Print and the other methods use the same ProgID; the Contains test stops the
                    // suffix being added twice.
                    if (g != null && !CAD_COM_LIBRARY.Contains(".1"))
                    {
                        CAD_COM_LIBRARY += ".1";
                    }
                }
                catch (Exception exx)
                {
                    throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"), exx);
                }
            }
            // A reachable application with no open document counts as a failure too.
            if (g == null || g.ActiveDocument == null)
            {
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
            }
        }

        /// <summary>
        /// Writes a line to the CAD command line; failing to find the application throws, while a
        /// failing Prompt call is only logged.
        /// </summary>
        public void Print(string message)
        {
            AcadApplication g = null;
            try
            {
                g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            }
            catch (Exception ex)
            {
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"), ex);
            }
            if (g != null)
            {
                try
                {
                    // The CRLF ends each message so consecutive prints appear on separate lines.
                    g.ActiveDocument.Utility.Prompt(message + "\r\n");
                }
                catch (Exception x)
                {
                    logger.Error(x);
                }
            }
        }

        /// <summary>
        /// Wstawienie bloku.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="filename"></param>
        private static AcadBlockReference InsertBlock(AcadApplication g, string filename, double[] curPoint)
        {
            AcadBlockReference InsertBlock = null;
            try
            {
                // Inserts at unit scale with zero rotation; on any error a message box is shown
                // and null returned, so callers must check for null.
                InsertBlock = g.ActiveDocument.ModelSpace.InsertBlock(curPoint, filename.Replace('/', '\\'), 1.0, 1.0, 1.0, 0.0) as AcadBlockReference;
            }
            catch (Exception ex)
            {
                MessageBox.Show(Trans.T("Wystąpił błąd podczas wstawiania bloku:") + filename + "\r\n" + ex.ToString());
                InsertBlock = null;
            }
            return InsertBlock;
        }

        private static AcadBlockReference InsertBlock(AcadApplication g, string filename, double[] curPoint, double angle)
        {
            AcadBlockReference InsertBloc = null;
            try
            {
                // Same as the other overload but with a rotation angle, which the AutoCAD ActiveX
                // InsertBlock takes in radians.
                InsertBloc = g.ActiveDocument.ModelSpace.InsertBlock(curPoint, filename.Replace('/', '\\'), 1.0, 1.0, 1.0, angle) as AcadBlockReference;
            }
            catch (Exception ex)
            {
                MessageBox.Show(Trans.T("Wystąpił błąd podczas wstawiania bloku:") + filename + "\r\n" + ex.ToString());
                InsertBloc = null;
            }
            return InsertBloc;
        }

        /// <summary>
        /// Toggles one block attribute: if attribNameOn is empty it receives the value of
        /// attribNameOff, otherwise it is cleared. With Off="K80", On="" one call sets On to "K80"
        /// and the next call empties it again.
        /// </summary>
        public void SpecialAttribOnOff(string attribNameOff, string attribNameOn)
        {
            AcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            if (g != null && g.ActiveDocument != null)
            {//Acad
                // Brings the CAD window to the front so the user can answer the pick prompt.
                Microsoft.VisualBasic.Interaction.AppActivate(g.Caption);
                object obj = new object();
                object scrapEntity = new object();
                try
                {
                    // GetEntity throws when the user cancels or picks nothing, which is handled as
                    // a wrong selection.
                    g.ActiveDocument.Utility.GetEntity(out obj, out scrapEntity, "Wybierz blok tryskacza.");
                }
                catch (Exception ex)
                {
                    //wybrano niewlasciwy obiekt.
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                AcadEntity aEin = (AcadEntity)obj;
                if (aEin.ObjectName != "AcDbBlockReference")
                {
                    //wybrano niewlasciwy obiekt.
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }

                AcadBlockReference ent = aEin as AcadBlockReference;
                Hashtable allAttributes = GetAllAttribs(ent);
                // Both attributes must exist on the picked block; if either is missing, nothing is
                // changed.
                if (allAttributes[attribNameOff] == null || allAttributes[attribNameOn] == null)
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                if (allAttributes[attribNameOn].ToString() == string.Empty)
                {
                    string value = allAttributes[attribNameOff].ToString();
                    allAttributes[attribNameOn] = value;
                }
                else
                {
                    allAttributes[attribNameOn] = string.Empty;
                }
                // The changed table is written back to the block's attributes.
                SetupAttribs(ent, allAttributes);
            }
            else
            {// Generate exception if not AutoCAD
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
            }
        }

        /// <summary>
        /// Lets the user pick a block and returns its insertion point as a new three-element array
        /// {X, Y, Z}; returns null on cancel or a non-block pick and throws if no CAD document is
        /// open.
        /// </summary>
        public double[] GetBlockInsertPoint(string prompt)
        {
            AcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            double[] result;
            if (g != null && g.ActiveDocument != null)
            {//Acad
                Microsoft.VisualBasic.Interaction.AppActivate(g.Caption);
                object obj = new object();
                object scrapEntity = new object();
                try
                {
                    g.ActiveDocument.Utility.GetEntity(out obj, out scrapEntity, prompt);
                }
                catch (Exception ex)
                {
                    //wybrano niewlasciwy obiekt.
                    Print("Wybrano niewłaściwy obiekt.");
                    result = null;
                    return result;
                }
                AcadEntity aEin = (AcadEntity)obj;
                if (aEin.ObjectName != "AcDbBlockReference")
                {

                    //wybrano niewlasciwy obiekt.
                    Print("Wybrano niewłaściwy obiekt.");
                    return null;
                }
                AcadBlockReference ent = aEin as AcadBlockReference;
                result = new double[]
                {
                    ent.InsertionPoint[0],
                    ent.InsertionPoint[1],
                    ent.InsertionPoint[2]
                };
                return result;
            }
            // Generate exception if not AutoCAD
            throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
        }

        private static double[] IntersectWithLine(AcadApplication g, AcadLine aLine1, AcadLine aLine2)
        {
            // acExtendNone limits intersections to the actual extents of both lines; the as-cast
            // yields null if the result is not a double array.
            return aLine1.IntersectWith(aLine2, AcExtendOption.acExtendNone) as double[];
        }

        /// <summary>
        /// Tests whether testPoint lies on the 2D segment startPoint-endPoint. The expression is
        /// twice the signed triangle area; near zero means collinear, and the bounding-box test
        /// then keeps the point within the segment, both with 0.01 slack. For (0,0)-(10,0), the
        /// point (5,0) passes, but (12,0) is collinear and still fails because 12 &gt; 10.01.
        /// </summary>
        private static bool IntersectWithPoint(double[] startPoint, double[] endPoint, double[] testPoint)
        {
            if (Math.Abs(startPoint[0] * endPoint[1] + endPoint[0] * testPoint[1] + testPoint[0] * startPoint[1] - testPoint[0] * endPoint[1] - startPoint[0] * testPoint[1] - endPoint[0] * startPoint[1]) <= 0.01)
            {
                return ((Math.Min(startPoint[0], endPoint[0]) <= testPoint[0] + 0.01 && testPoint[0] <= Math.Max(startPoint[0], endPoint[0]) + 0.01 && Math.Min(startPoint[1], endPoint[1]) <= testPoint[1] + 0.01) && testPoint[1] <= Math.Max(startPoint[1], endPoint[1]) + 0.01);
            }
            return false;
        }

        private double GetDistance3D(double[] A, double[] B)
        {
            // Plain Euclidean distance; A(0,0,0) and B(3,4,12) give sqrt(9+16+144) = 13.
            return Math.Sqrt(Math.Pow(A[0] - B[0], 2.0) + Math.Pow(A[1] - B[1], 2.0) + Math.Pow(A[2] - B[2], 2.0));
        }

        /// <summary>
        /// 2D cross product of (Z-X) and (Y-X); its sign tells which side of line X-Y point Z lies
        /// on, and zero means collinear. X(0,0), Y(10,0), Z(5,3) gives 5*0 - 10*3 = -30.
        /// </summary>
        private double MVecor(double[] X, double[] Y, double[] Z)
        {
            double x1 = Z[0] - X[0];
            double y1 = Z[1] - X[1];
            double x2 = Y[0] - X[0];
            double y2 = Y[1] - X[1];
            return x1 * y2 - x2 * y1;
        }

        /// <summary>
        /// Bounding-box test with 1e-6 slack, used by Intersect only after a point is already known
        /// to be collinear with X-Y.
        /// </summary>
        private bool Check(double[] X, double[] Y, double[] Z)
        {
            double tolerance = 1E-06;
            return Math.Min(X[0], Y[0]) <= Z[0] + tolerance && Z[0] <= Math.Max(X[0], Y[0]) + tolerance && Math.Min(X[1], Y[1]) <= Z[1] + tolerance && Z[1] <= Math.Max(X[1], Y[1] + tolerance);
        }

        /// <summary>
        /// Segment intersection test for A-B and C-D in XY. The first test passes when A and B
        /// straddle line CD and C and D straddle line AB. The later tests cover a point that is
        /// collinear within tolerance and lies inside the other segment's box. A(0,0), B(10,10),
        /// C(0,10), D(10,0) give sides 100, -100, -100, 100, so it returns true at the first test.
        /// </summary>
        private bool Intersect(double[] A, double[] B, double[] C, double[] D)
        {
            double sideA = MVecor(C, D, A);
            double sideB = MVecor(C, D, B);
            double sideC = MVecor(A, B, C);
            double sideD = MVecor(A, B, D);
            double tolerance = 0.0001;
            if (((sideA > tolerance && sideB < tolerance) || (sideA < tolerance && sideB > tolerance)) && ((sideC > tolerance && sideD < tolerance) || (sideC < tolerance && sideD > tolerance)))
            {
                return true;
            }
            if (sideA > -tolerance && sideA < tolerance && Check(C, D, A))
            {
                return true;
            }
            if (sideB > -tolerance && sideB < tolerance && Check(C, D, B))
            {
                return true;
            }
            if (sideC > -tolerance && sideC < tolerance && Check(A, B, C))
            {
                return true;
            }
            if (sideD > -tolerance && sideD < tolerance && Check(A, B, D))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Duplicate check: a match needs all three coordinates within 0.001 and the same DWG name.
        /// </summary>
        private bool CheckPointExist(List<Vertices> lp, Vertices vTest)
        {
            double tolerance = 0.001;
            foreach (Vertices vertices in lp)
            {
                if (Math.Abs(vertices.X - vTest.X) <= tolerance && Math.Abs(vertices.Y - vTest.Y) <= tolerance && Math.Abs(vertices.Z - vTest.Z) <= tolerance && vertices.DWG == vTest.DWG)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looser check than CheckPointExist: only X and Y are compared, with 1e-5 tolerance,
        /// across every list in g.slistEl; Z and DWG are ignored.
        /// </summary>
        private bool CheckPointExistInG(Gh g, Vertices vTest)
        {
            double tolerance = 1E-05;
            foreach (List<Vertices> list in g.slistEl)
            {
                foreach (Vertices vertices in list)
                {
                    if (Math.Abs(vertices.X - vTest.X) <= tolerance && Math.Abs(vertices.Y - vTest.Y) <= tolerance)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

		/// <summary>
		/// Returns the ID of the first vertex in list order within 0.001 on all axes, or -1. An
		/// empty DWG on either side matches any drawing name.
		/// </summary>
		private int GetPointID(List<Vertices> lp, Vertices vTest)
		{
			double tolerance = 0.001;
			foreach (Vertices vertices in lp)
			{
				if ((vertices.DWG == vTest.DWG || vertices.DWG == "") || (vTest.DWG == ""))
				{
					if (Math.Abs(vertices.X - vTest.X) <= tolerance && Math.Abs(vertices.Y - vTest.Y) <= tolerance && Math.Abs(vertices.Z - vTest.Z) <= tolerance)
					{
						return vertices.ID;
					}
				}
			}
			return -1;
		}

        /// <summary>
        /// Strict variant: a vertex only matches when its DWG equals dwgName exactly, after the
        /// coordinates agree within 0.001.
        /// </summary>
        private int GetPointID(List<Vertices> lp, double x, double y, double z, string dwgName)
        {
            double tolerance = 0.001;
            foreach (Vertices vertices in lp)
            {
                if (Math.Abs(vertices.X - x) <= tolerance && Math.Abs(vertices.Y - y) <= tolerance && Math.Abs(vertices.Z - z) <= tolerance)
                {
                    if (vertices.DWG == dwgName)
                    {
                        return vertices.ID;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Deletes pipe tag blocks placed on the given layer in every floor drawing.
        /// </summary>
        /// <param name="layerName">Layer name</param>
        public void DeletePipeTag(string layerName)
        {
            // The application is fetched once before the loop, so every opened floor drawing is
            // processed through the same instance's ActiveDocument.
            AcadApplication g = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            foreach (Floor floor in Globals.FloorItems.FloorList)
            {
                // A floor with no DWG file still runs the deletion below on whatever document is
                // already active.
                if (floor.DwgFile != string.Empty)
                {
                    OpenFile(floor.DwgFile);
                }
                if (g != null && g.ActiveDocument != null)
                {
                    short[] TypeArray = new short[]
                    {
                        0
                    };
                    object[] DataArray = new object[]
                    {
                        "INSERT"
                    };
                    // Reuses the document's pickfirst selection set; clearing it first stops
                    // earlier picks from being mixed into the result.
                    AcadSelectionSet aSelectionSet = g.ActiveDocument.PickfirstSelectionSet;
                    aSelectionSet.Clear();
                    // Group code 0 with "INSERT" selects every block reference in the drawing; the
                    // name and layer checks below narrow it down.
                    aSelectionSet.Select(AcSelect.acSelectionSetAll, null, null, TypeArray, DataArray);
                    if (aSelectionSet.Count > 0)
                    {
                        foreach (object data in aSelectionSet)
                        {
                            AcadBlockReference block = data as AcadBlockReference;
                            if (block != null)
                            {
                                string name = block.Name;
                                // Only blocks whose name contains the pipe tag prefix and whose
                                // layer matches exactly are deleted.
                                if (name != null && name.Contains("LIFEcad_spr_pipe_tag_"))
                                {
                                    if (block.Layer == layerName)
                                    {
                                        block.Delete();
                                    }
                                }
                            }
                        }
                    }
                    aSelectionSet.Clear();
                    aSelectionSet.Delete();
                }
            }
        }

        /// <summary>
        /// Usuwa wszystkie obiekty leżące na warstwie layerName.
        /// </summary>
        /// <param name="layerName">Nazwa warstwy.</param>
        public void DeleteDataFromLayer(string layerName)
        {
            string LayerName = layerName;
            // Group code 8 filters by layer name, so the selection holds every entity on
            // layerName, whatever its type.
            short[] DataType = new short[]
            {
                8
            };
            object[] DataValue = new object[]
            {
                LayerName
            };
            AcadApplication aApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            // The set is deleted in the finally block, so the fixed name can be added again on the
            // next call even if the selection or erase throws.
            IAcadSelectionSet set = aApp.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetToDelete");
            try
            {
                set.Clear();
                set.Select(AcSelect.acSelectionSetAll, null, null, DataType, DataValue);
                // Erase removes the selected entities from the drawing itself, not just from the
                // set.
                set.Erase();
                set.Clear();
            }
            finally
            {
                set.Delete();
            }
        }

        /// <summary>
        /// Get list of all blocks in CAD file on all layers. Only blocks with 
        /// LIFEcad_spr_Source_armatura layer are used as valid armature. Other 
        /// blocks are ignored.
        /// </summary>
        /// <param name="onlySource">If true get only all source armature otherwise get _all_ blocks inside Acad env.</param>
        /// <returns>List of blocks retrived from CAD file.</returns>
        public List<Armature> GetBlocksList(bool onlySource)
        {
            List<Armature> outputList = new List<Armature>();
            List<Block> blocklist = new List<Block>();
            AcadApplication aApp = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            AcadSelectionSet SS1 = null;
            string sourceBlockLayerName = "LIFEcad_spr_Source_armatura";
            // Set the group code types for the filter
            short[] DataType = null;
            // Set the data for the filter. This job is to select
            // all the objects in a given drawing. Here's where we would
            // set different criteria for the selection filter if we wanted
            // to refine the list of selected objects.
            object[] DataValue = null;
            if (!onlySource)
            {//Get all blocks    
                // Without onlySource, the filter is group code 0 "INSERT", selecting every block
                // reference on any layer.
                DataValue = new object[]
                {
                    "INSERT"
                };
                DataType = new short[]
                {
                    0
                };
            }
            else
            {//Get only source armature.
                // With onlySource, the values pair one-to-one with the DataType codes below: -4
                // entries open and close groups, 0 requires INSERT and 8 requires the source
                // layer.
                DataValue = new object[]
                {
                    "<AND",
                    "INSERT",	//tryskacze
					"AND>",
                    "<AND",
                    sourceBlockLayerName,   //layer
					"AND>"
                };
                DataType = new short[]
                {
                    -4,//"<AND",
					0,
                	-4,  //"AND>",
                	-4,  //"<AND",                   
                	8,
                	-4   //"AND>"
                };

            }

            // The fixed name conflicts if a set with this name was left over from an earlier call,
            // which is why it is deleted in the finally block below.
            SS1 = aApp.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetBlockList");
            try
            {
                SS1.Clear();
                // Do the selection
                SS1.Select(AcSelect.acSelectionSetAll, null, null, DataType, DataValue);
                // AnalizeBlock fills blocklist from the selection; the document name is passed
                // along with it.
                AnalizeBlock(null, SS1, blocklist, aApp.ActiveDocument.Name);
                foreach (Block block in blocklist)
                {
                    // Pipe tag blocks are skipped, and only block names containing "LIFEcad"
                    // become armature entries.
                    if (!block.Name.Contains("pipe_tag") && block.Name.Contains("LIFEcad"))
                    {
                        // The block's own X and Y are passed as both point pairs, with empty
                        // strings for the last two arguments, and the result becomes the
                        // armature's Dn1.
                        double DN = GetDN(aApp, blocklist, block.X, block.Y, block.X, block.Y, "", "");
                        Armature item = new Armature();
                        item.Dwg = block.Name;          //podajemy nazwę bloku z jego przyrostkiem.
                        item.Dn1 = DN;
                        outputList.Add(item);
                    }
                }
            }
            finally
            {
                // Deleting the set is wrapped separately so a failure there is logged rather than
                // thrown from the finally block.
                try
                {
                    if (SS1 != null)
                    {
                        SS1.Delete();
                    }
                }
                catch (Exception x)
                {
                    logger.Error(x.Message);
                }
            }
            return outputList;
        }

        #endregion Public Methods
    }
}
