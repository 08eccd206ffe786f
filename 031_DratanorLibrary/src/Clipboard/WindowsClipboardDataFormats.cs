namespace Dratanor.Library.Clipboard;

/// <summary>
/// The names Windows gives its standard clipboard formats.
/// </summary>
public static class WindowsClipboardDataFormats
{
    public const string CommaSeparatedValue = "CSV";

    public const string Html = "HTML Format";

    public const string Text = "Text";

    public const string UnicodeText = "UnicodeText";
}
