namespace Dratanor.Oak.UI.Interfaces
{
    /// <summary>
    /// Provides the font sizes for the font size selector.
    /// </summary>
    public interface IFontSizeSelectorSource
    {
    }
}
