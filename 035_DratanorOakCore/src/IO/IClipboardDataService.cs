using System.Globalization;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Turns clipboard data into cell content.
/// </summary>
public interface IClipboardDataService
{
    /// <summary>
    /// Whether the clipboard holds data that parses to text content in <paramref name="culture"/>.
    /// </summary>
    /// <summary>
    /// The same, read now in the current culture, for evaluators that answer at once.
    /// </summary>
    bool CanParseClipboardDataToTextContent();

    Task<bool> CanParseClipboardDataToTextContentAsync(CultureInfo culture);

    /// <summary>
    /// The clipboard's cells as text content, [row, column]; nothing when it holds no text.
    /// </summary>
    Task<Maybe<Text[,]>> ParseClipboardDataToTextContentAsync(CultureInfo culture);
}
