/*
 * Gives the alignment at a character index, or null when none is set.
 */
namespace Dratanor.Data.Parsing;

public interface IBaselineAlignmentCharacterMap {
  ExcelBaselineAlignment? GetBaselineAlignment(int characterIndex);
}
