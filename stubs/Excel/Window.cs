// Stand-in for Microsoft.Office.Interop.Excel.Window, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.Excel
{
    public interface Window
    {
        Application Application { get; }
        int Hwnd { get; }
        dynamic Parent { get; }
        Range RangeSelection { get; }
        bool Visible { get; set; }
    }
}
