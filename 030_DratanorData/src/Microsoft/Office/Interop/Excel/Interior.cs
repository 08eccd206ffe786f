/*
 * Declares a subset of Excel's COM Interior interface: read-write Color and ColorIndex, each a
 * VARIANT boxed into object. Like Font, it is dispatch-only, so each call goes through IDispatch
 * by DispId. Color shares id 0x63 with Font.Color without conflict, since dispatch ids are looked
 * up per object, and ColorIndex is a separate property with its own id.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
#pragma warning disable

    [ComImport, Guid("00020870-0000-0000-C000-000000000046"), TypeIdentifier, CompilerGenerated, InterfaceType((short)2)]
    public interface Interior
    {
        [DispId(0x63)]
        object Color
        {
            [DispId(0x63), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(0x63), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [DispId(0x61)]
        object ColorIndex
        {
            [DispId(0x61), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(0x61), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}
