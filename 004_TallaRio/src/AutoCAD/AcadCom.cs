/*
 * Declares the part of AutoCAD's ActiveX automation model the program uses: enumerations for
 * colors, lineweights, extend options, multileader content, regeneration scope and selection
 * modes, and COM interfaces for the document collection, blocks, model space and selection sets.
 * The Guid and TypeIdentifier on each type let the runtime treat it as equivalent to the same type
 * from the AutoCAD type library, so objects AutoCAD returns can be cast to these interfaces.
 * Interface members have no managed body: each call goes through COM to AutoCAD, matched by its
 * DispId and marshaling attributes, so editing those values or signatures breaks the match.
 */
namespace AutoCAD
{
  using System;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  
  #region Enumerations
  /// <summary>
  /// Color index values: 1 to 7 are the standard named colors, while acByBlock (0) and acByLayer
  /// (256) make the entity take its color from its block or its layer.
  /// </summary>
  [Guid("DB2FD85E-3BE4-4F15-96DF-8CABD99E4E8D")]
  [TypeIdentifier("e2077cf2-3573-4e66-b1dc-01118675056d", "AutoCAD.ACAD_COLOR")]
  public enum ACAD_COLOR : int
  {
    acByBlock = 0,
    acRed     = 1,
    acYellow  = 2,
    acGreen   = 3,
    acCyan    = 4,
    acBlue    = 5,
    acMagenta = 6,
    acWhite   = 7,
    /// <summary>
    /// 256 lies just outside the 1 to 255 index range, so it cannot collide with a real color
    /// number.
    /// </summary>
    acByLayer = 256,
  }
  
  /// <summary>
  /// Lineweights in hundredths of a millimeter, so acLnWt025 = 25 is 0.25 mm.
  /// </summary>
  [Guid("0CCDDF26-CBD8-486C-9337-27D34BC1613E")]
  [TypeIdentifier("e2077cf2-3573-4e66-b1dc-01118675056d", "AutoCAD.ACAD_LWEIGHT")]
  public enum ACAD_LWEIGHT : int
  {
    acLnWt000        = 0,
    acLnWt005        = 5,
    acLnWt009        = 9,
    acLnWt013        = 13,
    acLnWt015        = 15,
    acLnWt018        = 18,
    acLnWt020        = 20,
    acLnWt025        = 25,
    acLnWt030        = 30,
    acLnWt035        = 35,
    acLnWt040        = 40,
    acLnWt050        = 50,
    acLnWt053        = 53,
    acLnWt060        = 60,
    acLnWt070        = 70,
    acLnWt080        = 80,
    acLnWt090        = 90,
    acLnWt100        = 100,
    acLnWt106        = 106,
    acLnWt120        = 120,
    acLnWt140        = 140,
    acLnWt158        = 158,
    acLnWt200        = 200,
    acLnWt211        = 211,
    /// <summary>
    /// The negative values are markers, not widths: the lineweight is inherited from the layer, the
    /// block or the default lineweight setting.
    /// </summary>
    acLnWtByLayer    = -1,
    acLnWtByBlock    = -2,
    acLnWtByLwDefault = -3,
  }
  
  /// <summary>
  /// acExtendBoth (3) is acExtendThisEntity (1) plus acExtendOtherEntity (2), the two single
  /// options combined.
  /// </summary>
  [Guid("61C9C9BE-1358-4DC5-9BA4-BDC8BA83F85C")]
  [TypeIdentifier("e2077cf2-3573-4e66-b1dc-01118675056d", "AutoCAD.AcExtendOption")]
  public enum AcExtendOption : int
  {
    acExtendNone        = 0,
    acExtendThisEntity  = 1,
    acExtendOtherEntity = 2,
    acExtendBoth        = 3,
  }
  
