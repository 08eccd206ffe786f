/*
 * Month renderings: digits with or without a leading zero, or abbreviated, full or single-letter
 * names, each name form also available capitalized.
 */
namespace Dratanor.Data.TextRendering.DateTime;

public enum MonthSegmentKind {
  None,
  DigitExcludingLeadingZero,
  DigitIncludingLeadingZero,
  ThreeLetterAbbreviation,
  FullName,
  SingleLetter,
  CapitalizedThreeLetterAbbreviation,
  CapitalizedFullName,
  CapitalizedSingleLetter
}
