/*
 * Line trimmer that shortens a line at a box chunk and appends an ellipsis "…" measured in that
 * box's font. When no box has room, it falls back to a bullet plus an ellipsis, or to
 * ellipsis-only output.
 */
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Elements.Text.Results;
public sealed class WordEllipsisTrimmer : ILineTrimmer
{
    private readonly double _availableWidth;
    private readonly bool _isInClippedMode;
    private readonly ITextMeasurer _textMeasurer;

    public WordEllipsisTrimmer(ITextMeasurer textMeasurer, double availableWidth, bool isInClippedMode)
    {
        _textMeasurer = textMeasurer;
        _availableWidth = availableWidth;
        _isInClippedMode = isInClippedMode;
    }

    public ImmutableArray<IMeasuredChunk> ApplyTrimming(ImmutableArray<IMeasuredChunk> queue)
    {
        var runningWidths = LineTrimmer.MeasureRunningWidths(queue, _availableWidth);
        if (runningWidths.IsEmpty)
        {
            if (!queue.IsEmpty)
            {
                // Bullet only line. Don't trim it
                return queue;
            }

            return LineTrimmer.CreateEllipsisOnlyOutput(null, _textMeasurer);
        }

        // Outside clipped mode, a line whose running widths cover every chunk and fit is returned
        // untouched. In clipped mode the line always goes through the ellipsis search below.
        if (!_isInClippedMode && queue.Length == runningWidths.Length && runningWidths[^1] <= _availableWidth)
        {
            return queue;
        }

        // A leading bullet is never a candidate, so the search stops at index 1.
        var firstBoxChunkIndex = queue.Length > 1 && queue[0] is BulletChunk ? 1 : 0;

        var searchIndex = runningWidths.Length - 1;
        if (!_isInClippedMode)
        {
            searchIndex--; // Search before the trailing whitespace if not at the end element end already
        }

        BoxChunk boxChunk = null;
        for (; searchIndex >= firstBoxChunkIndex; searchIndex--)
        {
            (boxChunk, searchIndex) = LineTrimmer.FindClosestBox(queue, searchIndex);
            if (boxChunk is null || searchIndex < firstBoxChunkIndex)
            {
                break;
            }

            // Width left for the candidate box after all chunks before it. Example: available 100,
            // chunks before it 70, box 20, ellipsis 8; since 30 ≥ 28, the line keeps chunks up to
            // the box and adds the ellipsis.
            var availableWidthAtCandidate = _availableWidth - (searchIndex == 0 ? 0 : runningWidths[searchIndex - 1]);

            var ellipsisMeasureResult = _textMeasurer.Measure("…", boxChunk.Style.Font);

            if (availableWidthAtCandidate >= boxChunk.Style.TextWidth + ellipsisMeasureResult.TextWidth)
            {
                var ellipsisStyle = boxChunk.Style with { MeasureResult = ellipsisMeasureResult };
                var ellipsisChunk = new EllipsisChunk("…", ellipsisStyle);
                return LineTrimmer.CreateOutput(queue, searchIndex + 1, ellipsisChunk);
            }
        }

        // No box fits together with an ellipsis. Keep the bullet if the bullet plus an ellipsis
        // fits; otherwise only the ellipsis output is returned.
        if (queue.Length > 1 && queue[0] is BulletChunk && runningWidths.Length > 0 && _availableWidth > runningWidths[0])
        {
            var ellipsisChunk = LineTrimmer.CreateEllipsisChunk(boxChunk, _textMeasurer);
            if (_availableWidth >= runningWidths[0] + ellipsisChunk.Style.TextWidth)
            {
                return LineTrimmer.CreateOutput(queue, 1, ellipsisChunk);
            }
        }

        return LineTrimmer.CreateEllipsisOnlyOutput(boxChunk, _textMeasurer);
    }
}
