// Stand-in for Microsoft.Office.Interop.Excel.XlHAlign, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the values the add-in uses.

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign
    {
        xlHAlignJustify = -4130,
        xlHAlignLeft = -4131,
        xlHAlignRight = -4152,
    }
}
