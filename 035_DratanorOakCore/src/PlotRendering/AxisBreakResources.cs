/*
 * Builds axis-break map elements from two sources. Breakable bar elements supply data through
 * their origin clippers. Value-axis visuals supply a small plot-break mark placed at the axis
 * line. Only entries whose annotation's axis-break key matches the value axis's break are kept,
 * and each distinct node path becomes one AxisBreakMapElement. When the value axis has no break,
 * the result is empty. The two public overloads differ only in their inputs: one uses bars plus
 * visuals and returns a new map, the other uses visuals only and merges into a given map.
 */
using Dratanor.Elements.Extensions;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public static class AxisBreakResources
{
    public static IPlotArrangeMap ArrangeAxisBreaks(IEnumerable<IBreakableBarMapElement> breakableBarMapElements, Rectangle tableBounds, IValueAxis valueAxis, double origin, ChartDirection chartDirection, IEnumerable<IValueAxisVisual> visuals)
    {
        // Bars whose clipper yields no data are dropped.
        var axisBreakData = breakableBarMapElements
            .Select(o => GetAxisBreakDataFromSeriesMapElement(o, Vector.Zero))
            .ExceptNulls();
        var valueAxisAxisBreakData = visuals.Select(visual =>
            GetValueAxisAxisBreakData(valueAxis, visual, chartDirection, tableBounds.Size, origin))
            .ExceptNulls();

        var data = axisBreakData.Concat(valueAxisAxisBreakData).ToArray();

        return ArrangeAxisBreakData(tableBounds, valueAxis, origin, chartDirection, data);
    }

    public static IPlotArrangeMap ArrangeAxisBreaks(Rectangle tableBounds, IPlotArrangeMap arrangeMap, IValueAxis valueAxis, double origin, ChartDirection chartDirection, IEnumerable<IValueAxisVisual> visuals)
    {
        // Null visuals are filtered out before use, unlike in the overload above.
        var valueAxisAxisBreakData = visuals.ExceptNulls().Select(visual => GetValueAxisAxisBreakData(valueAxis, visual, chartDirection, tableBounds.Size, origin)).ExceptNulls();

        return arrangeMap.Merge(ArrangeAxisBreakData(tableBounds, valueAxis, origin, chartDirection, valueAxisAxisBreakData));
    }

    private static IPlotArrangeMap ArrangeAxisBreakData(
        Rectangle tableBounds, IValueAxis valueAxis, double origin, ChartDirection chartDirection, IEnumerable<AxisBreakData> axisBreakData)
    {
        if (!valueAxis.AxisBreak.HasValue)
        {
            return PlotArrangeMap.Empty;
        }
        // Data is grouped by node path, so several pieces sharing a path form one element.
        var groups = axisBreakData
            .Where(o => o.NodePath.Annotation.AxisBreakKey == valueAxis.AxisBreak.Value.Key)
            .GroupBy(o => o.NodePath)
            .ToArray();

        var arrangeMap = PlotArrangeMap.Empty;
        foreach (var group in groups)
        {
            var element = AxisBreakMapElement.Create(group.Key, group.ToImmutableArray(), chartDirection, tableBounds, valueAxis, origin);
            arrangeMap = arrangeMap.Add(element);
        }

        return arrangeMap;
    }

    /// <summary>
    /// The bar point's bounds and z order are handed to the element's origin clipper, which decides
    /// what data results and may return null.
    /// </summary>
    private static AxisBreakData? GetAxisBreakDataFromSeriesMapElement(IBreakableBarMapElement breakableBarMapElement,
        Vector offset)
    {
        var bounds = breakableBarMapElement.BarPoint.Bounds;
        var zOrder = breakableBarMapElement.BarPoint.Style.ZOrder;

        var axisBreakVisuals = breakableBarMapElement.AxisBreakVisuals;
        return breakableBarMapElement.OriginClipper.ArrangeClipped(bounds, zOrder, axisBreakVisuals);
    }

    /// <summary>
    /// Returns a corner of the table. Bottom gives the bottom-left corner and Right the
    /// bottom-right; Top, Left and any other position give (0, 0). For a 200 by 100 table, Right
    /// gives (200, 100).
    /// </summary>
    private static (double x, double y) ResolveValueAxisPosition(IValueAxisVisual valueAxisVisual, Size size)
    {
        if (valueAxisVisual.Style.Position == Dratanor.Elements.Primitives.Position.Top)
        {
            return (0, 0);
        }

        if (valueAxisVisual.Style.Position == Dratanor.Elements.Primitives.Position.Bottom)
        {
            return (0, size.Height);
        }

        if (valueAxisVisual.Style.Position == Dratanor.Elements.Primitives.Position.Left)
        {
            return (0, 0);
        }
        if (valueAxisVisual.Style.Position == Dratanor.Elements.Primitives.Position.Right)
        {
            return (size.Width, size.Height);
        }
        return (0,0);
    }

    /// <summary>
    /// Gives an 8-wide strip centred on the axis position, spanning the break gap. Horizontal
    /// charts centre it on x (x 50 spans 46 to 54), starting at origin minus the position of the
    /// break's max value. Vertical charts centre it on y, starting at x plus origin plus the
    /// position of the break's min value.
    /// </summary>
    public static GeometryModule.PlotBreakGeometry GetPlotBreakGeometry(AxisBreak axisBreak, Vector offset, ChartDirection chartDirection, IValueAxis valueAxis, double x, double y, double origin)
    {
        var axisBreakGap = axisBreak.Size;
        if (chartDirection == ChartDirection.Horizontal)
        {
            var bottom = valueAxis.CalculateUnclippedPosition(axisBreak.MaxValue);
            return GeometryModule.CalculateHorizontalPlotBreak(new Rectangle(x - 4, origin - bottom, 8, axisBreakGap).Offset(offset));
        }
        var left = valueAxis.CalculateUnclippedPosition(axisBreak.MinValue);
        return GeometryModule.CalculateVerticalPlotBreak(new Rectangle(x + origin + left, y - 4, axisBreakGap, 8).Offset(offset));
    }

    /// <summary>
    /// Returns null when the axis has no break, the axis line thickness is close to zero, or the
    /// visual lists no axis breaks. Otherwise it uses the first listed break's node path, with a z
    /// order two above the axis style's.
    /// </summary>
    public static AxisBreakData? GetValueAxisAxisBreakData(IValueAxis valueAxis, IValueAxisVisual valueAxisVisual, ChartDirection chartDirection, Size size, double origin)
    {
        var axisBreak = valueAxis.AxisBreak;
        var valueAxisStyle = valueAxisVisual.Style;
        var zOrder = valueAxisStyle.ZOrder;

        var (x, y) = ResolveValueAxisPosition(valueAxisVisual, size);

        if (axisBreak.HasValue && !valueAxisStyle.LineThickness.IsCloseTo(0d))
        {
            var plotBreak = GetPlotBreakGeometry(axisBreak.Value, Vector.Zero, chartDirection, valueAxis, x, y, origin);
            if (valueAxisVisual.AxisBreaks.Any())
            {
                return new AxisBreakData(valueAxisVisual.AxisBreaks.First().NodePath, plotBreak, zOrder + 2);
            }
        }

        return null;
    }
}
