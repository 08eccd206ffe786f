/*
 * Line trimmer that cuts an overlong line back to a box chunk that fits, without adding an
 * ellipsis.
 */
using System.Collections.Immutable;

namespace Dratanor.Elements.Text.Results;

public sealed class WordClippingTrimmer : ILineTrimmer
{
    private readonly double _availableWidth;

    public WordClippingTrimmer(double availableWidth)
    {
        _availableWidth = availableWidth;
    }

    public ImmutableArray<IMeasuredChunk> ApplyTrimming(ImmutableArray<IMeasuredChunk> queue)
    {
        var runningWidths = LineTrimmer.MeasureRunningWidths(queue, _availableWidth);
        if (runningWidths.IsEmpty)
        {
            return queue;
        }

        if (runningWidths[^1] <= _availableWidth)
        {
            return queue;
        }

        // Keeps every chunk up to the closest box at or before the second-to-last measured chunk.
        // Failing that, it keeps a leading bullet alone if the bullet fits, and otherwise returns
        // no chunks.
        var (_, closestBoxIndex) = LineTrimmer.FindClosestBox(queue, runningWidths.Length - 2);

        if (closestBoxIndex >= 0)
        {
            return LineTrimmer.CreateOutput(queue, closestBoxIndex + 1);
        }

        if (queue.Length > 1 && queue[0] is BulletChunk && runningWidths.Length > 0)
        {
            if (_availableWidth >= runningWidths[0])
            {
                return LineTrimmer.CreateOutput(queue, 1);
            }
        }

        return ImmutableArray<IMeasuredChunk>.Empty;
    }
}
