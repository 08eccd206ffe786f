namespace Dratanor.Office
{
    /// <summary>
    /// A document theme: its colour and font schemes.
    /// </summary>
    public interface ITheme
    {
        IThemeColorScheme ColorScheme { get; }

        IThemeFontScheme FontScheme { get; }
    }
}
