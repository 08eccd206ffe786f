// Stand-in for Microsoft.Office.Interop.Excel.Application, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application, AppEvents_Event
    {
    }
}
