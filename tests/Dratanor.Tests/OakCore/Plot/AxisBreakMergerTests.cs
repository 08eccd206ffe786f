/*
 * Checks that axis breaks from three vectors sharing one key merge into one ordered run of
 * segments.
 */
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Xunit;

namespace Dratanor.Tests.OakCore.Plot;

public sealed class AxisBreakMergerTests
{
    [Fact]
    public void The_breaks_of_three_vectors_merge_into_adjacent_segments()
    {
        var key = new AxisBreakKey(Guid.NewGuid());

        var merged = AxisBreakMerger.MergeAxisBreaks([new AxisBreak(key, 0, 10, 25), new AxisBreak(key, 2, 5, 25), new AxisBreak(key, 3, 12, 25)]);

        // Each segment starts where the one before it ends, so the merged breaks cover 0 to 12
        // with no gap or overlap.
        Assert.Equal(new[] { (0d, 2d), (2d, 5d), (5d, 10d), (10d, 12d) }, merged.Select(x => (x.MinValue, x.MaxValue)).ToArray());
    }
}
