namespace Dratanor.Data.Extensions;

using Dratanor.Data.Parsing;
using Dratanor.Elements.Text;

/// <summary>
/// Any value other than Superscript or Subscript, including future ones, maps to Default.
/// </summary>
public static class ExcelBaselineAlignmentExtensions
{
    public static BaselineAlignment ToBaselineAlignment(
        this ExcelBaselineAlignment excelBaselineAlignment)
        => excelBaselineAlignment switch
        {
            ExcelBaselineAlignment.Superscript => BaselineAlignment.Superscript,
            ExcelBaselineAlignment.Subscript => BaselineAlignment.Subscript,
            _ => BaselineAlignment.Default
        };
}
