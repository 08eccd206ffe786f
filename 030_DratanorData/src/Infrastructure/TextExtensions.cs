/*
 * Adds queries and helpers over a Text's block tree. The single-inline checks succeed only for the
 * exact shape of one Paragraph holding one inline, and AsSingleInline builds on the typed check.
 * HasInlinesOfType looks only at top-level paragraphs, while TextStyleForContent also descends
 * into list items through the private ExtractTextStyles overloads.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;

namespace Dratanor.Data.Infrastructure;

public static class TextExtensions
{
    /// <summary>
    /// Returns null both when the shape differs and when the lone inline is not a TInline.
    /// </summary>
    public static TInline? AsSingleInline<TInline>(this Text content) where TInline : class, IInline =>
        content.IsSingleInline<TInline>(out var inline) ? inline : null;

    public static bool HasInlinesOfType<TInline>(
        this Text content,
        [NotNullWhen(true)] out IEnumerable<TInline>? inlines)
        where TInline : class, IInline
    {
        // The query is lazy: Any runs it once here and each enumeration by the caller runs it
        // again. Inlines inside a ListBlock are not found, since only top-level Paragraph blocks
        // are scanned.
        inlines = content.Blocks.OfType<Paragraph>()
            .SelectMany(x => x.Inlines.OfType<TInline>());

        if (!inlines.Any())
        {
            inlines = null;
            return false;
        }

        return true;
    }

    public static bool IsSingleInline(this Text content, [NotNullWhen(true)] out IInline? inline)
    {
        // Text.FromString("x") passes, while two blocks, a lone non-Paragraph block, or a
        // paragraph with zero or two inlines all fail.
        if (content.Blocks.Length == 1 && content.Blocks[0] is Paragraph paragraph)
        {
            if (paragraph.Inlines.Length == 1)
            {
                inline = paragraph.Inlines[0];
                return true;
            }
        }

        inline = null;
        return false;
    }

    public static bool IsSingleInline<TInline>(this Text content, [NotNullWhen(true)] out TInline? inline)
        where TInline : class, IInline
    {
        if (content.Blocks.Length == 1 && content.Blocks[0] is Paragraph paragraph)
        {
            if (paragraph.Inlines.Length == 1)
            {
                // A lone inline of another type gives false, with inline set to null.
                inline = paragraph.Inlines[0] as TInline;
                return inline is not null;
            }
        }

        inline = null;
        return false;
    }

    /// <summary>
    /// The blocks of other follow those of self in one new Text, and neither input changes.
    /// </summary>
    public static Text Merge(this Text self, Text other) =>
        Text.FromBlocks(self.Blocks.AddRange(other.Blocks));

    /// <summary>
    /// Gathers the style of every inline, drops TextStyle.Empty and duplicates, and hands the rest
    /// to ExclusiveOrDefault; a null result becomes TextStyle.Empty, which is also the outcome when
    /// no inline carries a non-empty style.
    /// </summary>
    public static TextStyle TextStyleForContent(this Text content) =>
            content.Blocks
                .ExtractTextStyles()
                .Where(ts => !ts.Equals(TextStyle.Empty))
                .Distinct()
                .ExclusiveOrDefault() ??
            TextStyle.Empty;

    /// <summary>
    /// Block types other than Paragraph and ListBlock contribute no styles.
    /// </summary>
    private static IEnumerable<TextStyle> ExtractTextStyles(IBlock block) => block switch
    {
        Paragraph paragraph => ExtractTextStyles(paragraph),
        ListBlock listBlock => ExtractTextStyles(listBlock),
        _ => Enumerable.Empty<TextStyle>()
    };

    /// <summary>
    /// Recurses through the blocks of every list item, so nested lists are searched as well.
    /// </summary>
    private static IEnumerable<TextStyle> ExtractTextStyles(ListBlock block) => block.Items
        .SelectMany(i => i.Blocks.ExtractTextStyles());

    private static IEnumerable<TextStyle> ExtractTextStyles(Paragraph block) =>
        block.Inlines.Select(r => r.TextStyle);

    private static IEnumerable<TextStyle> ExtractTextStyles(this IEnumerable<IBlock> blocks) =>
        blocks.SelectMany(b => ExtractTextStyles(b));
}
