namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Page theme colours picked by a style method, in their base variation, for figures that have no
/// style of their own to copy.
/// </summary>
public static class ResolvedColorPointer
{
    /// <summary>
    /// A fill that sits quietly on the page: the theme's first accent (the fill a Gantt process
    /// starts with), or its text colour for the high-contrast method.
    /// </summary>
    public static IColorPointer ThemeLowContrast(PageColorStyleMethod method) =>
        new PageColorPointer(method == PageColorStyleMethod.ThemeAccent ? ThemeBaseIndex.Accent1 : ThemeBaseIndex.Text1, ThemeVariationIndex.BaseColor);

    /// <summary>
    /// A border from the theme's text/background pair: the background colour, which parts a figure
    /// from those beside it (the border a Gantt bar starts with), for the high-contrast method; the
    /// text colour otherwise.
    /// </summary>
    public static IColorPointer ThemeTextBackgroundBorder(PageColorStyleMethod method) =>
        new PageColorPointer(method == PageColorStyleMethod.ThemeHighContrast ? ThemeBaseIndex.Background1 : ThemeBaseIndex.Text1, ThemeVariationIndex.BaseColor);
}
