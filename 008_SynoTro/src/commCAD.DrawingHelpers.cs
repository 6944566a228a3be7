/*
 * Drives a running CAD application through its COM automation interface, and adds plane-geometry
 * and point-matching helpers. Most public methods attach to the running application with
 * Marshal.GetActiveObject(CAD_COM_LIBRARY) and work on its ActiveDocument. When no application or
 * document is found they throw a translated exception; when the user picks the wrong object they
 * print to the CAD command line instead. Layer and block lookups return a collection index or -1.
 * Selection-set methods add a named set, select with DXF group-code filters, act on the result,
 * then delete the set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using DataStructure;
using Translator;
using Bridge;
using System.Runtime.InteropServices;
using NLog;
using GcadVbaLib;


namespace SynoTro
{
    public partial class commCAD : IBridgeCAD
    {
        #region Low level

        /// <summary>
        /// Sets the active layer.
        /// </summary>
        /// <param name="layerName">Name of the layer.</param>
        /// <returns></returns>
        public bool SetActiveLayer(string layerName)
        {
            // Null or empty names return false before any COM call is made.
            if (layerName == null || layerName == string.Empty)
                return false;
            // The "as" cast yields null if the active object does not expose GcadApplication, and
            // the checks below handle that case.
            GcadVbaLib.GcadApplication gCAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            // A missing layer is created first so the scan below can find it. CheckLayerExist also
            // returns -1 for a null application, so CreateLayer is still called in that case.
            if (CheckLayerExist(gCAD, layerName) < 0)
            {
                CreateLayer(layerName, 255, 0, 0, false);
            }
            if (gCAD != null && gCAD.ActiveDocument != null)
            {
                GcadVbaLib.GcadLayers layers = gCAD.ActiveDocument.Layers;
                // The scan does not stop at a match. The method returns true whether or not a
                // layer was actually made active.
                for (int i = 0; i < layers.Count; i++)
                {
                    GcadVbaLib.GcadLayer layer = layers.Item(i) as GcadVbaLib.GcadLayer;
                    if (layer.Name == layerName)
                    {
                        gCAD.ActiveDocument.ActiveLayer = layer;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the layer exist.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="layerName">Name of the layer.</param>
        /// <returns>ID layer </returns>
        static int CheckLayerExist(GcadVbaLib.GcadApplication g, string layerName)
        {
            // Returns the zero-based index of the first layer whose name equals layerName exactly
            // (case-sensitive), or -1 when there is no application or no match.
            if (g == null)
                return -1;
            GcadVbaLib.GcadLayers layers = g.ActiveDocument.Layers;
            for (int i = 0; i < layers.Count; i++)
            {
                if (layers.Item(i).Name == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks the block exist.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="blockName">Name of the block.</param>
        /// <returns>ID block </returns>
        static int CheckBlockExist(GcadVbaLib.GcadApplication g, string blockName)
        {
            if (g == null)
                return -1;
            // Reduces a path to a bare block name. For example, "C:/lib/valve.dwg" loses ".dwg" to
            // give "C:/lib/valve", then GetFileName gives "valve". Only lowercase ".dwg" is
            // removed, and every occurrence of it is removed.
            blockName = Path.GetFileName(blockName.Replace(".dwg", ""));
            GcadVbaLib.GcadBlocks blocks = g.ActiveDocument.Blocks;
            // Scans from the last block down to the first, so among equal names the highest index
            // is returned.
            for (int i = blocks.Count - 1; i >= 0; i--)
            {
                if (blocks.Item(i).Name == blockName)
                {
                    return i;
                }
            }

            return -1;
        }
        void RestoreInsertSetting(GcadVbaLib.GcadDocument g)
        {
            if (g == null)
                return;
            // Writes each saved value in insertEnv back into the system variable named by its ID.
            // Entries whose backup is null are skipped, so only variables that were actually saved
            // get changed.
            for (int i = 0; i < insertEnv.Count; i++)
            {
                store st = insertEnv[i];
                if (st.backup != null)
                    g.SetVariable(st.ID, st.backup);
            }
        }
        /// <summary>
        /// Tests the comm.
        /// </summary>
        /// <param name="forceCreation">
        /// if set to <c>true</c> [force creation].
        /// </param>
        public void TestComm(bool forceCreation)
        {
            GcadVbaLib.GcadApplication gCAD = null;
            try
            {
                // With forceCreation set, a new application instance is started through
                // CreateObject instead of attaching to the running one.
                if (forceCreation == false) // żądanie sprawdzenia czy istotnie czytamy z aktywnego ACAD'a
                    gCAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
                else
                    gCAD = Microsoft.VisualBasic.Interaction.CreateObject(CAD_COM_LIBRARY, "") as GcadApplication;
            }
            catch (Exception e)
            {
                // Any failure to obtain the application is rethrown as a translated exception,
                // with the original kept as the inner exception.
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"), e);
            }

            // An application that has no open document counts as not found.
            if (gCAD == null || gCAD.ActiveDocument == null)
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
        }

        /// <summary>
        /// Prints the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void Print(string message)
        {
            GcadVbaLib.GcadApplication gCAD = null;
            try
            {
                gCAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            }
            catch (Exception e)
            {
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"), e);
            }

            if (gCAD != null)
            {
                try
                {
                    // CRLF is appended so each message ends on its own command-line row. A failure
                    // here is only logged, while a failure to find the application above is
                    // thrown.
                    gCAD.ActiveDocument.Utility.Prompt(message + "\r\n");

                }
                catch (Exception e)
                {
                    logger.Error(e);
                }
            }
        }

        /// <summary>
        /// Inserts the block.
        /// </summary>
        /// <param name="gCAD">The g CAD.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="curPoint">The cur point.</param>
        /// <returns></returns>
        static GcadVbaLib.GcadBlockReference InsertBlock(GcadVbaLib.GcadApplication gCAD, string filename, double[] curPoint)
        {
            try
            {
                GcadVbaLib.GcadModelSpace mSpace = (GcadVbaLib.GcadModelSpace)gCAD.ActiveDocument.ModelSpace;
                // Inserts at scale 1,1,1 with rotation 0. Forward slashes become backslashes. On
                // error the user sees a message box and null is returned, so callers must check
                // for null.
                return mSpace.InsertBlock(curPoint, filename.Replace('/', '\\'), 1, 1, 1, 0, Type.Missing);
            }
            catch (Exception ep)
            {
                MessageBox.Show(Trans.T("Wystąpił błąd podczas wstawiania bloku:") + filename + "\r\n" + ep.ToString());
                return null;
            }
        }

        /// <summary>
        /// Inserts the block.
        /// </summary>
        /// <param name="gCAD">The g CAD.</param>
        /// <param name="filename">The filename.</param>
        /// <param name="curPoint">The cur point.</param>
        /// <returns></returns>
        static GcadVbaLib.GcadBlockReference InsertBlock(GcadVbaLib.GcadApplication gCAD,
            string filename, double[] curPoint, double angle)
        {
            try
            {
                GcadVbaLib.GcadModelSpace mSpace = (GcadVbaLib.GcadModelSpace)gCAD.ActiveDocument.ModelSpace;
                // Same as the overload above, except that angle is passed as the insertion
                // rotation.
                return mSpace.InsertBlock(curPoint, filename.Replace('/', '\\'), 1, 1, 1, angle, Type.Missing);
            }
            catch (Exception ep)
            {
                MessageBox.Show(Trans.T("Wystąpił błąd podczas wstawiania bloku:") + filename + "\r\n" + ep.ToString());
                return null;
            }
        }

        /// <summary>
        /// Sets up attribute on/off.
        /// </summary>
        /// <param name="attribNameOff">The attrib name off.</param>
        /// <param name="attribNameOn">The v.</param>
        public void SpecialAttribOnOff(string attribNameOff, string attribNameOn)
        {
            GcadVbaLib.GcadApplication gCAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            if (gCAD != null && gCAD.ActiveDocument != null)
            {
                // pomocnik do tego by ACAD nie był ciągle na wierzchu
                Microsoft.VisualBasic.Interaction.AppActivate(gCAD.Caption);
                object ent = new object();
                object point = new object();
                try
                {
                    // GetEntity waits for the user to pick. A miss or a cancel surfaces as an
                    // exception, which is reported on the command line.
                    gCAD.ActiveDocument.Utility.GetEntity(out ent, out point, "Wybierz blok tryskacza.");
                }
                catch (Exception)
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                GcadVbaLib.GcadEntity gEnt = (GcadEntity)ent;
                // Only block references carry the attributes read below; any other picked entity
                // is rejected.
                if (gEnt.ObjectName != "AcDbBlockReference")
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                GcadVbaLib.GcadBlockReference bRef = ent as GcadBlockReference;
                Hashtable vars = this.GetAllAttribs(bRef);
                // Both attribute keys must be present in the hashtable from GetAllAttribs, or the
                // pick is treated as wrong.
                if (vars[attribNameOff] == null || vars[attribNameOn] == null)
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                // Toggles the "on" attribute. If it is empty, it takes the "off" attribute's
                // value; otherwise it is cleared. For example, off="K80" and on="" gives on="K80",
                // and calling again gives on="".
                if (vars[attribNameOn].ToString() == string.Empty)
                {
                    string s = vars[attribNameOff].ToString();
                    vars[attribNameOn] = s;
                }
                else
                {
                    vars[attribNameOn] = string.Empty;
                }
                // The changed hashtable is written back to the same block reference.
                this.SetupAttribs(bRef, vars);
                return;
            }
            else
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
        }

        /// <summary>
        /// Gets the block insert point.
        /// </summary>
        /// <param name="prompt">The prompt.</param>
        /// <returns></returns>
        public double[] GetBlockInsertPoint(string prompt)
        {
            GcadVbaLib.GcadApplication gCAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            if (gCAD != null && gCAD.ActiveDocument != null)
            {
                // pomocnik do tego by ACAD nie był ciągle na wierzchu
                Microsoft.VisualBasic.Interaction.AppActivate(gCAD.Caption);
                object ent = new object();
                object point = new object();
                try
                {
                    gCAD.ActiveDocument.Utility.GetEntity(out ent, out point, prompt);
                }
                catch (Exception)
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return null;
                }
                GcadVbaLib.GcadEntity gEnt = (GcadEntity)ent;
                if (gEnt.ObjectName != "AcDbBlockReference")
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return null;
                }
                GcadVbaLib.GcadBlockReference bRef = ent as GcadBlockReference;
                // Copies the three insertion-point coordinates into a new array. A wrong pick
                // returns null, while a missing application throws.
                return new double[3]{
                        bRef.InsertionPoint[0],
                        bRef.InsertionPoint[1],
                        bRef.InsertionPoint[2]
                    };
            }
            else
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
        }

        #endregion Low level

        #region Intersect

        static double[] IntersectWithLine(GcadVbaLib.GcadApplication g, GcadVbaLib.GcadLine aLine1, GcadVbaLib.GcadLine aLine2)
        {
            // gcExtendNone limits the result to points on both actual segments. The "as" cast
            // gives null if the returned value is not a double array.
            return aLine1.IntersectWith(aLine2, GcExtendOption.gcExtendNone) as double[];
        }
        static bool IntersectWithPoint(double[] startPoint, double[] endPoint, double[] testPoint)
        {
            // The expression is twice the signed area of the triangle start/end/test, using only X
            // and Y. An area above 0.01 means the points are not collinear. Because the tolerance
            // applies to area, it grows looser with segment length. For example, start (0,0), end
            // (10,0) and test (5,0.001) give exactly 0.01, which is accepted.
            if (Math.Abs(startPoint[0] * endPoint[1] + endPoint[0] * testPoint[1] + testPoint[0] * startPoint[1] -
             testPoint[0] * endPoint[1] - startPoint[0] * testPoint[1] - endPoint[0] * startPoint[1]) > 0.01)
                return false;
            if (Math.Min(startPoint[0], endPoint[0]) <= testPoint[0] + 0.01 && testPoint[0] <= Math.Max(startPoint[0], endPoint[0]) + 0.01
                && Math.Min(startPoint[1], endPoint[1]) <= testPoint[1] + 0.01 && testPoint[1] <= Math.Max(startPoint[1], endPoint[1]) + 0.01)//punkt miedzy w ramach dokładności 0,01
                return true;
            return false;
        }

        #endregion Intersect

        #region Pomocnicze
        double GetDistance3D(double[] A, double[] B)
        {
            return (Math.Sqrt(Math.Pow(A[0] - B[0], 2) + Math.Pow(A[1] - B[1], 2) + Math.Pow(A[2] - B[2], 2)));
        }

        double MVecor(double[] X, double[] Y, double[] Z)
        {
            // Returns the 2D cross product (Z−X)×(Y−X), whose sign tells which side of line XY
            // point Z lies on. For example, X=(0,0), Y=(10,0), Z=(5,5) gives 5*0 − 10*5 = −50.
            double x1 = Z[0] - X[0], y1 = Z[1] - X[1];
            double x2 = Y[0] - X[0], y2 = Y[1] - X[1];
            return (x1 * y2 - x2 * y1);
        }
        bool Check(double[] X, double[] Y, double[] Z)
        {
            // Bounding-box test on X and Y with 0.000001 slack. It is used only after a cross
            // product has shown collinearity.
            return Math.Min(X[0], Y[0]) <= Z[0] + 0.000001 && Z[0] <= Math.Max(X[0], Y[0]) + 0.000001 && Math.Min(X[1], Y[1]) <= Z[1] + 0.000001 && Z[1] <= Math.Max(X[1], Y[1]) + 0.000001;

        }
        bool Intersect(double[] A, double[] B, double[] C, double[] D)
        {
            double m1 = MVecor(C, D, A);
            double m2 = MVecor(C, D, B);
            double m3 = MVecor(A, B, C);
            double m4 = MVecor(A, B, D);
            // Straddle test: A and B lie on opposite sides of CD, and C and D lie on opposite
            // sides of AB. "Below" here means less than +0.0001. For example, A(0,0), B(10,10),
            // C(0,10), D(10,0) gives m1=100, m2=−100, m3=−100, m4=100, so the result is true.
            if ((m1 > 0.0001 && m2 < 0.0001 || m1 < 0.0001 && m2 > 0.0001) && (m3 > 0.0001 && m4 < 0.0001 || m3 < 0.0001 && m4 > 0.0001))
                return true;
            // The remaining checks catch touching and overlapping cases: an endpoint whose cross
            // product is near zero and that lies within the other segment's box.
            if (m1 > -0.0001 && m1 < 0.0001 && Check(C, D, A)) return true;
            if (m2 > -0.0001 && m2 < 0.0001 && Check(C, D, B)) return true;
            if (m3 > -0.0001 && m3 < 0.0001 && Check(A, B, C)) return true;
            if (m4 > -0.0001 && m4 < 0.0001 && Check(A, B, D)) return true;
            return false;
        }

        bool CheckPointExist(List<Vertices> lp, Vertices vTest)
        {
            // Matches within 0.001 on X, Y and Z, and the DWG name must be equal.
            double eps = 0.001;
            foreach (Vertices v1 in lp)
            {
                if (Math.Abs(v1.X - vTest.X) <= eps && Math.Abs(v1.Y - vTest.Y) <= eps && Math.Abs(v1.Z - vTest.Z) <= eps && v1.DWG == vTest.DWG)//punkt miedzy w ramach dokładności
                    return true;
            }
            return false;
        }

        bool CheckPointExistInG(Gh g, Vertices vTest)
        {
            // Searches every vertex in every list of slistEl. It compares only X and Y, with the
            // tighter tolerance 0.00001; Z and DWG are ignored.
            double eps = 0.00001;
            foreach (List<Vertices> lvv in g.slistEl)
                foreach (Vertices v1 in lvv)
                {
                    if (Math.Abs(v1.X - vTest.X) <= eps && Math.Abs(v1.Y - vTest.Y) <= eps)//punkt miedzy w ramach dokładności
                        return true;
                }
            return false;
        }

        int GetPointID(List<Vertices> lp, Vertices vTest)
        {
            foreach (Vertices v1 in lp)
            {
                double eps = 0.001;
                // The DWG test is relaxed here: an empty DWG on either vertex matches any drawing.
                // The ID of the first match is returned.
                if (v1.DWG == vTest.DWG || v1.DWG == "" || vTest.DWG == "")
                    if (Math.Abs(v1.X - vTest.X) <= eps && Math.Abs(v1.Y - vTest.Y) <= eps && Math.Abs(v1.Z - vTest.Z) <= eps)//punkt miedzy w ramach dokładności
                        return v1.ID;
            }
            return -1;
        }

        int GetPointID(List<Vertices> lp, double x, double y, double z, string dwgName)
        {
            foreach (Vertices v1 in lp)
            {
                double eps = 0.001;
                // Unlike the overload above, the DWG name must match exactly, and an empty name
                // matches only an empty name.
                if (Math.Abs(v1.X - x) <= eps && Math.Abs(v1.Y - y) <= eps && Math.Abs(v1.Z - z) <= eps && v1.DWG == dwgName)//punkt miedzy w ramach dokładności
                    return v1.ID;
            }
            return -1;
        }

        #endregion
        #region Public function
        public void DeletePipeTag(string layerName)
        {
            GcadVbaLib.GcadApplication gCAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            // The application is fetched once, and each floor's drawing is opened in turn. The
            // selection below runs on whatever document is active after OpenFile.
            foreach (Floor levels in Globals.FloorItems.FloorList)
            {
                if (levels.DwgFile != string.Empty)
                    OpenFile(levels.DwgFile);
                if (gCAD != null && gCAD.ActiveDocument != null)
                {
                    // Group code 0 with "INSERT" selects only block references.
                    short[] filterTypes = new short[1] { 0 };
                    object[] filterData = new object[1] { "INSERT" };
                    GcadVbaLib.GcadSelectionSet aSelSet = gCAD.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetPipeToDelete");

                    aSelSet.Clear();
                    aSelSet.Select(GcadVbaLib.GcSelect.gcSelectionSetAll, null, null, filterTypes, filterData);

                    if (aSelSet.Count > 0)
                    {
                        foreach (object o in aSelSet)
                        {
                            GcadVbaLib.GcadBlockReference bRef = o as GcadBlockReference;
                            if (bRef != null)
                            {
                                string blockName = bRef.Name;
                                // Deletes only references whose block name contains the tag prefix
                                // and whose layer equals layerName exactly (case-sensitive).
                                if (blockName != null && blockName.Contains("LIFEcad_spr_pipe_tag_") && bRef.Layer == layerName)
                                {
                                    bRef.Delete();
                                }
                            }
                        }
                    }
                    // The named set is deleted on each pass so the next floor can add it under the
                    // same name.
                    aSelSet.Clear();
                    aSelSet.Delete();
                }

            }
        }


        /// <summary>
        /// Deletes the data from layer.
        /// </summary>
        /// <param name="layerName">Name of the layer.</param>
        public void DeleteDataFromLayer(string layerName)
        {
            string sLayerName = layerName;
            GcadVbaLib.GcadApplication gCAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;


            // Group code 8 filters by layer name, so every entity on that layer is selected and
            // erased.
            short[] filterType = new short[1] { 8 };
            object[] filterdata = new object[1] { sLayerName };
            // The named set is deleted on every path, so a later call can add it again.
            GcadVbaLib.GcadSelectionSet aSelSet = (GcadSelectionSet)gCAD.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetToDelete");
            try
            {
                aSelSet.Clear();
                aSelSet.Select(GcadVbaLib.GcSelect.gcSelectionSetAll, null, null, filterType, filterdata);
                aSelSet.Erase();
                aSelSet.Clear();
            }
            finally
            {
                aSelSet.Delete();
            }

        }

        public List<Armature> GetBlocksList(bool onlySource)
        {

            List<Armature> lBlocksList = new List<Armature>();
            List<DataStructure.Block> blocks = new List<DataStructure.Block>();
            GcadVbaLib.GcadApplication gCAD = Marshal.GetActiveObject(CAD_COM_LIBRARY) as GcadApplication;
            GcadVbaLib.GcadSelectionSet aSelSet = null;
            string SourceArm = "LIFEcad_spr_Source_armatura";
            short[] filterType = null;
            object[] filterdata = null;

            if (onlySource == false)
            {
                filterdata = new object[1] { "INSERT" };
                filterType = new short[1] { 0 };
            }
            else
            {
                // Group code -4 entries are the "<AND"/"AND>" grouping operators. Together they
                // require entity type INSERT and layer SourceArm.
                filterdata = new object[] { "<AND", "INSERT", "AND>", "<AND", SourceArm, "AND>" };
                filterType = new short[] { -4, 0, -4, -4, 8, -4 };

            }
            aSelSet = gCAD.ActiveDocument.SelectionSets.Add("LifeCADSelectionSetBlockList");
            try
            {
                aSelSet.Clear();
                aSelSet.Select(GcadVbaLib.GcSelect.gcSelectionSetAll, null, null, filterType, filterdata);

                // The blocks list is passed to AnalizeBlock along with the set and the document
                // name. The loop below reads whatever the list then holds.
                AnalizeBlock(null, aSelSet, blocks, gCAD.ActiveDocument.Name);

                foreach (DataStructure.Block b in blocks)
                {
                    // Keeps names containing "LIFEcad" but not "pipe_tag". Both tests are
                    // case-sensitive.
                    if (!b.Name.Contains("pipe_tag") && b.Name.Contains("LIFEcad"))
                    {
                        // GetDN receives the block's own position as both end points, with empty
                        // strings for its last two arguments.
                        double DN1 = GetDN(gCAD, blocks, b.X, b.Y, b.X, b.Y, "", "");
                        Armature ab = new Armature();
                        ab.Dwg = b.Name;
                        ab.Dn1 = DN1;
                        lBlocksList.Add(ab);
                    }

                }
            }
            finally
            {
                // Deleting the set is wrapped so that a failure here is logged and does not
                // replace an exception thrown from the try block.
                try
                {
                    if (aSelSet != null)
                        aSelSet.Delete();
                }
                catch (Exception ep)
                {
                    logger.Error(ep.Message);
                }
            }

            return lBlocksList;
        }

        #endregion
    }
}
