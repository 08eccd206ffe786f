/*
 * Second renderings: none, or digits with or without a leading zero.
 */
namespace Dratanor.Data.TextRendering.DateTime;

public enum SecondSegmentKind {
  None,
  DigitExcludingLeadingZero,
  DigitIncludingLeadingZero
}
