/*
 * Defines color setting modes as bit flags, each labeled through its Description attribute.
 */
using System.ComponentModel;

namespace Dratanor.Dynamic.Settings
{
  /// <summary>
  /// Flags permit combining modes, e.g. SingleColor | ColorScheme equals 4 + 8 = 12.
  /// </summary>
  [System.Flags]
  public enum ColorSettingMode
  {
    [Description("Automatic")]
    Automatic = 1 << 0,
    [Description("Single color")]
    SingleColor = 1 << 2,
    [Description("Color scheme")]
    ColorScheme = 1 << 3,
  }
}
