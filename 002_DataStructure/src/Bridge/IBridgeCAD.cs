/*
 * Defines what the desktop program needs from a CAD program: reading pipelines and sprinklers from
 * layers into project data, inserting and placing blocks, making risers and bends, reading and
 * writing block attributes, and managing layers and files.
 */
using System.Collections;
using System.Collections.Generic;
using DataStructure;

namespace Bridge
{
    /// <summary>
    /// What the desktop program asks of a CAD program; each bridge implements it through that
    /// program's COM automation API.
    /// </summary>
    public interface IBridgeCAD
    {
        void TestComm(bool forceCreation);
        /// <summary>
        /// GPD, GPDNew and GPD_2 take the pipeline and sprinkler layer names to read; Sections
        /// defaults to null and mode to 0, so callers may pass only the layers and project data.
        /// </summary>
        void GPD(List<string> pipelineLayers, List<string> sprinklersLayers, ProjectData pd, Sections s = null, int mode = 0);
        void GPDNew(List<string> pipelineLayers, List<string> sprinklersLayers, ProjectData pd, Sections s = null, int mode = 0, string sprinklerType = "");
        void GPD_2(List<string> pipelineLayers, List<string> sprinklersLayers, string sprinklerType, int mode = 0);
        double GetArea();
        void DeletePath();
        void DeleteDataFromLayer(string layerName);
        /// <summary>
        /// InsertBlock and InsertAuto take block attributes as an array of Hashtables and report
        /// success as a bool.
        /// </summary>
        bool InsertBlock(string block, Hashtable[] attribute, double width, double height, int multiple, bool rotate = false);
        void OpenFile(string fileName);
        bool ActivateFile(string fileName);
        /// <summary>
        /// The wall distance limits come with the maximum before the minimum.
        /// </summary>
        bool InsertAuto(string block, Hashtable[] attribute, double S, double D, DWGScale scale, InsertAutoMode mode, double maxDistanceToWall, double minDistanceToWall);
        void SpecialAttribOnOff(string attribNameOff, string attribNameOn);
        /// <summary>
        /// Riser and bend data arrive as strings; MakeRiser also takes x and y coordinates and
        /// copyInsertPoint as a flag, and returns the Riser it made.
        /// </summary>
        Riser MakeRiser(string numbmerRiser, string symbolRiser, string diameterRiser, ElemetType et, string dwgRiser, string dwgTag, bool copyInsertPoint, double x, double y, string descriptionLayer);
        Bend MakeBend(string elevationBend, string diameterBend, ElemetType et, string dwgBend, string dwgTag, string descriptionLayer);
        List<Riser> GetRisers();
        bool ConnectSprinklers();
        List<string> GetErrorList();
        double[] GetBlockInsertPoint(string prompt);
        List<Armature> GetBlocksList(bool onlySource);
        void SetBlockAttrib(string attribName, string attribVal, string prompt);
        void SetLayerOn(string name, bool on);
        /// <summary>
        /// CreateLayer takes the colour as three RGB integers, HighLineweight defaults to false,
        /// and the bool reports success.
        /// </summary>
        bool CreateLayer(string layerName, int R, int G, int B, bool HighLineweight = false);
    }
}
