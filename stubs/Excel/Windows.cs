// Stand-in for Microsoft.Office.Interop.Excel.Windows, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public interface Windows
    {
        int Count { get; }
        Window this[object Index] { get; }
    }
}
