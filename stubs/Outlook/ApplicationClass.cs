// Stand-in for Microsoft.Office.Interop.Outlook.ApplicationClass, from the Outlook interop assembly (Outlook is a host program, not rebuilt).
// The coclass that `new Application()` creates: COM starts Outlook by this class id (on Windows, where Outlook is installed).

using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [ComImport, Guid("0006F03A-0000-0000-C000-000000000046")]
    public class ApplicationClass
    {
    }
}
