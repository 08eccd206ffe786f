/*
 * Finds an axis break for value-space series from the point values along the chart direction. The
 * nearest distinct values strictly below and strictly above the break become its bounds.
 * GetSeriesDataPointsByDirection supplies those values, always including zero, and
 * RelativeValueResolver reuses it for scaling. ResolveSeriesAxisBreak then cuts back any bounds
 * that straddle zero.
 */
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Axes;

public static class ValueSpaceSeriesAxisBreakResolver
{
    public static IEnumerable<double> GetSeriesDataPointsByDirection(
        ImmutableArray<ValueSpaceSeries> series,
        ChartDirection chartDirection)
    {
        // Horizontal charts read each point's Secondary value and any other direction reads
        // Primary. Points without that value are skipped.
        var seriesDataPoints = chartDirection == ChartDirection.Horizontal
            ? series
                .SelectMany(o => o.Points.Where(a => a.Secondary.HasValue))
                .Select(o => o.Secondary!.Value)
            : series
                .SelectMany(o => o.Points.Where(a => a.Primary.HasValue))
                .Select(o => o.Primary!.Value);

        // Union adds zero and drops duplicate values.
        return seriesDataPoints.Union([0]);
    }

    public static RelativeAxisBreak? Resolve(
        ImmutableArray<ValueSpaceSeries> series,
        double breakValue,
        ChartDirection chartDirection)
    {
        var seriesValues = GetSeriesDataPointsByDirection(series, chartDirection);

        var closestAbove = double.MaxValue;
        var closestBelow = double.MinValue;
        foreach (var dataPoint in seriesValues)
        {
            // Points equal to the break fall into neither branch, so they never become bounds.
            var offset = dataPoint - breakValue;

            if (offset < 0)
            {
                closestBelow = Math.Max(closestBelow, dataPoint);
            }
            else if (offset > 0)
            {
                closestAbove = Math.Min(closestAbove, dataPoint);
            }
        }

        // Null when no value lies strictly on one side of the break.
        if (closestBelow == double.MinValue || closestAbove == double.MaxValue)
        {
            return null;
        }

        return ResolveSeriesAxisBreak(breakValue, closestBelow, closestAbove);
    }

    internal static RelativeAxisBreak? ResolveSeriesAxisBreak(
        double breakValue,
        double closestMin,
        double closestMax)
    {
        if (breakValue <= closestMax && breakValue >= closestMin)
        {
            // Bounds on both sides of zero are cut back to zero on the break's side: break 0
            // between -3 and 4 gives (0, -3, 0).
            if (closestMax > 0 && closestMin < 0)
            {
                if (breakValue > 0)
                {
                    return new RelativeAxisBreak(breakValue, 0, closestMax);
                }

                return new RelativeAxisBreak(breakValue, closestMin, 0);
            }

            return new RelativeAxisBreak(breakValue, closestMin, closestMax);
        }

        return null;
    }
}
