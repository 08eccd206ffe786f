using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Elements.Text.Results;
/// <summary>
/// Structural text segmentation of a piece of text.
/// </summary>
public sealed class TextFlowSegmentRenderer
{
    private static readonly char[] s_preferedBreakAfter = new[] { ')', ']', '}', '>', '-', '_' };
    private static readonly char[] s_preferedBreakBefore = new[] { '(', '[', '{', '<' };

    /// <summary>
    /// Returns the longest prefix that fits the width with trailing whitespace removed, or null
    /// when nothing is left.
    /// </summary>
    public static string Cut(string text, ImmutableFont font, double availableWidth, ITextMeasurer textMeasurer)
    {
        var cutIndex = FindCutIndex(text, font, availableWidth, textMeasurer);

        // trim back the string so that the ellipsis ends up after any whitespace
        while (cutIndex > 0 && char.IsWhiteSpace(text[cutIndex - 1]))
        {
            cutIndex--;
        }

        if (cutIndex == 0)
        {
            return null;
        }

        return text[..cutIndex];
    }

    public static (string FirstText, string Remainder) SplitText(string text, ImmutableFont font, double availableWidth, ITextMeasurer textMeasurer, bool whitespaceOnly, bool allowOverflow)
    {
        // - We want at least two characters justifying the initial split.
        var splitAfter = Math.Min(FindCutIndex(text, font, availableWidth, textMeasurer), text.Length < 2 ? 0 : text.Length - 2);
        var resumeAt = splitAfter;
        var breakFound = false;

        // Search for a better split position. Search backwards to avoid counting from the beginning. Make the search
        // range bounded by the fit length in case the font behaves non-linear (should be rare for non-ligature fonts -
        // but may happen).
        for (var i = splitAfter; i > 0; --i)
        {
            // try to break whatever is more important first
            if (char.IsWhiteSpace(text[i]))
            {
                // Splitting at whitespace drops that whitespace from both parts.
                breakFound = true;
                splitAfter = i;
                resumeAt = i + 1;
                break;
            }
            else if (!whitespaceOnly && s_preferedBreakAfter.Contains(text[i]))
            {
                // Closing brackets and dashes stay on the first line.
                breakFound = true;
                splitAfter = i + 1;
                resumeAt = i + 1;
                break;
            }
            else if (!whitespaceOnly && s_preferedBreakBefore.Contains(text[i]))
            {
                // Opening brackets move to the next line.
                breakFound = true;
                splitAfter = i;
                resumeAt = i;
                break;
            }
        }

        // No break was found within the fit. Overflow past the width to the next whitespace, so
        // the first part ends in a whole word.
        if (!breakFound && allowOverflow)
        {
            for (var i = splitAfter; i < text.Length - 2; ++i)
            {
                splitAfter = i;
                resumeAt = i;

                // Include whitespace at the end to avoid the initial chunk ending with whitespace except for the end of paragraph.
                if (char.IsWhiteSpace(text[i]))
                {
                    resumeAt = i + 1;
                    break;
                }
            }
        }

        // Can't start to new line and still not fit? Tough luck - fake it
        // then and return it's too big. :-) We could split mid-word, but what the
        // heck...
        if (splitAfter == 0 || (whitespaceOnly && splitAfter == resumeAt))
        {
            return (null, text);
        }

        // Return what fits and the continuation
        var first = text[..splitAfter];
        var second = text[resumeAt..];

        return new(first, second);
    }

    /// <summary>
    /// Binary search for the largest prefix length whose measured width fits. It returns 0 for
    /// empty text, or when nothing beyond that fits. The result is at most Length - 1.
    /// </summary>
    private static int FindCutIndex(string text, ImmutableFont font, double availableWidth, ITextMeasurer textMeasurer)
    {
        var minFit = 0;
        var maxFit = text.Length < 1 ? 0 : text.Length - 1;
        while (minFit != maxFit)
        {
            // The +1 rounds the midpoint up, so the loop always narrows and terminates. For
            // example, with min 0 and max 1, it checks 1.
            var checkPoint = ((minFit + maxFit) / 2) + 1;
            var measureResult = textMeasurer.MeasureText(text[..checkPoint], font);
            if (measureResult.Width <= availableWidth)
            {
                minFit = checkPoint;
            }
            else
            {
                maxFit = checkPoint - 1;
            }
        }

        return minFit;
    }
}
