namespace Dratanor.Office
{
    /// <summary>
    /// The script a theme font is used for, numbered as the host numbers them.
    /// </summary>
    public enum FontLanguageIndex
    {
        ThemeLatin = 1,
        ThemeComplexScript = 2,
        ThemeEastAsian = 3
    }
}