  /// <summary>
  /// What a multileader carries at its end: nothing, a block, or multiline text.
  /// </summary>
  [Guid("60AE8A21-9CE1-4E84-9156-874C2DCDA9B2")]
  [TypeIdentifier("e2077cf2-3573-4e66-b1dc-01118675056d", "AutoCAD.AcMLeaderContentType")]
  public enum AcMLeaderContentType : int
  {
    acNoneContent  = 0,
    acBlockContent = 1,
    acMTextContent = 2,
  }
  
  [Guid("F561F3CC-0EA8-4BCE-A46F-78375DDFA855")]
  [TypeIdentifier("e2077cf2-3573-4e66-b1dc-01118675056d", "AutoCAD.AcRegenType")]
  public enum AcRegenType : int
  {
    acActiveViewport = 0,
    acAllViewports   = 1,
  }
  
  /// <summary>
  /// Mode for IAcadSelectionSet: window and crossing take two corner points through Select, fence
  /// and the two polygon modes take a point list through SelectByPolygon, and previous, last and
  /// all need no points.
  /// </summary>
  [Guid("720DCEF8-A5ED-419B-8ED0-97C0A1D57913")]
  [TypeIdentifier("e2077cf2-3573-4e66-b1dc-01118675056d", "AutoCAD.AcSelect")]
  public enum AcSelect : int
  {
    acSelectionSetWindow          = 0,
    acSelectionSetCrossing        = 1,
    acSelectionSetFence           = 2,
    acSelectionSetPrevious        = 3,
    acSelectionSetLast            = 4,
    acSelectionSetAll             = 5,
    acSelectionSetWindowPolygon   = 6,
    acSelectionSetCrossingPolygon = 7,
  }
  #endregion

