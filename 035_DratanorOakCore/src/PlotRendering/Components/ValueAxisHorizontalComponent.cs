/*
 * Lays out the value-axis elements for a plot space whose value axis runs vertically, for an
 * optional left axis and an optional right axis. For each side, Arrange first merges that side's
 * tick labels into the arrange map and then calls ArrangeAxis. ArrangeAxis adds the tickmark
 * lines, a ValueAxisMapElement and, when the line is thick enough, the axis line. The order
 * matters because ArrangeAxis reads the labels back from the map through GetAdheringLabels to size
 * the axis bounds. The map is passed along and replaced by each Merge or Add result.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public static class ValueAxisHorizontalComponent
{
    public const double c_largestTickLabelOffset = 5d;

    public static IPlotArrangeMap Arrange(IVerticalValueAxisPlotSpace space, IPlotArrangeMap arrangeMap, IValueAxisVisual? leftAxis, IValueAxisVisual? rightAxis)
    {
        var valueAxis = space.VerticalValueAxis;
        // Major ticks and their decimal count are computed once and shared by both sides, so the
        // left and right labels format the same values alike.
        ImmutableArray<Tick> tickmarks = ValueAxisModule.CalculateMajorTicks(valueAxis);
        int requiredDecimals = ValueAxisModule.RequiredDecimals(valueAxis.MajorTick);

        if (leftAxis is not null)
        {
            // Left labels are moved left by the style's offset magnitude, away from the plot edge.
            // Null label points are dropped before the map is built.
            arrangeMap = CreateTickmarkLabels(leftAxis, space, Position.Left, tickmarks, requiredDecimals)
                .Select(o => o.Label switch
                {
                    _ => LabelMapElementModule.CreateLabelPoint(o.Label, o.Point - new Vector(o.OffsetMagnitude, 0), o.Position)
                })
                .ExceptNulls()
                .Pipe(PlotArrangeMap.Create)
                .Pipe(arrangeMap.Merge);

            // Runs after the merge so that the labels just added count toward this axis's bounds.
            arrangeMap = ArrangeAxis(space, leftAxis, space.Bounds.Left, Position.Left, arrangeMap);
        }

        if (rightAxis is not null)
        {
            // Mirrors the left side, but shifts the labels right by the offset magnitude.
            arrangeMap = CreateTickmarkLabels(rightAxis, space, Position.Right, tickmarks, requiredDecimals)
                .Select(o => o.Label switch
                {
                    _ => LabelMapElementModule.CreateLabelPoint(o.Label, o.Point + new Vector(o.OffsetMagnitude, 0), o.Position)
                })
                .ExceptNulls()
                .Pipe(PlotArrangeMap.Create)
                .Pipe(arrangeMap.Merge);

            arrangeMap = ArrangeAxis(space, rightAxis, space.Bounds.Right, Position.Right, arrangeMap);
        }

        return arrangeMap;
    }

    private static IPlotArrangeMap ArrangeAxis(IVerticalValueAxisPlotSpace space, IValueAxisVisual axisVisual, double x, Position position, IPlotArrangeMap arrangeMap)
    {
        // A hidden axis adds no tickmarks, bounds element or line. Labels merged by Arrange stay
        // in the map.
        if (!ValueAxisModule.IsAxisVisible(axisVisual))
        {
            return arrangeMap;
        }

        var valueAxis = space.VerticalValueAxis;
        // y0 is the clipped position of the minimum value and y1 that of the maximum; the axis
        // line runs between them at x.
        double y0 = space.VerticalClippedPosition(valueAxis.MinValue).Position;
        double y1 = space.VerticalClippedPosition(valueAxis.MaxValue).Position;


        Point start = new(x, y0);
        Point end = new(x, y1);

        var style = axisVisual.Style;
        double lineThickness = style.LineThickness;

        Rectangle axisPointRectangle = Rectangle
            .From(start, end)
            .Inflate(lineThickness);


        // Starts from the line's rectangle inflated by its thickness and grows it to enclose every
        // label that belongs to this axis.
        Rectangle labelRectangle = GetAdheringLabels(axisVisual, arrangeMap)
           .Aggregate(axisPointRectangle, (a, b) => a.SurroundingRectangle(b.Bounds));

        // Keeps the width and height but centres the box vertically between y1 and y0. For
        // example, y0=200, y1=0 and height 100 give Y = 0 + (200-0-100)/2 = 50, so the box spans
        // 50 to 150.
        labelRectangle = new(labelRectangle.X, y1 + (y0 - y1 - labelRectangle.Height) / 2, labelRectangle.Width, labelRectangle.Height);

        // These tickmarks come from the space, not from the major ticks used for labels. Their
        // Position is taken directly as a y coordinate.
        var tickmarks = space.GetVerticalValueAxisTickmarks();
        foreach (var tickLine in CreateTickmarkLines(axisVisual, x, tickmarks))
        {
            TickmarkMapElement tickmark = new(tickLine.TickStart, tickLine.TickEnd, style.ZOrder, style.LineColor, lineThickness);
            arrangeMap = arrangeMap.Add(tickmark);
        }

        labelRectangle = AxisModule.GrowAxisBoundsToWidth(labelRectangle, 10, style.Position);

        var labelMapElementRectangle = axisPointRectangle.SurroundingRectangle(labelRectangle);
        ValueAxisMapElement valueAxisPoint = new(space.VerticalValueAxis, axisVisual, x, y0, space.Origo.Y, start, end, labelMapElementRectangle, ChartDirection.Horizontal, position);
        arrangeMap = arrangeMap.Add(valueAxisPoint);

        // A zero-thickness axis gets no line element, although its tickmarks were still added.
        if (lineThickness > 0)
        {
            ValueAxisLineMapElement axisLine = new(start, end, lineThickness);
            arrangeMap = arrangeMap.Add(axisLine);
        }

        return arrangeMap;
    }

    private static ValueAxisModule.TickLabel? CreateLabel(double x, double y, bool endpoint, ChartLabel label, double offsetMagnitude, Position position)
    {
        // LabelPlacementNone suppresses the label; any placement other than
        // AxisLabelPlacementOutside throws.
        if (label.LabelPlacement is LabelPlacementNone)
        {
            return null;
        }

        if (label.LabelPlacement is not AxisLabelPlacementOutside axisLaberPlacementOutside)
        {
            throw new InvalidOperationException($"Unsupported LabelPlacement for horizontal axis: [{label.LabelPlacement}]");
        }

        // With OnlyEndpoints set, only ticks flagged as endpoints by CreateTickmarkLabels get
        // labels.
        if (axisLaberPlacementOutside.OnlyEndpoints && !endpoint)
        {
            return null;
        }

        // Only Left and Right are valid here; any other position throws.
        LabelPosition labelPosition = position switch
        {
            Position.Left => LabelPosition.Left,
            Position.Right => LabelPosition.Right,
            _ => throw new InvalidOperationException($"Unsupported label position: [{position}]")
        };

        return new ValueAxisModule.TickLabel(label, new(x, y), labelPosition, offsetMagnitude);
    }

    private static IEnumerable<ValueAxisModule.TickLabel> CreateTickmarkLabels(IValueAxisVisual valueAxisVisual, IVerticalValueAxisPlotSpace space, Position position, ImmutableArray<Tick> tickmarks, int requiredDecimals)
    {
        // The iterator is lazy, so positions and labels are computed only while Arrange enumerates
        // it.
        var offsetMagnitude = valueAxisVisual.Style.GetTickmarkOffsetMagnitude();

        for (int i = 0; i < tickmarks.Length; i++)
        {
            var tick = tickmarks[i];
            // The first tick, the last tick, and any tick whose value is close to zero count as
            // endpoints. This keeps a zero label under OnlyEndpoints.
            var isEndpoint = i == 0 || i == tickmarks.Length - 1 || tick.Value.IsCloseTo(0);

            var value = tick.Value;

            var y = space.VerticalClippedPosition(tick.Value).Position;
            var x = space.EdgePosition(position);

            // A null label from the template skips the tick.
            var label = valueAxisVisual.LabelTemplate.CreateLabel(value, requiredDecimals);

            if (label is not null)
            {
                var tickLabel = CreateLabel(x, y, isEndpoint, label, offsetMagnitude, position);

                if (tickLabel is not null)
                    yield return tickLabel;
            }
        }
    }

    private static IEnumerable<ValueAxisModule.TickLine> CreateTickmarkLines(IValueAxisVisual valueAxisVisual, double x, IEnumerable<Tick> tickmarks)
    {
        foreach (var tickmark in tickmarks)
        {
            var y = tickmark.Position;
            // Ticks whose style has an unknown tickmark position yield null and are skipped.
            var tick = CreateTick(x, y, valueAxisVisual.Style);

            if (tick is not null)
                yield return tick.Value;
        }
    }

    private static ValueAxisModule.TickLine? CreateTick(double x, double y, ValueAxisStyle style)
    {
        // Every tick is 3 units long, except Cross, which spans 6 units centred on x. The side
        // comes from style.Position, not from the position passed to Arrange. Inside points toward
        // the plot: leftward for a right axis, rightward otherwise. Outside points the opposite
        // way.
        return style.TickMarkPosition switch
        {
            TickmarkPosition.Cross => Tick(new Point(x - 3, y), new Point(x + 3, y)),
            TickmarkPosition.Inside when style.Position is Position.Right => Tick(new Point(x, y), new Point(x - 3, y)),
            TickmarkPosition.Inside => Tick(new Point(x, y), new Point(x + 3, y)),
            TickmarkPosition.Outside when style.Position is Position.Right => Tick(new Point(x, y), new Point(x + 3, y)),
            TickmarkPosition.Outside => Tick(new Point(x, y), new Point(x - 3, y)),
            _ => null
        };

        static ValueAxisModule.TickLine Tick(Point tickStart, Point tickEnd) => new(tickStart, tickEnd);
    }

    private static IEnumerable<LabelMapElement> GetAdheringLabels(IValueAxisVisual valueAxisVisual, IPlotArrangeMap arrangeMap)
    {
        // A category proxy claims every label annotated as a category label.
        if (valueAxisVisual is ValueCategoryAxisProxy)
        {
            return arrangeMap
                .OfType<LabelMapElement>()
                .Where(o => o.Element.NodePath.Current.Annotation is CategoryLabelAnnotation);
        }

        // The key is null when the visual is not a ValueAxisVisual or its node annotation is not a
        // ValueAxisAnnotation.
        var valueAxisKey = (valueAxisVisual as ValueAxisVisual)?.Identifier.NodeKey.Current.Annotation is ValueAxisAnnotation valueAxisAnnotation
            ? valueAxisAnnotation.ValueAxisKey
            : (ValueAxisKey?)null;

        // Only labels whose ValueAxisLabelAnnotation carries the same key are returned.
        return arrangeMap
            .OfType<LabelMapElement>()
            .Where(o => o.Element.NodePath.Current.Annotation is ValueAxisLabelAnnotation { } valueAxisLabelKey &&
                valueAxisLabelKey.ValueAxisKey == valueAxisKey);
    }
}
