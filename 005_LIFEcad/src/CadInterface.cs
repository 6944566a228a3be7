/*
 * Wraps one CAD communication bridge in a lazily built singleton and forwards drawing, block,
 * riser and pipeline requests to it. GetInstance creates the instance, and its constructor calls
 * CreateCommVersion to find a Bridge.IBridgeCAD implementation, from TallaRio or SynoTro, whose
 * connection test passes. Callers must go through GetInstance before using any other member,
 * because every other method dereferences the stored bridge. The GPD variants first refuse an
 * empty pipeline layer list, so the bridge never receives one; the remaining methods pass their
 * arguments and results straight through.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using Bridge;
using DataStructure;
using NLog;

namespace LIFEcad
{
    internal class CadInterface
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set only in the constructor; it is null when every candidate in CreateCommVersion failed
        /// its test.
        /// </summary>
        public Bridge.IBridgeCAD bridge { get; private set; }
        /// <summary>
        /// Shared by all callers; GetInstance replaces it whenever it or its bridge is null.
        /// </summary>
        private static CadInterface CadInterfaceSingleton = null;
        private CadInterface() 
        {
            this.bridge = this.CreateCommVersion(); 
        }
        /// <summary>
        /// Returns the first candidate whose TestComm call does not throw, or null if none does.
        /// For example, with config.mode set to LifeCADgscad23x64, pass 0 tries only a
        /// SynoTro.commCAD; if that throws, pass 1 tries the four TallaRio branches and then the
        /// five SynoTro branches in order.
        /// </summary>
        private Bridge.IBridgeCAD CreateCommVersion()
        {
            // Pass 0 tries only the branches whose CADMode equals config.mode; pass 1 ignores the
            // setting and tries every branch as a fallback.
            for (int mode = 0; mode < 2; ++mode)
            {
                if (mode == 1 || config.mode == CADMode.LifeCADAutocad2022)
                {
                    try
                    {
                        // The object counts as usable only if TestComm returns normally, and that
                        // check happens before it is returned to the caller.
                        Bridge.IBridgeCAD comm = new TallaRio.commCAD();
                        comm.TestComm(mode == 2);
                        return comm;
                    }
                    catch (System.Exception exc)
                    {
                        // The failure is logged and control falls through to the next branch, so
                        // one bad candidate does not stop the search.
                        logger.Error(exc);
                    }
                }
                if (mode == 1 || config.mode == CADMode.LifeCADAutocad2023)
                {
                    try
                    {
                        Bridge.IBridgeCAD comm = new TallaRio.commCAD();
                        comm.TestComm(mode == 2);
                        return comm;
                    }
                    catch (System.Exception exc)
                    {
                        logger.Error(exc);
                    }
                }
                if (mode == 1 || config.mode == CADMode.LifeCADAutocad2025)
                {
                    try
                    {
                        Bridge.IBridgeCAD comm = new TallaRio.commCAD();
                        comm.TestComm(mode == 2);
                        return comm;
                    }
                    catch (System.Exception exc)
                    {
                        logger.Error(exc);
                    }
                }
                if (mode == 1 || config.mode == CADMode.TallaRio)
                {
                    try
                    {
                        Bridge.IBridgeCAD comm = new TallaRio.commCAD();
                        comm.TestComm(mode == 2);
                        return comm;
                    }
                    catch (System.Exception exc)
                    {
                        logger.Error(exc);
                    }
                }
                // From here on, the branches build SynoTro.commCAD; every branch above builds
                // TallaRio.commCAD.
                if (mode == 1 || config.mode == CADMode.LifeCADgscad22x64)
                {
                    try
                    {
                        Bridge.IBridgeCAD comm = new SynoTro.commCAD();
                        comm.TestComm(mode == 2);
                        return comm;
                    }
                    catch (System.Exception exc)
                    {
                        logger.Error(exc);
                    }
                }
                if (mode == 1 || config.mode == CADMode.LifeCADgscad23x64)
                {
                    try
                    {
                        Bridge.IBridgeCAD comm = new SynoTro.commCAD();
                        comm.TestComm(mode == 2);
                        return comm;
                    }
                    catch (System.Exception exc)
                    {
                        logger.Error(exc);
                    }
                }
                if (mode == 1 || config.mode == CADMode.LifeCADgscad24x64)
                {
                    try
                    {
                        Bridge.IBridgeCAD comm = new SynoTro.commCAD();
                        comm.TestComm(mode == 2);
                        return comm;
                    }
                    catch (System.Exception exc)
                    {
                        logger.Error(exc);
                    }
                }
                if (mode == 1 || config.mode == CADMode.LifeCADgscad21x64)
                {
                    try
                    {
                        Bridge.IBridgeCAD comm = new SynoTro.commCAD();
                        comm.TestComm(mode == 2);
                        return comm;
                    }
                    catch (System.Exception exc)
                    {
                        logger.Error(exc);
                    }
                }
                if (mode == 1 || config.mode == CADMode.SynoTro)
                {
                    try
                    {
                        Bridge.IBridgeCAD comm = new SynoTro.commCAD();
                        comm.TestComm(mode == 2);
                        return comm;
                    }
                    catch (System.Exception exc)
                    {
                        logger.Error(exc);
                        continue;
                    }
                }
            }
            // Reached only when every attempt in both passes threw.
            return null;
        }
        public static CadInterface GetInstance() 
        {
            // Rebuilding when the bridge is null means a failed connection is retried on the next
            // call instead of being cached. The returned instance can still hold a null bridge if
            // the retry fails as well.
            if (CadInterfaceSingleton == null || CadInterfaceSingleton.bridge == null)
            {
                CadInterfaceSingleton = new CadInterface();
            }
            return CadInterfaceSingleton;
        }
        internal void GPD(List<String> pipelineLayers, List<String> sprinklersLayers, DataStructure.ProjectData pd, DataStructure.Sections s = null, int mode = 0)
        {
            // An empty layer list ends the call with an informational message box, and the bridge
            // is not called.
            if (pipelineLayers.Count == 0)
            {
                MessageBox.Show("Brak danych na temat sekcji. Operacja przerwana.", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            this.bridge.GPD(pipelineLayers, sprinklersLayers, pd, s, mode);
        }
        /// <summary>
        /// Follows the same guard as GPD and also forwards sprinklerType, which defaults to an
        /// empty string.
        /// </summary>
        internal void GPDNew(List<String> pipelineLayers, List<String> sprinklersLayers, DataStructure.ProjectData pd, DataStructure.Sections s = null, int mode = 0, String sprinklerType = "")
        {
            if (pipelineLayers.Count == 0)
            {
                MessageBox.Show("Brak danych na temat sekcji. Operacja przerwana.", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            this.bridge.GPDNew(pipelineLayers, sprinklersLayers, pd, s, mode, sprinklerType);
        }
        /// <summary>
        /// Takes a sprinkler type but no project data or sections, and applies the same empty-layer
        /// guard.
        /// </summary>
        internal void GPD_2(List<String> pipelineLayers, List<String> sprinklersLayers, string sprinklerType, int mode = 0)
        {
            if (pipelineLayers.Count == 0)
            {
                MessageBox.Show("Brak danych na temat sekcji. Operacja przerwana.", "LIFEcad", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            this.bridge.GPD_2(pipelineLayers, sprinklersLayers, sprinklerType, mode);
        }
        internal double GetArea()
        {
            return this.bridge.GetArea();
        }
        internal void DeletePath()
        {
            this.bridge.DeletePath();
        }
        internal void DeleteDataFromLayer(String layerName)
        {
            this.bridge.DeleteDataFromLayer(layerName);
        }
        internal bool InsertBlock(string block, Hashtable[] attributes, double width, double height, int multiple, bool rotate = false)
        {
            // The bridge call returns nothing here, so this method reports true whenever the call
            // does not throw.
            this.bridge.InsertBlock(block, attributes, width, height, multiple, rotate);
            return true;
        }
        internal void OpenFile(string fileName)
        {
            this.bridge.OpenFile(fileName);
        }
        internal bool ActivateFile(string fileName)
        {
            return this.bridge.ActivateFile(fileName);
        }
        internal bool InsertAuto(string block, Hashtable[] attributes, double S, double D, DataStructure.DWGScale scale, DataStructure.InsertAutoMode mode, double maxDistanceToWall, double minDistanceToWall)
        {
            // Passes the bridge's own success flag through to the caller.
            if (this.bridge.InsertAuto(block, attributes, S, D, scale, mode, maxDistanceToWall, minDistanceToWall))
            {
                return true;
            }
            return false;
        }
        internal void SpecialAttribOnOff(string attribNameOff, string attribNameOn)
        {
            this.bridge.SpecialAttribOnOff(attribNameOff, attribNameOn);
        }
        internal DataStructure.Riser MakeRiser(string numbmerRiser, string symbolRiser, string diameterDiser, DataStructure.ElemetType et, string dwgRiser, string dwgTag, bool copyInsertPoint, double x, double y, string descriptionLayer)
        {
            return this.bridge.MakeRiser(numbmerRiser, symbolRiser, diameterDiser, et, dwgRiser, dwgTag, copyInsertPoint, x, y, descriptionLayer);
        }
        internal DataStructure.Bend MakeBend(string elevationBend, string diameterBend, DataStructure.ElemetType et, string dwgBend, string dwgTag, string descriptionLayer)
        {
            return this.bridge.MakeBend(elevationBend, diameterBend, et, dwgBend, dwgTag, descriptionLayer);
        }
        /// <summary>
        /// Forwards to the bridge's GetRisers.
        /// </summary>
        internal List<DataStructure.Riser> GeteRisers()
        {
            return this.bridge.GetRisers();
        }
        public bool ConnectSprinklers()
        {
            return this.bridge.ConnectSprinklers();
        }
        public List<String> GetErrorList()
        {
            return this.bridge.GetErrorList();
        }
        public double[] GetBlockInsertPoint(string prompt)
        {
            return this.bridge.GetBlockInsertPoint(prompt);
        }
        public List<DataStructure.Armature> GetBlocksList(bool onlySource)
        {
            return this.bridge.GetBlocksList(onlySource);
        }
        public void SetBlockAttrib(string attribName, string attribVal, string prompt)
        {
            this.bridge.SetBlockAttrib(attribName, attribVal, prompt);
        }
    }
}
