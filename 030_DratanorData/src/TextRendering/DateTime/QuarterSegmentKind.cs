/*
 * Quarter rendering: none, or a digit without a leading zero.
 */
namespace Dratanor.Data.TextRendering.DateTime;

public enum QuarterSegmentKind {
  None,
  DigitExcludingLeadingZero
}
