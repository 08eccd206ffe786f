/*
 * Concatenates a paragraph's inlines, each rendered by the shared SourceTextRenderer, with nothing
 * written between them. An empty paragraph gives an empty string, and a single inline returns its
 * rendering directly without building a StringBuilder.
 */
using Dratanor.Data.Infrastructure;
using System.Globalization;
using System.Text;

namespace Dratanor.Data.TextRendering;

public sealed class ParagraphTextRenderer
{
    private readonly SourceTextRenderer _renderer;

    public ParagraphTextRenderer(SourceTextRenderer renderer)
    {
        _renderer = renderer;
    }

    public string Render(Paragraph paragraph, CultureInfo culture)
    {
        if (paragraph.Inlines.Length == 0)
            return string.Empty;

        if (paragraph.Inlines.Length == 1)
            return _renderer.Render(paragraph.Inlines[0], culture);

        StringBuilder result = new StringBuilder();

        foreach (IInline inline in paragraph.Inlines)
        {
            string text = _renderer.Render(inline, culture);

            result.Append(text);
        }

        return result.ToString();
    }
}
