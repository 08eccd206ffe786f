// Stand-in for Microsoft.Office.Interop.Excel.AppEvents_Event, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public interface AppEvents_Event
    {
        event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
    }
}
