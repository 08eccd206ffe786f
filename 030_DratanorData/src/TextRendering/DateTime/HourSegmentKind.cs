/*
 * Hour renderings: none, or digits with or without a leading zero.
 */
namespace Dratanor.Data.TextRendering.DateTime;

public enum HourSegmentKind {
  None,
  DigitExcludingLeadingZero,
  DigitIncludingLeadingZero
}
