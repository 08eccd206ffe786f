// Stand-in for Microsoft.Office.Interop.Excel.Sheets, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public interface Sheets
    {
        dynamic Add(object Before = null, object After = null, object Count = null, object Type = null);
        int Count { get; }
        dynamic this[object Index] { get; }
    }
}
