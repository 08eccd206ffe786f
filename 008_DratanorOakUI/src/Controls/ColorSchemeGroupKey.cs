/*
 * Enumeration of three color scheme groups, explicitly numbered 0 through 2.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum ColorSchemeGroupKey
    {
        PowerPointTheme = 0,
        Gradient = 1,
        Discrete = 2
    }
}
