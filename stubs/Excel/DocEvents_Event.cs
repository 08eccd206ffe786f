// Stand-in for Microsoft.Office.Interop.Excel.DocEvents_Event, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public interface DocEvents_Event
    {
        event DocEvents_ChangeEventHandler Change;
    }
}
