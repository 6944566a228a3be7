/*
 * Declares COM interop types that let C# drive a ZWCAD automation object. The two ComImport
 * interfaces hold no code of their own: each call goes through the runtime to the COM object,
 * which finds the member by its DispId and converts arguments as the MarshalAs attributes say. The
 * enums give names to the integer codes those calls pass or return, such as ZcSelect for the
 * selection mode. Every type carries TypeIdentifier, so the runtime matches it to the library's
 * type of the same GUID and name rather than treating it as a separate type.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections.Generic;

/// <summary>
/// This file is a customized interop file for ZWCAD.tlb for C#
/// </summary>
namespace ZWCAD
{
    /// <summary>
    /// A set of drawing entities that can be filled by several selection methods and then read
    /// back; DefaultMember marks Item as the default member, and the enumerator below lets foreach
    /// walk the entities.
    /// </summary>
    [ComImport, Guid("EC923124-5A21-11E7-B72E-BC5FF42AC839")]
    [TypeIdentifier, DefaultMember("Item")]
    public interface IZcadSelectionSet : IEnumerable
    {
        /// <summary>
        /// Index travels as a VARIANT, so the caller passes a boxed value and the COM side decides
        /// how to read it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ZcadEntity Item([In, MarshalAs(UnmanagedType.Struct)] object Index);
        [DispId(1)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        /// <summary>
        /// DispId -4 is the standard enumerator id. The custom marshaler wraps the returned
        /// IEnumVARIANT as a .NET IEnumerator, and new replaces the inherited IEnumerable method
        /// with this COM-backed one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void Erase();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void Update();
        /// <summary>
        /// Objects is sent as a single VARIANT, so a collection of items must be packed into one
        /// value before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        void RemoveItems([In, MarshalAs(UnmanagedType.Struct)] object Objects);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void Clear();
        /// <summary>
        /// Mode takes a ZcSelect value. In C#, any optional VARIANT left out is sent as
        /// Type.Missing, so Point1, Point2 and the filters can be omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        void Select([In] ZcSelect Mode, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Point1, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Point2, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterData);
        /// <summary>
        /// Unlike Select, the point list here is required; only the two filter arguments are
        /// optional.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        void SelectByPolygon([In] ZcSelect Mode, [In, MarshalAs(UnmanagedType.Struct)] object PointsList, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterData);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void SelectOnScreen([In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterType, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FilterData);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        void Delete();
    }

    /// <summary>
    /// Interactive input helpers. The large DispIds are used exactly as listed and must not be
    /// renumbered.
    /// </summary>
    [ComImport, Guid("EC923126-5A21-11E7-B72E-BC5FF42AC839"), TypeIdentifier]
    public interface IZcadUtility
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1610743821)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetCorner([In, MarshalAs(UnmanagedType.Struct)] object Point, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Prompt);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1610743824)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetPoint([In, Optional, MarshalAs(UnmanagedType.Struct)] object Point, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Prompt);
        /// <summary>
        /// Returns two results through out parameters: the picked object as IDispatch and the pick
        /// point as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1610743827)]
        void GetEntity([MarshalAs(UnmanagedType.IDispatch)] out object Object, [MarshalAs(UnmanagedType.Struct)] out object PickedPoint, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Prompt);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1610743828)]
        void Prompt([In, MarshalAs(UnmanagedType.BStr)] string Message);
    }

    // 填好类型名称，方便Visual Studio推测类型
    [Guid("EC9230FC-5A21-11E7-B72E-BC5FF42AC839"), TypeIdentifier("2f671c10-669f-11e7-91b7-bc5ff42ac839", "ZWCAD.ZCAD_COLOR")]
    public enum ZCAD_COLOR
    {
        /// <summary>
        /// Values 1 to 7 name fixed colors, while 0 and 256 are the ByBlock and ByLayer settings.
        /// </summary>
        zcByBlock = 0,
        zcRed = 1,
        zcYellow = 2,
        zcGreen = 3,
        zcCyan = 4,
        zcBlue = 5,
        zcMagenta = 6,
        zcWhite = 7,
        zcByLayer = 256,
    }

    // 填好类型名称，方便Visual Studio推测类型
    [Guid("EC9231C6-5A21-11E7-B72E-BC5FF42AC839"), TypeIdentifier("2f671c10-669f-11e7-91b7-bc5ff42ac839", "ZWCAD.ZCAD_LWEIGHT")]
    public enum ZCAD_LWEIGHT
    {
        /// <summary>
        /// Each value equals the digits in its name, so zcLnWt025 is 25. The three negative values
        /// are settings, not widths.
        /// </summary>
        zcLnWt000 = 0,
        zcLnWt005 = 5,
        zcLnWt009 = 9,
        zcLnWt013 = 13,
        zcLnWt015 = 15,
        zcLnWt018 = 18,
        zcLnWt020 = 20,
        zcLnWt025 = 25,
        zcLnWt030 = 30,
        zcLnWt035 = 35,
        zcLnWt040 = 40,
        zcLnWt050 = 50,
        zcLnWt053 = 53,
        zcLnWt060 = 60,
        zcLnWt070 = 70,
        zcLnWt080 = 80,
        zcLnWt090 = 90,
        zcLnWt100 = 100,
        zcLnWt106 = 106,
        zcLnWt120 = 120,
        zcLnWt140 = 140,
        zcLnWt158 = 158,
        zcLnWt200 = 200,
        zcLnWt211 = 211,
        zcLnWtByLayer = -1,
        zcLnWtByBlock = -2,
        zcLnWtByLwDefault = -3,
    }

    // 填好类型名称，方便Visual Studio推测类型
    [Guid("EC92311C-5A21-11E7-B72E-BC5FF42AC839"), TypeIdentifier("2f671c10-669f-11e7-91b7-bc5ff42ac839", "ZWCAD.ZcExtendOption")]
    public enum ZcExtendOption
    {
        /// <summary>
        /// Both is the sum of the other two flags: 1 (this entity) plus 2 (other entity) gives 3.
        /// </summary>
        zcExtendNone = 0,
        zcExtendThisEntity = 1,
        zcExtendOtherEntity = 2,
        zcExtendBoth = 3,
    }

    // 填好类型名称，方便Visual Studio推测类型
    [Guid("EC923143-5A21-11E7-B72E-BC5FF42AC839"), TypeIdentifier("2f671c10-669f-11e7-91b7-bc5ff42ac839", "ZWCAD.ZcMLeaderContentType")]
    public enum ZcMLeaderContentType
    {
        /// <summary>
        /// Content kinds for a multileader, ranging from none through block to multiline text.
        /// </summary>
        zcNoneContent = 0,
        zcBlockContent = 1,
        zcMTextContent = 2,
    }

    // 填好类型名称，方便Visual Studio推测类型
    [Guid("EC9231E2-5A21-11E7-B72E-BC5FF42AC839"), TypeIdentifier("2f671c10-669f-11e7-91b7-bc5ff42ac839", "ZWCAD.ZcRegenType")]
    public enum ZcRegenType
    {
        /// <summary>
        /// Chooses whether a regeneration covers the active viewport alone or all viewports.
        /// </summary>
        zcActiveViewport = 0,
        zcAllViewports = 1,
    }

    // 填好类型名称，方便Visual Studio推测类型
    [Guid("EC9231E1-5A21-11E7-B72E-BC5FF42AC839"), TypeIdentifier("2f671c10-669f-11e7-91b7-bc5ff42ac839", "ZWCAD.ZcSelect")]
    public enum ZcSelect
    {
        /// <summary>
        /// Mode codes passed to Select and SelectByPolygon; the values run from 0 to 7 without
        /// gaps.
        /// </summary>
        zcSelectionSetWindow = 0,
        zcSelectionSetCrossing = 1,
        zcSelectionSetFence = 2,
        zcSelectionSetPrevious = 3,
        zcSelectionSetLast = 4,
        zcSelectionSetAll = 5,
        zcSelectionSetWindowPolygon = 6,
        zcSelectionSetCrossingPolygon = 7,
    }
}
