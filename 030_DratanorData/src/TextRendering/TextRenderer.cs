/*
 * Joins the rendered blocks of a Text with CRLF between consecutive blocks and none after the last
 * one. Each block is sent back through the SourceTextRenderer. Zero blocks give an empty string,
 * and one block returns its rendering as it is.
 */
using Dratanor.Data.Infrastructure;
using System.Globalization;
using System.Text;

namespace Dratanor.Data.TextRendering;

public sealed class TextRenderer
{
    private static readonly string s_newLine = "\r\n";

    private readonly SourceTextRenderer _renderer;

    public TextRenderer(SourceTextRenderer renderer)
    {
        // A null dispatcher is rejected at construction.
        _renderer = renderer ?? throw new ArgumentNullException(nameof(renderer));
    }

    public string Render(Text text, CultureInfo culture)
    {
        if (text.Blocks.Length == 0)
            return string.Empty;

        if (text.Blocks.Length == 1)
            return _renderer.Render(text.Blocks[0], culture);

        StringBuilder result = new StringBuilder();

        for (int i = 0; i < text.Blocks.Length; i++)
        {
            if (i > 0)
                result.Append(s_newLine);

            string block = _renderer.Render(text.Blocks[i], culture);

            result.Append(block);
        }

        return result.ToString();
    }
}
