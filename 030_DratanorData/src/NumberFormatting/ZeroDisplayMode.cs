/*
 * Ways to show zero; Inherit defers the choice to another setting.
 */
namespace Dratanor.Data.NumberFormatting;

public enum ZeroDisplayMode {
  Zero,
  Empty,
  Dash,
  Inherit
}
