/*
 * Parses a custom number format string into an ExcelNumberFormat model.
 */
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Data.Parsing;

public interface IExcelNumberFormatParser {
  ExcelNumberFormat Parse(string excelCustomNumberFormat);
}
