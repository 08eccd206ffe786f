/*
 * Ways to show negatives; Inherit defers the choice to another setting.
 */
namespace Dratanor.Data.NumberFormatting;

public enum NegativeDisplayMode {
  MinusSign,
  Parentheses,
  Absolute,
  Inherit
}
