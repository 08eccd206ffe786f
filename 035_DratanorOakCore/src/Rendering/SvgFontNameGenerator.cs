using System.Collections.Concurrent;
using Dratanor.Elements.Text;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Oak.Core.Rendering;

/// <summary>
/// The font names and space widths the SVG renderer writes: a family name quoted as CSS takes it
/// (the style rules write it as given), and the advance of a space in a font, measured once per
/// font.
/// </summary>
public sealed class SvgFontNameGenerator : ISvgFontNameGenerator
{
    private readonly ConcurrentDictionary<ImmutableFont, double> _spaceWidths = new();
    private readonly ITextMeasurer _textMeasurer;

    public SvgFontNameGenerator(ITextMeasurer textMeasurer)
    {
        _textMeasurer = textMeasurer ?? throw new ArgumentNullException(nameof(textMeasurer));
    }

    public string GenerateFontName(ImmutableTypeface typeface)
    {
        return "'" + typeface.FontFamily.InvariantName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
    }

    /// <summary>
    /// A space between two letters, so that no measure drops it as trailing white space.
    /// </summary>
    public double GetSpaceWidth(ImmutableFont font)
    {
        return _spaceWidths.GetOrAdd(font, x => _textMeasurer.MeasureText("x x", x).Width - _textMeasurer.MeasureText("xx", x).Width);
    }
}
