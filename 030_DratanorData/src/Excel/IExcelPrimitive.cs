/*
 * A single spreadsheet value together with the number format string attached to it.
 */
namespace Dratanor.Data.Excel;

public interface IExcelPrimitive {
  string NumberFormat { get; }
  object Value { get; }
}
