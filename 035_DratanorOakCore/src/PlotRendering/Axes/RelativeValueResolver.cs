/*
 * Maps a ratio between 0 and 1 onto a linear scale between a minimum and a maximum. For
 * value-space series, that scale spans the chart direction's point values together with zero.
 */
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Axes;

public static class RelativeValueResolver
{
    public static double Resolve(
        ImmutableArray<ValueSpaceSeries> series,
        double ratio,
        ChartDirection chartDirection)
    {
        EnsureRatioContract(ratio);

        if (series.IsEmpty)
        {
            // An empty series list maps every ratio to zero.
            return 0;
        }

        var dataPoints = ValueSpaceSeriesAxisBreakResolver.GetSeriesDataPointsByDirection(series, chartDirection);
        var (min, max) = dataPoints.Append(0d).MinMax();

        return ResolveValue(ratio, min, max);
    }

    /// <summary>
    /// Linear interpolation: ratio 0.25 between -2 and 6 gives -2 + 8 × 0.25 = 0.
    /// </summary>
    public static double ResolveValue(double ratio, double min, double max)
    {
        EnsureRatioContract(ratio);
        return min + (max - min) * ratio;
    }

    /// <summary>
    /// Throws ArgumentException below 0 or above 1; both endpoints are accepted.
    /// </summary>
    private static void EnsureRatioContract(double ratio)
    {
        if (ratio < 0)
        {
            throw new ArgumentException($"Cannot be less than {0}", nameof(ratio));
        }

        if (ratio > 1)
        {
            throw new ArgumentException($"Cannot be more than {1}", nameof(ratio));
        }
    }
}
