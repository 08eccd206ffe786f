/*
 * Day renderings: digits with or without a leading zero, or names.
 */
namespace Dratanor.Data.TextRendering.DateTime;

public enum DaySegmentKind {
  None,
  DigitExcludingLeadingZero,
  DigitIncludingLeadingZero,
  ThreeLetterAbbreviation,
  FullName,
  SingleLetter
}
