using System.Collections.Immutable;

namespace Dratanor.Elements.Text.Results;

/// <summary>
/// Clips one overflowing line character by character, without adding an ellipsis.
/// </summary>
public sealed class CharacterClippingTrimmer : ILineTrimmer
{
    private readonly double _availableWidth;

    private readonly ITextMeasurer _textMeasurer;

    public CharacterClippingTrimmer(ITextMeasurer textMeasurer, double availableWidth)
    {
        _textMeasurer = textMeasurer;
        _availableWidth = availableWidth;
    }

    public ImmutableArray<IMeasuredChunk> ApplyTrimming(ImmutableArray<IMeasuredChunk> queue)
    {
        var runningWidths = LineTrimmer.MeasureRunningWidths(queue, _availableWidth);

        // no need to apply trimming when the last/longest running width is not longer than the available width
        if (runningWidths.IsEmpty || runningWidths[^1] <= _availableWidth)
        {
            return queue;
        }

        // find the most suited solution for trimming: a single run, remove the head until it fits
        // not possible to have multiple full runs, since it would then have already wrapped to many lines
        var minIndex = queue.Length > 1 && queue[0] is BulletChunk ? 1 : 0;
        // A leading bullet followed by more chunks is never clipped. Boxes are tried from the last
        // measured one backwards.
        for (var i = runningWidths.Length - 1; i >= minIndex; i--)
        {
            var (smallestBox, index) = LineTrimmer.FindClosestBox(queue, i);
            // Moving i to the box found means that a later pass resumes just before this box.
            i = index;

            // no run found or index = -1
            if (smallestBox == null || index < minIndex)
            {
                break;
            }

            // Width left for this box after the chunks before it, e.g. 100 available and 70 used
            // leave 30.
            var availableSegmentWidth = _availableWidth - (index == 0 ? 0 : runningWidths[index - 1]);

            // try to find the index where the length less chars fit
            var length = LineTrimmer.FindCharacterLength(smallestBox.Chunk.GetText(), smallestBox.Style.CharacterStyle, availableSegmentWidth, _textMeasurer);

            // A cut of two or more characters is kept, and so is the whole chunk. A single
            // character is kept only at the first eligible box. Otherwise an earlier box is tried
            // and this one is dropped.
            if (length <= 1 && (length != 1 || index != minIndex) && smallestBox.Chunk.Length != length)
            {
                continue;
            }

            var firstPart = TextFlowLineRenderer.SplitBoxByLength(_textMeasurer, smallestBox, length);

            // Chunks after the clipped box are dropped.
            return LineTrimmer.CreateOutput(queue, index, firstPart);
        }

        // not possible to squeeze out at least 1 character
        // if theres a bullet point, and there is an available width of at least 1, remove text in favour of the bullet point (regardless if theres a box with 1 char that would provably fit)
        if (queue.Length > 1 && queue[0] is BulletChunk && runningWidths.Length > 0 && _availableWidth >= runningWidths[0])
        {
            // Keep the bullet alone when it fits; otherwise the line becomes empty.
            return LineTrimmer.CreateOutput(queue, 1);
        }

        return ImmutableArray<IMeasuredChunk>.Empty;
    }
}
