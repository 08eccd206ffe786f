namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// Year renderings: none, two digits or four digits.
/// </summary>
public enum YearSegmentKind {
  None,
  TwoDigit,
  FourDigit
}
