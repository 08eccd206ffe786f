// Stand-in for Microsoft.Office.Interop.Excel.XlUnderlineStyle, from the Excel interop assembly (Excel is a host program, not rebuilt):
// only the values the add-in uses.

namespace Microsoft.Office.Interop.Excel
{
    public enum XlUnderlineStyle
    {
        xlUnderlineStyleNone = -4142,
    }
}
