// Stand-in for Microsoft.Office.Interop.Excel.XlDirection, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the values the add-in uses.

namespace Microsoft.Office.Interop.Excel
{
    public enum XlDirection
    {
    }
}
