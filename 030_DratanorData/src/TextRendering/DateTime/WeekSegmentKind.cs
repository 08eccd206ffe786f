namespace Dratanor.Data.TextRendering.DateTime;

/// <summary>
/// Week renderings: digits with or without a leading zero, or a word.
/// </summary>
public enum WeekSegmentKind {
  None,
  DigitExcludingLeadingZero,
  DigitIncludingLeadingZero,
  FullWord,
  FirstLetter,
}
