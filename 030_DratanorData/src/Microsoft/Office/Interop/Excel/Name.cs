/*
 * Declares Excel's COM Name interface with only _Default, a read-only BSTR-marshalled string under
 * DispId 0; DefaultMember makes it the member that late-bound and reflection callers reach by
 * default.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, DefaultMember("_Default"), Guid("000208B9-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [CompilerGenerated]
    [InterfaceType((short)2)]
    public interface Name
    {
        [DispId(0)]
        string _Default
        {
            [DispId(0), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
