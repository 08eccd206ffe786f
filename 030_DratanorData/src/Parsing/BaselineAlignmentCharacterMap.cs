namespace Dratanor.Data.Parsing;

/// <summary>
/// Gives each character index the alignment the function assigns it.
/// </summary>
public sealed class BaselineAlignmentCharacterMap(Func<int, ExcelBaselineAlignment?> getBaselineAlignment) : IBaselineAlignmentCharacterMap {
  public ExcelBaselineAlignment? GetBaselineAlignment(int index) => getBaselineAlignment(index);
}
