// Stands in for GstarCAD's COM type library GcadVbaLib (GstarCAD is the host program and is not
// rebuilt here): the drawing entity interfaces the GstarCAD bridge calls, with only the members it
// uses; variants are typed dynamic, as embedded interop types are.
namespace GcadVbaLib
{
    public interface GcadEntity
    {
        string ObjectName { get; }
        string EntityName { get; }
        long ObjectID { get; }
        string Handle { get; }
        string Layer { get; set; }
        GCAD_COLOR color { get; set; }
        GcadEntity Copy();
        void Move(object FromPoint, object ToPoint);
        void ScaleEntity(object BasePoint, double ScaleFactor);
        dynamic IntersectWith(object IntersectObject, GcExtendOption option);
        void Update();
        void Delete();
    }

    public interface GcadBlockReference : GcadEntity
    {
        string Name { get; }
        dynamic InsertionPoint { get; set; }
        double XScaleFactor { get; set; }
        double YScaleFactor { get; set; }
        double ZScaleFactor { get; set; }
        double InsUnitsFactor { get; }
        dynamic GetAttributes();
    }

    public interface GcadAttribute : GcadEntity
    {
        string TagString { get; set; }
    }

    public interface GcadAttributeReference : GcadEntity
    {
        string TagString { get; set; }
        string TextString { get; set; }
    }

    public interface GcadMLeader : GcadEntity
    {
        GcMLeaderContentType ContentType { get; set; }
        string ContentBlockName { get; set; }
        double ScaleFactor { get; set; }
        double ArrowheadSize { get; set; }
        int GetVertexCount(int leaderLineIndex);
        string GetBlockAttributeValue(long attdefId);
        void SetBlockAttributeValue(long attdefId, string value);
    }

    public interface GcadLine : GcadEntity
    {
        dynamic StartPoint { get; set; }
        dynamic EndPoint { get; set; }
    }

    public interface GcadLWPolyline : GcadEntity
    {
        dynamic Coordinates { get; set; }
        bool Closed { get; set; }
        double Area { get; }
    }

    public interface GcadPolyline : GcadEntity
    {
        double ConstantWidth { get; set; }
    }
}
