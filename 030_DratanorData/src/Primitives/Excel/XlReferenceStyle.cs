namespace Dratanor.Data.Primitives.Excel;

/// <summary>
///   As defined in Microsoft.Office.Interop.Excel.XlReferenceStyle
/// </summary>
public enum XlReferenceStyle {
  /// <summary>
  /// The numbers must match the interop constants, or values passed to the host are misread.
  /// </summary>
  A1 = 1,
  R1C1 = -4150
}
