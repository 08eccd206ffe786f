/*
 * Bit flag modes for continuous coloring, labeled for display through Description; as distinct
 * bits, the two can combine into the value 3.
 */
using System.ComponentModel;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    [System.Flags]
    public enum ContinuousColorMode
    {
        [Description("Manual")] MinMaxColor = 1 << 0,
        [Description("Color scheme")] ColorScheme = 1 << 1,
    }
}
