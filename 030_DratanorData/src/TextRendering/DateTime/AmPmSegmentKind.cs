/*
 * Kinds of AM/PM marker, short or regular, in lower or upper case.
 */
namespace Dratanor.Data.TextRendering.DateTime;

public enum AmPmSegmentKind {
  None,
  ShortLowercase,
  ShortUppercase,
  RegularLowercase,
  RegularUppercase
}
