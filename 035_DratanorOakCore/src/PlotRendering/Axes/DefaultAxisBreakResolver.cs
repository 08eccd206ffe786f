using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Axes;

/// <summary>
/// Resolves a manual break: it sits at its axis ratio of the data range, in the data-free gap around that value, and
/// removes the share of the gap that its size ratio does not keep, from the middle of the gap (a size ratio of 0.25
/// keeps a quarter of the gap and removes three quarters). No break results when there is no gap, or when the removed
/// range would take no more room than the break's mark.
/// </summary>
public static class DefaultAxisBreakResolver
{
    public static AxisBreak? Resolve(ImmutableArray<Category> categories, ModableAxisBreak axisBreak, double resolution, double minimumSize, double dataMinValue, double dataMaxValue)
        => Create(RelativeAxisBreakResolver.Resolve(categories, BreakValue(axisBreak, dataMinValue, dataMaxValue), dataMinValue, dataMaxValue), axisBreak, resolution, minimumSize);

    public static AxisBreak? Resolve(ImmutableArray<CategoryStacked> categories, ModableAxisBreak axisBreak, double resolution, double minimumSize, double dataMinValue, double dataMaxValue)
        => Create(RelativeAxisBreakResolver.Resolve(categories, BreakValue(axisBreak, dataMinValue, dataMaxValue), dataMinValue, dataMaxValue), axisBreak, resolution, minimumSize);

    public static AxisBreak? Resolve(ImmutableArray<CategoryStacked100> categories, ModableAxisBreak axisBreak, double resolution, double minimumSize, double dataMinValue, double dataMaxValue)
        => Create(RelativeAxisBreakResolver.Resolve(categories, BreakValue(axisBreak, dataMinValue, dataMaxValue), dataMinValue, dataMaxValue), axisBreak, resolution, minimumSize);

    public static AxisBreak? Resolve(ImmutableArray<WaterfallCategory> categories, ModableAxisBreak axisBreak, double resolution, double minimumSize, double dataMinValue, double dataMaxValue)
        => Create(RelativeAxisBreakResolver.Resolve(categories, BreakValue(axisBreak, dataMinValue, dataMaxValue), dataMinValue, dataMaxValue), axisBreak, resolution, minimumSize);

    public static AxisBreak? Resolve(ImmutableArray<WaterfallFlexCategory> categories, ModableAxisBreak axisBreak, double resolution, double minimumSize, double dataMinValue, double dataMaxValue)
        => Create(RelativeAxisBreakResolver.Resolve(categories, BreakValue(axisBreak, dataMinValue, dataMaxValue), dataMinValue, dataMaxValue), axisBreak, resolution, minimumSize);

    /// <summary>
    /// On a value space the data range is that of the series' values along the chart direction.
    /// </summary>
    public static AxisBreak? Resolve(ImmutableArray<ValueSpaceSeries> series, ModableAxisBreak axisBreak, double resolution, double minimumSize, ChartDirection chartDirection)
    {
        var values = ValueSpaceSeriesAxisBreakResolver.GetSeriesDataPointsByDirection(series, chartDirection).ToImmutableArray();
        var breakValue = BreakValue(axisBreak, values.Min(), values.Max());

        return Create(RelativeAxisBreakResolver.Resolve(series, breakValue, chartDirection), axisBreak, resolution, minimumSize);
    }

    private static double BreakValue(ModableAxisBreak axisBreak, double dataMinValue, double dataMaxValue)
        => dataMinValue + axisBreak.AxisRatio * (dataMaxValue - dataMinValue);

    private static AxisBreak? Create(RelativeAxisBreak? gap, ModableAxisBreak axisBreak, double resolution, double minimumSize)
    {
        if (gap is null)
            return null;

        var kept = (gap.Maximum - gap.Minimum) * Math.Clamp(axisBreak.SizeRatio, 0, 1);
        var minValue = gap.Minimum + kept / 2;
        var maxValue = gap.Maximum - kept / 2;

        if ((maxValue - minValue) * resolution <= minimumSize)
            return null;

        return new AxisBreak(axisBreak.AxisBreakKey, minValue, maxValue, minimumSize, gap.Minimum, gap.Maximum);
    }
}
