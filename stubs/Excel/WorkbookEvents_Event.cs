// Stand-in for Microsoft.Office.Interop.Excel.WorkbookEvents_Event, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public interface WorkbookEvents_Event
    {
        event WorkbookEvents_BeforeCloseEventHandler BeforeClose;
    }
}
