namespace Dratanor.Office
{
    /// <summary>
    /// The major or minor fonts of a theme, one a script.
    /// </summary>
    public interface IThemeFontCollection
    {
        int Count { get; }

        IThemeFont Item(FontLanguageIndex fontLanguageIndex);
    }
}
