// Stand-in for Microsoft.Office.Interop.Excel.WorkbookEvents_BeforeCloseEventHandler, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public delegate void WorkbookEvents_BeforeCloseEventHandler(ref bool Cancel);
}
