/*
 * Number placeholder kinds: zero, hash, question mark and decimal point.
 */
namespace Dratanor.Data.NumberFormatting;

public enum EntityNumberPlaceholder {
  Zero,
  Hash,
  QuestionMark,
  DecimalPoint
}
