using System.Collections.Immutable;
using Dratanor.Library.Extensions;

namespace Dratanor.Elements.Text.Results;

/// <summary>
/// Ellipsis and clip (horizontally) using a character per character basis.
/// </summary>
public sealed class CharacterEllipsisTrimmer : ILineTrimmer
{
    private readonly double _availableWidth;

    private readonly bool _isInClippedMode;

    private readonly ITextMeasurer _textMeasurer;

    public CharacterEllipsisTrimmer(ITextMeasurer textMeasurer, double availableWidth, bool isInClippedMode)
    {
        _textMeasurer = textMeasurer;
        _availableWidth = availableWidth;
        _isInClippedMode = isInClippedMode;
    }

    public ImmutableArray<IMeasuredChunk> ApplyTrimming(ImmutableArray<IMeasuredChunk> queue)
    {
        var runningWidths = LineTrimmer.MeasureRunningWidths(queue, _availableWidth);

        // no need to apply trimming when the last/longest running width is not longer than the available width
        if (runningWidths.IsEmpty)
        {
            // Running widths are empty only for an empty queue, which yields a lone ellipsis in
            // the default style.
            return queue.IsEmpty ? LineTrimmer.CreateEllipsisOnlyOutput(null, _textMeasurer) : queue;
        }

        var lastBoxIndex = queue.Length - 1;
        // Trailing skip and soft-break chunks are ignored so that their width cannot make a
        // fitting line look too wide.
        while (lastBoxIndex >= 0 && (queue[lastBoxIndex] is SkipChunk || queue[lastBoxIndex] is SoftLineBreakChunk))
        {
            lastBoxIndex--;
        }

        // Clipped mode skips this check, so an ellipsis is always added. The bounds check is
        // needed because running widths stop at the first overflow.
        if (!_isInClippedMode && lastBoxIndex >= 0 && lastBoxIndex < runningWidths.Length && runningWidths[lastBoxIndex].IsLessThanOrCloseTo(_availableWidth))
        {
            return queue;
        }

        // find the most suited solution for trimming: a single run, remove the head until it fits
        // not possible to have multiple full runs, since it would then have already wrapped to many lines
        var minIndex = queue.Length > 1 && queue[0] is BulletChunk ? 1 : 0;
        // Holds the last box visited, which styles the fallback ellipsis; null gives the default
        // style.
        var lastBox = (BoxChunk?)null;

        for (var i = runningWidths.Length - 1; i >= minIndex; i--)
        {
            (lastBox, i) = LineTrimmer.FindClosestBox(queue, i);

            // no run found or index = -1
            if (lastBox == null || i < minIndex)
            {
                break;
            }

            var availableSegmentWidth = _availableWidth - (i == 0 ? 0 : runningWidths[i - 1]);

            var ellipsisSize = _textMeasurer.Measure(LineTrimmer.EllipsisCharacter, lastBox.Style.Font);
            // Space for the ellipsis, measured in the box's font, is reserved first: 100
            // available, 60 before the box and an 8-wide ellipsis leave 32 for text.
            availableSegmentWidth -= ellipsisSize.TextWidth;

            // try to find the index where the length less chars fit
            var length = LineTrimmer.FindCharacterLength(lastBox.Chunk.GetText(), lastBox.Style.CharacterStyle, availableSegmentWidth, _textMeasurer);

            // Same acceptance rule as character clipping: at least two characters, a single one
            // only at the first eligible box, or the whole chunk.
            if (length <= 1 && (length != 1 || i != minIndex) && lastBox.Chunk.Length != length)
            {
                continue;
            }

            var firstPart = TextFlowLineRenderer.SplitBoxByLength(_textMeasurer, lastBox, length);

            // The ellipsis takes the box's character style with a zero baseline offset.
            var measurementResult = new ChunkStyle(ellipsisSize, lastBox.Style.CharacterStyle, 0);
            var ellipsis = new EllipsisChunk(LineTrimmer.EllipsisCharacter, measurementResult);

            return LineTrimmer.CreateOutput(queue, i, firstPart, ellipsis);
        }

         // not possible to squeeze out at least 1 character
        // if theres a bullet point, and there is an available width of at least 1, remove text in favour of the bullet point (regardless if theres a box with 1 char that would provably fit)
        if (queue.Length > 1 && queue[0] is BulletChunk && runningWidths.Length > 0 && _availableWidth > runningWidths[0])
        {
            var ellipsisChunk = LineTrimmer.CreateEllipsisChunk(lastBox, _textMeasurer);

            // Bullet plus ellipsis is used only when both fit; otherwise the ellipsis stands
            // alone.
            if (_availableWidth >= runningWidths[0] + ellipsisChunk.Style.TextWidth)
             {
                return LineTrimmer.CreateOutput(queue, 1, ellipsisChunk);
            }
        }

        return LineTrimmer.CreateEllipsisOnlyOutput(lastBox, _textMeasurer);
    }
}