  #region Interfaces
  [ComImport]
  [DefaultMember("Item")]
  [Guid("6F757C41-D9ED-4137-B111-D363F6791C7D")]
  [TypeIdentifier]
  public interface IAcadDocuments : 
    System.Collections.IEnumerable
  {
    /// <summary>
    /// DispId 0 marks the COM default member; Index travels as a VARIANT, so either a position or a
    /// document name can be passed.
    /// </summary>
    [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcadDocument Item([In] [MarshalAs(UnmanagedType.Struct)] object Index);
    
    /// <summary>
    /// DispId -4 is the standard new-enumerator slot; the custom marshaler wraps the returned
    /// IEnumVARIANT in a .NET IEnumerator so foreach works over the collection.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    System.Collections.IEnumerator GetEnumerator();
    
    /// <summary>
    /// Name is sent as a BSTR; ReadOnly and Password are optional VARIANTs that callers can leave
    /// out.
    /// </summary>
    [DispId(1610743813), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcadDocument Open([In] [MarshalAs(UnmanagedType.BStr)] string Name, [In, Optional] [MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In, Optional] [MarshalAs(UnmanagedType.Struct)] object Password);
  }

  /// <summary>
  /// A block definition: an enumerable collection of its entities with a read-write name, built on
  /// IAcadObject.
  /// </summary>
  [ComImport]
  [Guid("7A467B83-2D16-4BBB-AD59-C449DA228CAF")]
  [DefaultMember("Item")]
  [TypeIdentifier]
  public interface IAcadBlock : 
    IAcadObject, 
    System.Collections.IEnumerable
  {
    [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcadEntity Item([In] [MarshalAs(UnmanagedType.Struct)] object Index);
    
    [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    System.Collections.IEnumerator GetEnumerator();
    
    [DispId(1537)]
    string Name
    {
      [DispId(1537), MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      // The setter shares DispId 1537 with the getter; COM tells them apart as property put versus
      // property get.
      [DispId(1537), MethodImpl(MethodImplOptions.InternalCall)]
      [param: MarshalAs(UnmanagedType.BStr)]
      [param: In]
      set;
    }
  }

  [ComImport]
  [Guid("D55F6B1A-8C9D-42BD-A027-99362A0E3A3A")]
  [DefaultMember("Item")]
  [TypeIdentifier]
  public interface IAcadModelSpace : 
    AutoCAD.IAcadBlock
  {
    /// <summary>
    /// new hides the inherited Item, so a call through an IAcadModelSpace reference binds here;
    /// both use DispId 0.
    /// </summary>
    [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    new AcadEntity Item([In] [MarshalAs(UnmanagedType.Struct)] object Index);
    
    [DispId(1536)]
    int Count
    {
      [DispId(1536), MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    [DispId(1546), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcadCircle AddCircle([In] [MarshalAs(UnmanagedType.Struct)] object Center, [In] double Radius);
    
    [DispId(1564), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcadPolyline AddPolyline([In] [MarshalAs(UnmanagedType.Struct)] object VerticesList);
    
    /// <summary>
    /// Inserts a reference to the block named Name at InsertionPoint, scaled separately on each
    /// axis; Rotation is in radians.
    /// </summary>
    [DispId(1578), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcadBlockReference InsertBlock([In] [MarshalAs(UnmanagedType.Struct)] object InsertionPoint, [In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] double Xscale, [In] double Yscale, [In] double Zscale, [In] double Rotation, [In, Optional] [MarshalAs(UnmanagedType.Struct)] object Password);
    
    [DispId(1581), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcadLine AddLine([In] [MarshalAs(UnmanagedType.Struct)] object StartPoint, [In] [MarshalAs(UnmanagedType.Struct)] object EndPoint);
    
    /// <summary>
    /// Besides the new multileader, returns through leaderLineIndex the index of the leader line
    /// that was created.
    /// </summary>
    [DispId(1605), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcadMLeader AddMLeader([In] [MarshalAs(UnmanagedType.Struct)] object PointsArray, out int leaderLineIndex);
  }
  
  /// <summary>
  /// A named set of picked entities: fill it with Select, SelectByPolygon or SelectOnScreen, then
  /// read Count, Item or enumerate it.
  /// </summary>
  [ComImport]
  [DefaultMember("Item")]
  [Guid("4FF187C0-4FE5-4D0B-9119-B94C519DCE2B")]
  [TypeIdentifier]
  public interface IAcadSelectionSet : 
    System.Collections.IEnumerable
  {
    [DispId(0), MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcadEntity Item([In] [MarshalAs(UnmanagedType.Struct)] object Index);
    
    [DispId(1)]
    int Count
    {
      [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
      get;
    }
    
    [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    System.Collections.IEnumerator GetEnumerator();
    
    /// <summary>
    /// Erase removes the member entities from the drawing, whereas Clear only empties the set and
    /// Delete removes the set object itself.
    /// </summary>
    [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
    void Erase();
    
    [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
    void Update();
    
    [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
    void RemoveItems([In] [MarshalAs(UnmanagedType.Struct)] object Objects);
    
    [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
    void Clear();
    
    /// <summary>
    /// FilterType and FilterData go together: an array of DXF group codes and an array, of the same
    /// length, of the values to match.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
    void Select([In] AutoCAD.AcSelect Mode, [In, Optional] [MarshalAs(UnmanagedType.Struct)] object Point1, [In, Optional] [MarshalAs(UnmanagedType.Struct)] object Point2, [In, Optional] [MarshalAs(UnmanagedType.Struct)] object FilterType, [In, Optional] [MarshalAs(UnmanagedType.Struct)] object FilterData);
    
    [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
    void SelectByPolygon([In] AutoCAD.AcSelect Mode, [In] [MarshalAs(UnmanagedType.Struct)] object PointsList, [In, Optional] [MarshalAs(UnmanagedType.Struct)] object FilterType, [In, Optional] [MarshalAs(UnmanagedType.Struct)] object FilterData);
    
    [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
    void SelectOnScreen([In, Optional] [MarshalAs(UnmanagedType.Struct)] object FilterType, [In, Optional] [MarshalAs(UnmanagedType.Struct)] object FilterData);
    
    [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
    void Delete();
  }
  #endregion
}
