/*
 * Provides the steps a trimmer runs in order. Cumulative widths locate where a line overflows, a
 * backward scan finds the nearest box chunk, and a binary search finds how many of its leading
 * characters fit the remaining width. The line is then rebuilt from the untouched prefix plus the
 * shortened box and an optional ellipsis. The helpers keep no state and measure only through the
 * text measurer passed in.
 */
using System.Collections.Immutable;

namespace Dratanor.Elements.Text.Results;

public static class LineTrimmer
{
    public const string EllipsisCharacter = "…";

    /// <summary>
    /// Takes its style from the given box, or from CharacterStyle.Default when there is none, and
    /// measures it with that font; the baseline offset is always 0.
    /// </summary>
    public static EllipsisChunk CreateEllipsisChunk(BoxChunk? styleSource, ITextMeasurer textMeasurer)
    {
        var characterStyle = styleSource?.Style.CharacterStyle ?? CharacterStyle.Default;
        var measurementResult = new ChunkStyle(textMeasurer.Measure(EllipsisCharacter, characterStyle.Font), characterStyle, 0);

        return new EllipsisChunk(EllipsisCharacter, measurementResult);
    }

    /// <summary>
    /// Create an output with an ellipsis on its own.
    /// </summary>
    public static ImmutableArray<IMeasuredChunk> CreateEllipsisOnlyOutput(BoxChunk? styleSource, ITextMeasurer textMeasurer) => [CreateEllipsisChunk(styleSource, textMeasurer)];

    /// <summary>
    /// Copies the first length chunks. Length must not exceed input.Length, because the builder is
    /// sized exactly and MoveToImmutable requires it to be full.
    /// </summary>
    public static ImmutableArray<IMeasuredChunk> CreateOutput(ImmutableArray<IMeasuredChunk> input, int length)
    {
        var builder = ImmutableArray.CreateBuilder<IMeasuredChunk>(length);
        builder.AddRange(input, length);

        return builder.MoveToImmutable();
    }

    public static ImmutableArray<IMeasuredChunk> CreateOutput(ImmutableArray<IMeasuredChunk> input, int length, BoxChunk lastElement)
    {
        var builder = ImmutableArray.CreateBuilder<IMeasuredChunk>(length + 1);
        builder.AddRange(input, length);
        builder.Add(lastElement);

        return builder.MoveToImmutable();
    }

    public static ImmutableArray<IMeasuredChunk> CreateOutput(ImmutableArray<IMeasuredChunk> input, int length, BoxChunk lastElement, EllipsisChunk ellipsis)
    {
        var builder = ImmutableArray.CreateBuilder<IMeasuredChunk>(length + 2);
        builder.AddRange(input, length);
        builder.Add(lastElement);
        builder.Add(ellipsis);

        return builder.MoveToImmutable();
    }

    public static ImmutableArray<IMeasuredChunk> CreateOutput(ImmutableArray<IMeasuredChunk> input, int length, EllipsisChunk ellipsis)
    {
        var builder = ImmutableArray.CreateBuilder<IMeasuredChunk>(length + 1);
        builder.AddRange(input, length);
        builder.Add(ellipsis);

        return builder.MoveToImmutable();
    }

    /// <summary>
    /// Returns the longest prefix length whose measured width fits, assuming width grows with
    /// length. It gives 0 for empty text or when no single character fits.
    /// </summary>
    public static int FindCharacterLength(ReadOnlySpan<char> text, CharacterStyle style, double availableWidth, ITextMeasurer textMeasurer)
    {
        var lower = 0;
        var upper = text.Length < 1 ? 0 : text.Length;

        style = TextFlowLineRenderer.AdjustStyleForBaseline(style);

        while (lower != upper)
        {
            // Rounding up keeps the loop moving: lower always fits, upper bounds the answer. With
            // 5 chars where 4 fit, idx 3 fits, idx 5 fails, and idx 4 fits, so the result is 4.
            var idx = ((lower + upper) / 2) + 1;
            var slice = text.Slice(0, idx);

            var measureResult = textMeasurer.MeasureText(slice, style.Font);
            if (measureResult.Width <= availableWidth)
            {
                lower = idx;
            }
            else
            {
                upper = idx - 1;
            }
        }

        return lower;
    }

    /// <summary>
    /// Checks upperLimit itself first, so it must be a valid index.
    /// </summary>
    public static (BoxChunk? Box, int Index) FindClosestBox(ImmutableArray<IMeasuredChunk> input, int upperLimit)
    {
        for (var i = upperLimit; i >= 0; i--)
        {
            if (input[i] is BoxChunk smallestBox)
            {
                return (smallestBox, i);
            }
        }

        return (null, -1);
    }

    /// <summary>
    /// Stops after the first total above availableWidth, so the result can be shorter than input.
    /// Widths 10, 20, 30 with 25 available give [10, 30].
    /// </summary>
    public static ImmutableArray<double> MeasureRunningWidths(ImmutableArray<IMeasuredChunk> input, double availableWidth)
    {
        var builder = ImmutableArray.CreateBuilder<double>(input.Length);
        var combinedWidth = 0.0;

        for (var i = 0; i < input.Length; i++)
        {
            var measurement = input[i] is BulletChunk bulletChunk ? bulletChunk.Width : input[i].Style.TextWidth;

            combinedWidth += measurement;
            builder.Add(combinedWidth);

            if (combinedWidth > availableWidth)
            {
                break;
            }
        }

        return builder.ToImmutable();
    }
}
