/*
 * Adapts a categorical plot space whose category axis is a date axis into a date axis plot space.
 * FromCategorical copies the source space's origin, bounds, spacing and growth direction, and
 * picks a chart direction. The space maps between one-dimensional date axis positions and
 * projections along that direction. It also splits the axis range into per-level period intervals.
 * No state changes after construction.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Axes;
using static Dratanor.Oak.Core.PlotRendering.Modules.DateAxisModule;

namespace Dratanor.Oak.Core.PlotRendering.Spaces;

public class LegacyDateAxisPlotSpace : IDateAxisPlotSpace
{
    /// <summary>
    /// Chooses Down for a vertical categorical space and Right for any other kind. Throws
    /// InvalidOperationException when the category axis is not an IDateAxis.
    /// </summary>
    public static LegacyDateAxisPlotSpace FromCategorical(ICategoricalPlotSpace space)
    {
        var chartDirection = space is VerticalCategoricalPlotSpace ? Vector.Down : Vector.Right;

        var dateAxis = space.CategoryAxis as IDateAxis;
        if (dateAxis is null)
            throw new InvalidOperationException();

        return new LegacyDateAxisPlotSpace(chartDirection, dateAxis, space.Origo, space.Bounds, space.AuxiliarySpacing, space.GrowthDirection);
    }

    private LegacyDateAxisPlotSpace(
        Vector chartDirection,
        IDateAxis dateAxis,
        Point origo,
        Rectangle bounds,
        AuxiliarySpacing spacing,
        Vector growthDirection)
    {
        ChartDirection = chartDirection.Normalized();
        DateAxis = dateAxis;
        Origo = origo;
        Bounds = bounds;
        AuxiliarySpacing = spacing;
        GrowthDirection = growthDirection;
    }

    public AuxiliarySpacing AuxiliarySpacing { get; }

    public Rectangle Bounds { get; }

    public Vector ChartDirection { get; }

    public IDateAxis DateAxis { get; }

    public Vector GrowthDirection { get; }

    public Point Origo { get; }

    /// <summary>
    /// The origin is added before the projection, which makes this the inverse of
    /// ValueClippedPosition. With direction (0, 1), origin (10, 40) and position 60, the projected
    /// value is 60 + 40 = 100, and that value is what the date axis converts to a date.
    /// </summary>
    public DateTime GetValueFromPosition(double position)
    {
        // The given position does not consider the origo, i.e. the DateAxis treats the axis as one-dimensional
        var value = Vector.Dot(new Vector(position, position) * ChartDirection + (Vector)Origo, ChartDirection);
        return DateAxis.GetValueFromPosition(value);
    }

    /// <summary>
    /// Starts at MinValue and steps with the level's increment function. The loop keeps going while
    /// the start of the tick's level period is at or before MaxValue, so a period that begins
    /// before MaxValue is included. Periods whose start position is past their end position are
    /// skipped, not yielded.
    /// </summary>
    public IEnumerable<Interval> LevelIntervals(Plotting.DateAxisLevel level)
    {
        var resolution = this.DateAxis.Resolution;
        var tickValue = DateAxis.MinValue;

        var increment = Increment(level);
        while (tickValue.GetStartOfLevel(level) <= DateAxis.MaxValue)
        {
            var periodStart = DateAxis.GetPeriodStartPosition(level, tickValue);
            var periodEnd = DateAxis.GetPeriodEndPosition(level, tickValue);
            if ((double)periodStart <= (double)periodEnd)
            {
                yield return new Interval(periodStart, periodEnd, tickValue);
            }

            tickValue = increment(tickValue);
        }
    }

    public ClippedPosition ValueClippedPosition(DateTime value)
    {
        (double position, ClippingLocation clippingLocation) = DateAxis.GetClippedPosition(value);
        // Inverse of GetValueFromPosition: the one-dimensional axis position is placed
        // along the chart direction, and the origin is subtracted before projecting. Example: with
        // direction (0, 1), origin (10, 40) and position 100, the result is 60.
        var axisValue = Vector.Dot(ChartDirection * new Vector(position, position) - (Vector)Origo, ChartDirection);

        return new ClippedPosition(axisValue, clippingLocation);
    }
}
