// Stand-in for Microsoft.Office.Interop.Outlook.Application, from the Outlook interop assembly (Outlook is a host program, not rebuilt):
// only the members the add-in calls.

using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [ComImport, Guid("00063001-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }
}
