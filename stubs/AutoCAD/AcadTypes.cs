// Stands in for AutoCAD's COM type library: the types that 004_TallaRio uses and that its own
// src/AutoCAD files do not hold. Only the members the code calls, no behaviour: AutoCAD is the host
// program and is not rebuilt. Values that the code uses as variants are typed dynamic.
namespace AutoCAD
{
    public interface AcadApplication
    {
        AcadDocument ActiveDocument { get; }
        IAcadDocuments Documents { get; }
        string Caption { get; }
    }

    public interface AcadDocument
    {
        string Name { get; }
        string FullName { get; }
        AcadApplication Application { get; }
        IAcadModelSpace ModelSpace { get; }
        AcadBlocks Blocks { get; }
        AcadLayers Layers { get; }
        AcadLayer ActiveLayer { get; set; }
        AcadSelectionSets SelectionSets { get; }
        AcadSelectionSet PickfirstSelectionSet { get; }
        AcadUtility Utility { get; }
        void Activate();
        void Regen(AcRegenType WhichViewports);
        object HandleToObject(string Handle);
        dynamic GetVariable(string Name);
        void SetVariable(string Name, object Value);
        void SendCommand(string Command);
    }

    public interface IAcadObject
    {
        string Handle { get; }
        long ObjectID { get; }
        string ObjectName { get; }
        void Delete();
    }

    public interface AcadEntity : IAcadObject
    {
        string Layer { get; set; }
        ACAD_COLOR color { get; set; }
        void Update();
        object Copy();
        void ScaleEntity(object BasePoint, double ScaleFactor);
        object IntersectWith(object IntersectObject, AcExtendOption option);
    }

    public interface AcadBlockReference : AcadEntity
    {
        string Name { get; }
        /// <summary>
        /// This stub gives InsertionPoint only a getter, while AutoCAD's block reference also lets
        /// it be set.
        /// </summary>
        dynamic InsertionPoint { get; }
        double XScaleFactor { get; set; }
        double YScaleFactor { get; set; }
        double InsUnitsFactor { get; }
        object GetAttributes();
    }

    public interface AcadLine : AcadEntity
    {
        /// <summary>
        /// StartPoint and EndPoint are read-only in this stub, while AutoCAD's line lets both be
        /// set.
        /// </summary>
        dynamic StartPoint { get; }
        dynamic EndPoint { get; }
    }

    public interface AcadMLeader : AcadEntity
    {
        AcMLeaderContentType ContentType { get; set; }
        string ContentBlockName { get; set; }
        double ScaleFactor { get; set; }
        double ArrowheadSize { get; set; }
        dynamic GetLeaderLineVertices(int leaderLineIndex);
        string GetBlockAttributeValue(long attdefId);
        void SetBlockAttributeValue(long attdefId, string value);
    }

    public interface AcadCircle : AcadEntity { }

    public interface AcadPolyline : AcadEntity
    {
        double ConstantWidth { get; set; }
    }

    public interface AcadLWPolyline : AcadEntity
    {
        dynamic Coordinates { get; }
        bool Closed { get; set; }
        double Area { get; }
    }

    public interface AcadAttribute : AcadEntity
    {
        string TagString { get; }
    }

    public interface AcadAttributeReference : AcadEntity
    {
        string TagString { get; }
        string TextString { get; set; }
    }

    public interface AcadBlocks
    {
        int Count { get; }
        IAcadBlock Item(object Index);
    }

    public interface AcadLayer
    {
        string Name { get; }
        bool LayerOn { get; set; }
        dynamic TrueColor { get; set; }
        ACAD_LWEIGHT Lineweight { get; set; }
    }

    public interface AcadLayers
    {
        int Count { get; }
        AcadLayer Item(object Index);
        AcadLayer Add(string Name);
    }

    public interface AcadSelectionSet : IAcadSelectionSet { }

    public interface AcadSelectionSets
    {
        AcadSelectionSet Add(string Name);
    }

    public interface AcadUtility : IAcadUtility { }
}
