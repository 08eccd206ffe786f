namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// How a colour is picked from the page's theme: its first accent colour, or the colour of its
/// text/background pair that stands out against the figure it borders.
/// </summary>
public enum PageColorStyleMethod
{
    ThemeAccent,
    ThemeHighContrast,
}
