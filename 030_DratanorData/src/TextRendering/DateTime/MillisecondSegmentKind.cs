/*
 * Fractional-second precision: none, or one, two or three decimals.
 */
namespace Dratanor.Data.TextRendering.DateTime;

public enum MillisecondSegmentKind {
  None,
  OneDecimal,
  TwoDecimals,
  ThreeDecimals
}
