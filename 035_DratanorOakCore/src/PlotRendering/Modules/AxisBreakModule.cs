using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
///     Module for arranging axis break elements on value axes.
/// </summary>
public static class AxisBreakModule {
    /// <summary>
    ///     Arranges axis breaks for value axes based on breakable bar elements and visual value axes.
    /// </summary>
    /// <param name="breakableBarMapElements">Breakable bar map elements to extract axis break data from.</param>
    /// <param name="space">Plot space containing coordinate information.</param>
    /// <param name="valueAxis">Value axis to arrange breaks for.</param>
    /// <param name="chartDirection">Chart direction (horizontal or vertical).</param>
    /// <param name="visuals">Visual value axes to extract axis break data from.</param>
    /// <returns>Arranged plot map containing axis break elements.</returns>
    public static IPlotArrangeMap ArrangeAxisBreaks(
        IEnumerable<IBreakableBarMapElement> breakableBarMapElements,
        IPlotSpace space,
        IValueAxis valueAxis,
        ChartDirection chartDirection,
        IEnumerable<IValueAxisVisual> visuals) {
        // Flatten both sources of axis-break data into a single sequence
        var fromSeries = breakableBarMapElements.Select(GetAxisBreakDataFromSeriesMapElement).ExceptNulls();
        var fromVisuals = visuals
            .Select(visual => GetValueAxisAxisBreakData(space, valueAxis, visual, chartDirection))
            .ExceptNulls();
        // The data is materialised once so the grouping below enumerates each source a single
        // time. Series entries come before axis entries, which sets their order inside each group.
        var axisBreakData = fromSeries.Concat(fromVisuals).ToArray();

        return ArrangeAxisBreakData(space, valueAxis, chartDirection, axisBreakData);
    }

    public static IPlotArrangeMap ArrangeAxisBreaks(
        IPlotArrangeMap arrangeMap,
        IPlotSpace space,
        IValueAxis valueAxis,
        ChartDirection chartDirection,
        IEnumerable<IValueAxisVisual> visuals) {
        // Null visuals are removed before mapping here. Nulls returned by the mapping are removed
        // as well.
        var axisBreakData = visuals.ExceptNulls()
            .Select(visual => GetValueAxisAxisBreakData(space, valueAxis, visual, chartDirection))
            .ExceptNulls();
        // The new break elements are merged into the caller's existing map rather than replacing
        // it.
        return arrangeMap.Merge(ArrangeAxisBreakData(space, valueAxis, chartDirection, axisBreakData));
    }

    /// <summary>
    ///     Calculates the plot break geometry for an axis break based on its position and size.
    /// </summary>
    /// <param name="axisBreak">Axis break definition with size and value range.</param>
    /// <param name="offset">Offset vector to apply to the calculated rectangle.</param>
    /// <param name="chartDirection">Chart direction (horizontal or vertical).</param>
    /// <param name="valueAxis">Value axis to calculate unclipped position for.</param>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    /// <param name="origin">Origin coordinate.</param>
    /// <returns>Plot break geometry.</returns>
    public static GeometryModule.PlotBreakGeometry GetPlotBreakGeometry(
        AxisBreak axisBreak,
        Vector offset,
        ChartDirection chartDirection,
        IValueAxis valueAxis,
        double x,
        double y,
        double origin) {
        var size = axisBreak.Size;
        switch (chartDirection) {
            case ChartDirection.Horizontal: {
                var maxValue = axisBreak.MaxValue;
                var position = valueAxis.CalculateUnclippedPosition(maxValue);
                // The marker is 8 units thick and centred on x, so x = 100 gives a rectangle from
                // 96 to 104. Its top edge is the origin minus the unclipped position of MaxValue,
                // and it extends by the break size. Horizontal charts anchor on the break's upper
                // value.
                var rect = new Rectangle(x - 4, origin - position, 8, size).Offset(offset);
                return GeometryModule.CalculateHorizontalPlotBreak(rect);
            }
            default: {
                var minValue = axisBreak.MinValue;
                var position = valueAxis.CalculateUnclippedPosition(minValue);
                // Vertical charts anchor on MinValue instead, measured forward from the origin.
                // The 8-unit thickness is centred on y, so y = 50 gives 46 to 54.
                var rect = new Rectangle(origin + position, y - 4, size, 8).Offset(offset);
                return GeometryModule.CalculateVerticalPlotBreak(rect);
            }
        }
    }

    /// <summary>
    ///     Extracts axis break data from a value axis visual, calculating break geometry for all value axis breaks.
    ///     Always computes geometry when an axis break exists, even if AxisBreakVisuals is empty.
    /// </summary>
    /// <param name="space">Plot space for coordinate calculations.</param>
    /// <param name="valueAxis">Value axis to calculate break geometry from.</param>
    /// <param name="valueAxisVisual">Value axis visual containing style and axis break visuals.</param>
    /// <param name="chartDirection">Chart direction (horizontal or vertical).</param>
    /// <returns>Axis break data or <see langword="null" /> if no axis breaks exist or line width is zero.</returns>
    public static AxisBreakData? GetValueAxisAxisBreakData(
        IPlotSpace space,
        IValueAxis valueAxis,
        IValueAxisVisual valueAxisVisual,
        ChartDirection chartDirection) {
        var axisBreak = valueAxis.AxisBreak;
        var style = valueAxisVisual.Style;
        var zOrder = style.ZOrder;
        // The anchor depends only on the axis side and the plot bounds, not on the value axis
        // itself.
        var (x, y) = ResolveValueAxisPosition(valueAxisVisual, space.Bounds);

        // A line thickness close to zero counts as no visible axis line, so no break is produced
        // for it. Geometry is computed before the visuals check and is discarded when there are no
        // break visuals.
        if (axisBreak != null && !style.LineThickness.IsCloseTo(0)) {
            var geometry = GetPlotBreakGeometry(axisBreak.Value, Vector.Zero, chartDirection, valueAxis, x, y, space.Origo);
            // Require at least one axis break visual.
            if (valueAxisVisual.AxisBreaks.Any()) {
                // Only the first break visual's node path is used. The z-order is raised by 2 over
                // the axis style so the marker draws above that layer.
                return new AxisBreakData(valueAxisVisual.AxisBreaks.First().NodePath, geometry, zOrder + 2);
            }
        }

        return null;
    }

