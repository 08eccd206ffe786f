/*
 * Renders a list by concatenating the text of each item, and an item by concatenating its blocks.
 * Each block is sent back through the shared SourceTextRenderer, so nested lists and paragraphs
 * are rendered recursively. No separator or marker is written between items or blocks, and an
 * empty list yields an empty string.
 */
using Dratanor.Data.Infrastructure;
using System.Globalization;
using System.Text;

namespace Dratanor.Data.TextRendering;

public sealed class ListBlockTextRenderer
{
    private readonly SourceTextRenderer _renderer;

    public ListBlockTextRenderer(SourceTextRenderer renderer)
    {
        _renderer = renderer;
    }

    public string Render(ListBlock list, CultureInfo culture)
    {
        if (list.Items.Length == 0)
            return string.Empty;

        System.Text.StringBuilder result = new System.Text.StringBuilder();

        foreach (ListItem item in list.Items)
        {
            string text = Render(item, culture);

            result.Append(text);
        }

        return result.ToString();
    }

    public string Render(ListItem item, CultureInfo culture)
    {
        System.Text.StringBuilder result = new System.Text.StringBuilder();

        foreach (IBlock block in item.Blocks)
        {
            string text = _renderer.Render(block, culture);

            result.Append(text);
        }

        return result.ToString();
    }
}
