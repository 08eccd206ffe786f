// Stand-in for Microsoft.Office.Interop.Excel.XlSaveAsAccessMode, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the values the add-in uses.

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
    }
}
