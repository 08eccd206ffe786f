using Dratanor.Library.Clipboard;

namespace Dratanor.Oak.Core;

public static class ClipboardFormatExtension
{
    /// <summary>
    ///     Converts the clipboard format to its corresponding data format string.
    /// </summary>
    /// <param name="format">The clipboard format to convert.</param>
    /// <returns>The string representation of the specified clipboard format.</returns>
    /// <exception cref="NotSupportedException">Thrown when the clipboard format is not supported.</exception>
    public static string ToDataFormat(this ClipboardFormat format)
    {
        // Unmapped formats throw NotSupportedException, so a new ClipboardFormat value needs a
        // case here.
        return format switch
        {
            ClipboardFormat.Csv => WindowsClipboardDataFormats.CommaSeparatedValue,
            ClipboardFormat.HTML => WindowsClipboardDataFormats.Html,
            ClipboardFormat.Text => WindowsClipboardDataFormats.Text,
            ClipboardFormat.UnicodeText => WindowsClipboardDataFormats.UnicodeText,
            ClipboardFormat.GruntData => "GruntData",
            ClipboardFormat.XMLSpreadsheet => "XML Spreadsheet",
            ClipboardFormat.PowerPointTable => "Art::Table ClipFormat",
            _ => throw new NotSupportedException()
        };
    }
}
