namespace Dratanor.Office
{
    /// <summary>
    /// One colour of a theme's colour scheme.
    /// </summary>
    public interface IThemeColor
    {
        int RGB { get; }

        ThemeColorSchemeIndex ThemeColorSchemeIndex { get; }
    }
}
