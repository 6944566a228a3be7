// Stands in for GstarCAD's COM type library GcadVbaLib (GstarCAD is the host program and is not
// rebuilt here): the application, document and collection interfaces the GstarCAD bridge calls,
// with only the members it uses; variants are typed dynamic, as embedded interop types are.
using System.Collections;

namespace GcadVbaLib
{
    public interface GcadApplication
    {
        GcadDocument ActiveDocument { get; }
        string Caption { get; }
        GcadDocuments Documents { get; }
    }

    public interface GcadDocuments : IEnumerable
    {
        GcadDocument Open(string Name, object ReadOnly = null, object Password = null);
    }

    public interface GcadDocument
    {
        GcadApplication Application { get; }
        string Name { get; }
        string FullName { get; }
        GcadLayer ActiveLayer { get; set; }
        GcadLayers Layers { get; }
        GcadBlocks Blocks { get; }
        GcadModelSpace ModelSpace { get; }
        GcadSelectionSets SelectionSets { get; }
        GcadSelectionSet PickfirstSelectionSet { get; }
        GcadUtility Utility { get; }
        void Activate();
        dynamic GetVariable(string Name);
        void SetVariable(string Name, object Value);
        dynamic HandleToObject(string Handle);
        void Regen(GcRegenType WhichViewports);
        void SendCommand(string Command);
    }

    public interface GcadUtility
    {
        void GetEntity(out object Object, out object PickedPoint, object Prompt);
        dynamic GetPoint(object Point = null, object Prompt = null);
        dynamic GetCorner(object Point, object Prompt = null);
        void Prompt(string Message);
    }

    public interface GcadModelSpace
    {
        int Count { get; }
        GcadBlockReference InsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double ZScale, double Rotation, object Password = null);
        GcadLine AddLine(object StartPoint, object EndPoint);
        GcadEntity AddCircle(object Center, double Radius);
        GcadPolyline AddPolyline(object VerticesList);
        GcadMLeader AddMLeader(object PointsArray, out int leaderLineIndex);
    }

    public interface GcadBlocks
    {
        int Count { get; }
        GcadBlock Item(object Index);
    }

    public interface GcadBlock : IEnumerable
    {
        string Name { get; }
    }

    public interface GcadLayers
    {
        int Count { get; }
        GcadLayer Item(object Index);
        GcadLayer Add(string Name);
    }

    public interface GcadLayer
    {
        string Name { get; }
        GcadAcCmColor TrueColor { get; set; }
        GCAD_LWEIGHT Lineweight { get; set; }
        bool LayerOn { get; set; }
    }

    public interface GcadAcCmColor
    {
        void SetRGB(int Red, int Green, int Blue);
    }

    public interface GcadSelectionSets
    {
        GcadSelectionSet Add(string Name);
    }

    public interface IGcadSelectionSet : IEnumerable
    {
        int Count { get; }
        GcadEntity Item(object Index);
        void Select(GcSelect Mode, object Point1 = null, object Point2 = null, object FilterType = null, object FilterData = null);
        void SelectByPolygon(GcSelect Mode, object PointsList);
        void SelectOnScreen();
        void RemoveItems(object Objects);
        void Update();
        void Erase();
        void Clear();
        void Delete();
    }

    public interface GcadSelectionSet : IGcadSelectionSet { }
}
