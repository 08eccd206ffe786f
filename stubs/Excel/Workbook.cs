// Stand-in for Microsoft.Office.Interop.Excel.Workbook, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public interface Workbook : _Workbook, WorkbookEvents_Event
    {
    }
}
