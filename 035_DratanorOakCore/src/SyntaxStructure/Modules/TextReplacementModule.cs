using System.Collections.Immutable;
using System.Text.RegularExpressions;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

/// <summary>
/// Replaces tokens in a label's text with content, e.g. a Gantt label's "@date" with the task's dates.
/// </summary>
public static class TextReplacementModule
{
    /// <summary>
    /// Each match of the pattern in the text runs of the text's paragraphs is replaced by the replacement inlines, in
    /// the style of the run they replace; the rest of the text keeps its runs and styles.
    /// </summary>
    public static Text ReplaceContent(Text text, IEnumerable<IInline> replacement, string pattern)
    {
        var regex = new Regex(pattern);
        var replacementInlines = replacement.ToImmutableArray();

        return Text.FromBlocks(text.Blocks.Select(block => block is Paragraph paragraph
            ? Paragraph.FromInlines(paragraph.Inlines.SelectMany(inline => inline is TextRun run
                ? ReplaceInRun(run, regex, replacementInlines)
                : [inline]))
            : block));
    }

    private static IEnumerable<IInline> ReplaceInRun(TextRun run, Regex regex, ImmutableArray<IInline> replacement)
    {
        var position = 0;
        foreach (Match match in regex.Matches(run.Text))
        {
            if (match.Index > position)
                yield return new TextRun(run.Text[position..match.Index], run.TextStyle);

            foreach (var inline in replacement)
                yield return inline.WithTextStyle(run.TextStyle);

            position = match.Index + match.Length;
        }

        if (position < run.Text.Length)
            yield return new TextRun(run.Text[position..], run.TextStyle);
    }
}
