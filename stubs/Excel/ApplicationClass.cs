// Stand-in for Microsoft.Office.Interop.Excel.ApplicationClass, from the Excel interop assembly (Excel is a host program, not rebuilt).
// The coclass that `new Application()` creates: COM starts Excel by this class id (on Windows, where Excel is installed).

using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("00024500-0000-0000-C000-000000000046")]
    public class ApplicationClass
    {
    }
}
