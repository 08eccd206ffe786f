/*
 * Carries a workbook, an Excel range, a named range and a SpreadsheetML XDocument together as one
 * value.
 */
using Dratanor.Data.Primitives;
using Dratanor.Data.Readers.Excel;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Clipboard;

/// <summary>
/// Record equality compares all four properties, so two results are equal only when each pair
/// matches.
/// </summary>
public sealed record ExcelClipboardReadResult( Workbook Workbook, SpecificExcelRange ExcelRange, NamedRange NamedRange, XDocument SpreadsheetML );
