/*
 * Declares a COM interop view of the host's utility object, which prompts the user for points,
 * corners or an entity and writes prompt messages; calls go through COM by dispatch ID.
 */
namespace AutoCAD
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

    /// <summary>
    /// TypeIdentifier with ComImport lets this local interface stand in for the embedded interop
    /// type, matched by the GUID.
    /// </summary>
    [ComImport]
    [Guid("13253C0A-D3F7-4617-AF74-136DD9543761")]
    [TypeIdentifier]
    public interface IAcadUtility
    {
        /// <summary>
        /// Arguments and result are marshaled as VARIANTs; Point is required here, while Prompt may
        /// be omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743821)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetCorner([In][MarshalAs(UnmanagedType.Struct)] object Point, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Prompt);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743824)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetPoint([In][Optional][MarshalAs(UnmanagedType.Struct)] object Point, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Prompt);

        /// <summary>
        /// Results come back through out parameters: the entity as IDispatch and the picked point
        /// as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743827)]
        void GetEntity([MarshalAs(UnmanagedType.IDispatch)]out object Object, [MarshalAs(UnmanagedType.Struct)]out object PickedPoint, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Prompt);

        /// <summary>
        /// Message is passed as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743828)]
        void Prompt([In][MarshalAs(UnmanagedType.BStr)] string Message);
    }
}
