/*
 * Baseline position of text: normal, superscript or subscript.
 */
namespace Dratanor.Data.Parsing;

public enum ExcelBaselineAlignment {
  Normal,
  Superscript,
  Subscript
}