    /// <summary>
    ///     Groups axis break data by node path and creates axis break map elements.
    /// </summary>
    /// <param name="space">Plot space for positioning.</param>
    /// <param name="valueAxis">Value axis the breaks belong to.</param>
    /// <param name="chartDirection">Chart direction.</param>
    /// <param name="axisBreakData">Collection of axis break data to process.</param>
    /// <returns>Arranged plot map containing axis break map elements.</returns>
    private static PlotArrangeMap ArrangeAxisBreakData(
        IPlotSpace space,
        IValueAxis valueAxis,
        ChartDirection chartDirection,
        IEnumerable<AxisBreakData> axisBreakData) {
        // Without a configured break nothing is drawn. This check also covers the AxisBreak.Value
        // read in the filter below.
        if (valueAxis.AxisBreak == null) {
            return PlotArrangeMap.Empty;
        }

        // Filter by axis break key (matching the configured axis break), then group by node path.
        var axisBreakGroups = axisBreakData
            .Where(o => o.NodePath.Annotation.AxisBreakKey == valueAxis.AxisBreak.Value.Key)
            .GroupBy(o => o.NodePath);

        // The map starts empty and stays empty when no data matches the key.
        var plotMap = PlotArrangeMap.Empty;
        foreach (var group in axisBreakGroups) {
            // Each distinct node path yields exactly one map element, which carries every matching
            // entry for that path.
            var axisBreakElement = AxisBreakMapElement.Create(
                group.Key,
                group.ToImmutableArray(),
                chartDirection,
                space.Bounds,
                valueAxis,
                chartDirection == ChartDirection.Horizontal ? space.Origo.Y : space.Origo.X);

            plotMap = plotMap.Add(axisBreakElement);
        }

        return plotMap;
    }

    /// <summary>
    ///     Extracts axis break data from a breakable bar map element by calculating adjusted bounds considering origin
    ///     clipping.
    /// </summary>
    /// <param name="breakableBarMapElement">Breakable bar map element with origin clipper and axis break visuals.</param>
    /// <returns>Axis break data record or <see langword="null" /> if node path or axis break visuals are not available.</returns>
    private static AxisBreakData? GetAxisBreakDataFromSeriesMapElement(IBreakableBarMapElement breakableBarMapElement) {
        var bounds = breakableBarMapElement.BarPoint.Bounds;
        var zOrder = breakableBarMapElement.BarPoint.Style.ZOrder;
        var axisBreakVisuals = breakableBarMapElement.AxisBreakVisuals;

        // The clipper decides whether the bar produces break data. A null result is removed by
        // ExceptNulls in the caller.
        return breakableBarMapElement.OriginClipper.ArrangeClipped(bounds, zOrder, axisBreakVisuals);
    }

    /// <summary>
    ///     Calculates the plot break geometry for an axis break based on chart direction.
    /// </summary>
    /// <param name="axisBreak">Axis break definition with size and value range.</param>
    /// <param name="offset">Offset vector to apply to the calculated rectangle.</param>
    /// <param name="chartDirection">Chart direction determining rectangle orientation.</param>
    /// <param name="valueAxis">Value axis to calculate unclipped position for.</param>
    /// <param name="x">X coordinate for the break line center.</param>
    /// <param name="y">Y coordinate for the break line center.</param>
    /// <param name="origo">Origin point to compute the break offset against in each chart direction.</param>
    /// <returns>Plot break geometry.</returns>
    private static GeometryModule.PlotBreakGeometry GetPlotBreakGeometry(
        AxisBreak axisBreak,
        Vector offset,
        ChartDirection chartDirection,
        IValueAxis valueAxis,
        double x,
        double y,
        Point origo) {
        // Horizontal bars break on the Y axis, so the break lives on origo.Y;
        // vertical bars break on the X axis, so the break lives on origo.X.
        var origin = chartDirection == ChartDirection.Horizontal ? origo.Y : origo.X;
        // The point is reduced to the single coordinate along the value axis, then handed to the
        // scalar overload.
        return GetPlotBreakGeometry(axisBreak, offset, chartDirection, valueAxis, x, y, origin);
    }

    /// <summary>
    ///     Resolves the (x, y) anchor for a value axis from the axis position (left/top/right/bottom).
    /// </summary>
    private static (double X, double Y) ResolveValueAxisPosition(IValueAxisVisual valueAxisVisual, Rectangle spaceBounds) {
        if (valueAxisVisual.Style.Position == Position.Left) {
            return (spaceBounds.Left, spaceBounds.Top);
        }

        if (valueAxisVisual.Style.Position == Position.Right) {
            return (spaceBounds.Right, spaceBounds.Bottom);
        }

        if (valueAxisVisual.Style.Position == Position.Top) {
            return (spaceBounds.Left, spaceBounds.Top);
        }

        if (valueAxisVisual.Style.Position == Position.Bottom) {
            return (spaceBounds.Right, spaceBounds.Bottom);
        }

        // A position other than the four sides falls back to (0, 0), and the break is placed from
        // there.
        return (0, 0);
    }
}
