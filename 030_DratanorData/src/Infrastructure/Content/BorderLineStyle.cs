/*
 * Border line styles, grouped by tens: solid or double, dots, dashes, then dash-dot mixes.
 */
namespace Dratanor.Data.Infrastructure.Content;

public enum BorderLineStyle {
  Solid = 0,
  Double = 1,
  Dot = 10,
  SpacedDot = 11,
  Dash = 20,
  MediumDash = 21,
  LongDash = 22,
  DashDot = 30,
  DashDotDot = 31,
}
