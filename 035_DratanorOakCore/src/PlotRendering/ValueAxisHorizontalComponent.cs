/*
 * Lays out a vertical value axis drawn at the left and/or right edge of a plot space: its tick
 * labels, tickmarks, axis bounds and axis line are added as elements to an immutable arrange map.
 * Arrange is the entry point; for each side that has an axis, it first builds label elements from
 * the major ticks and merges them into the map. Only then does ArrangeAxis run, because it reads
 * those labels back out of the map to size the axis bounds. Each step returns a new map, which is
 * threaded through to the next one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ValueAxisHorizontalComponent
{
    /// <summary>
    /// Sole instance; the constructor is private, so callers go through this field.
    /// </summary>
    public static readonly ValueAxisHorizontalComponent Instance = new();

    public const double c_largestTickLabelOffset = 5;

    private ValueAxisHorizontalComponent()
    {
    }

    private IPlotArrangeMap ArrangeAxis(
        IVerticalValueAxisPlotSpace space,
        IValueAxisVisual axisVisual,
        double x,
        Position position,
        IPlotArrangeMap arrangeMap)
    {
        // A hidden axis contributes nothing: no tickmarks, axis element or line, and the map comes
        // back unchanged.
        if (!ValueAxisModule.IsAxisVisible(axisVisual))
        {
            return arrangeMap;
        }

        var valueAxis = space.VerticalValueAxis;
        var (minY, _) = space.VerticalClippedPosition(valueAxis.MinValue);
        var (maxY, _) = space.VerticalClippedPosition(valueAxis.MaxValue);

        var tickStart = new Point(x, minY);
        var tickEnd = new Point(x, maxY);

        var style = axisVisual.Style;
        var lineThickness = style.LineThickness;

        // The line box is inflated by the line thickness so a thick axis line still fits inside
        // it.
        var lineBounds = Rectangle.From(tickStart, tickEnd).Inflate(lineThickness);

        // Grows the line box to cover every label tied to this axis already in the map, which is
        // why Arrange merges labels first. The result is then vertically centred between maxY and
        // minY; for example minY 200, maxY 0 and height 100 give a top of 0 + (200 - 0 - 100) / 2
        // = 50.
        var labelBounds = GetAdheringLabels(axisVisual, arrangeMap)
            .Aggregate(lineBounds, (b, a) => b.SurroundingRectangle(a.Bounds));

        // Center on axis.
        labelBounds = new Rectangle(
            labelBounds.X,
            maxY + (minY - maxY - labelBounds.Height) / 2,
            labelBounds.Width,
            labelBounds.Height);

        // Tick lines come from the space's own tickmark list, not from the major ticks that
        // Arrange uses for labels.
        var tickmarks = space.GetVerticalValueAxisTickmarks();
        foreach (var tickLine in CreateTickmarkLines(
                     axisVisual,
                     x,
                     space.Origo.Y,
                     position,
                     tickmarks))
        {
            var tickmarkElement = new TickmarkMapElement(
                tickLine.TickStart,
                tickLine.TickEnd,
                style.ZOrder,
                style.LineColor,
                lineThickness);

            arrangeMap = arrangeMap.Add(tickmarkElement);
        }

        // Widens the label box to at least 10 units toward the axis side before it is merged with
        // the line box.
        var axisBounds = AxisModule.GrowAxisBoundsToWidth(
            labelBounds,
            10,
            axisVisual.Style.Position);

        var bounds = lineBounds.SurroundingRectangle(axisBounds);

        var axisElement = new ValueAxisMapElement(
            space.VerticalValueAxis,
            axisVisual,
            x,
            minY,
            space.Origo.Y,
            tickStart,
            tickEnd,
            bounds,
            ChartDirection.Horizontal,
            position);

        arrangeMap = arrangeMap.Add(axisElement);

        // Tickmarks and the axis element are added whatever the thickness; only the separate line
        // element is skipped when the thickness is zero or negative.
        if (style.LineThickness > 0)
        {
            var axisLineElement = new ValueAxisLineMapElement(
                tickStart,
                tickEnd,
                style.LineThickness);

            arrangeMap = arrangeMap.Add(axisLineElement);
        }

        return arrangeMap;
    }

    /// <summary>
    /// One label request: the label, its anchor on the plot edge, the side it sits on and how far
    /// it is pushed away from the edge.
    /// </summary>
    private record TickLabel(
        ChartLabel Label,
        Point Point,
        LabelPosition Position,
        double OffsetMagnitude);

    private static TickLabel? CreateLabel(
        double x,
        double y,
        bool endpoint,
        ChartLabel? label,
        double offsetMagnitude,
        Position position)
    {
        // A missing label, or one with no placement, yields no label instead of an error.
        if (label is not { LabelPlacement: not LabelPlacementNone })
        {
            return null;
        }

        // Outside placement maps to the label's side. With OnlyEndpoints set, ticks that are not
        // endpoints get null and so no label. Any other placement type, or a side other than Left
        // or Right, throws.
        var labelPlacement = label.LabelPlacement switch
        {
            AxisLabelPlacementOutside { OnlyEndpoints: true } when !endpoint => (LabelPosition?)null,
            AxisLabelPlacementOutside => position switch
            {
                Position.Left => LabelPosition.Left,
                Position.Right => LabelPosition.Right,
                _ => throw new InvalidOperationException($"Unsupported label position: [{position}]")
            },
            _ => throw new InvalidOperationException(
                $"Unsupported {nameof(ChartLabel.LabelPlacement)} for horizontal axis: [{label.LabelPlacement}]")
        };

        if (labelPlacement is null)
        {
            return null;
        }

        return new TickLabel(
            label,
            new Point(x, y),
            labelPlacement.Value,
            offsetMagnitude);
    }

    private static IEnumerable<TickLabel> CreateTickmarkLabels(
        IValueAxisVisual valueAxisVisual,
        IVerticalValueAxisPlotSpace space,
        Position position,
        ImmutableArray<Tick> tickmarks, int requiredDecimals)
    {
        // The offset is read once from the style and shared by every label on this axis.
        var tickmarkOffsetMagnitude = valueAxisVisual.Style.GetTickmarkOffsetMagnitude();

        for (var i = 0; i < tickmarks.Length; i++)
        {
            var tickmark = tickmarks[i];

            // First, last and zero-valued ticks count as endpoints; for ticks -10, 0, 10, 20 only
            // 10 is not one.
            var endpoint = i == 0 || i == tickmarks.Length - 1 || tickmark.Value.IsCloseTo(0);

            var value = tickmark.Value;
            var (y, _) = space.VerticalClippedPosition(tickmark.Value);
            // Labels are anchored at the space's edge on the given side, so every tick label on
            // one axis shares this x.
            var labelX = space.EdgePosition(position);

            var label = valueAxisVisual.LabelTemplate.CreateLabel(
                value,
                requiredDecimals);

            // The template may return no label for a value; such ticks are skipped, like ticks
            // that CreateLabel rejects.
            var tickmarkLabel = label is not null
                ? CreateLabel(labelX, y, endpoint, label, tickmarkOffsetMagnitude, position)
                : null;

            if (tickmarkLabel is not null)
            {
                yield return tickmarkLabel;
            }
        }
    }

    private record TickLine(
        Point TickStart,
        Point TickEnd);

    private IEnumerable<TickLine> CreateTickmarkLines(
        IValueAxisVisual valueAxisVisual,
        double x,
        double y0,
        Position position,
        IEnumerable<Tick> tickmarks)
    {
        foreach (var tickmark in tickmarks)
        {
            // The tick's Position is used directly as y, while labels map the tick's Value through
            // VerticalClippedPosition.
            var y = tickmark.Position;
            var tickLine = CreateTick(x, y, valueAxisVisual.Style, position);
            if (tickLine is not null)
            {
                yield return tickLine;
            }
        }
    }

    private TickLine? CreateTick(
        double x,
        double y,
        ValueAxisStyle style,
        Position position)
    {
        // The side is taken from the style's Position, not the position argument. Cross spans 3
        // units either way; the other kinds draw 3 units to one side. An unlisted tickmark
        // position gives null, and CreateTickmarkLines drops it.
        return style.TickMarkPosition switch
        {
            TickmarkPosition.Cross => CreateTickCross(x, y),
            TickmarkPosition.Outside when style.Position == Position.Right => CreateTickOutLeft(x, y),
            TickmarkPosition.Outside => CreateTickOutRight(x, y),
            TickmarkPosition.Inside when style.Position == Position.Right => CreateTickInRight(x, y),
            TickmarkPosition.Inside => CreateTickInLeft(x, y),
            _ => null
        };
    }

    private static TickLine CreateTickCross(double x, double y)
    {
        var tickStart = new Point(x - 3, y);
        var tickEnd = new Point(x + 3, y);
        return CreateTick(tickStart, tickEnd);
    }

    private static TickLine CreateTickOutLeft(double x, double y)
    {
        var tickStart = new Point(x, y);
        var tickEnd = new Point(x + 3, y);
        return CreateTick(tickStart, tickEnd);
    }

    private static TickLine CreateTickOutRight(double x, double y)
    {
        var tickStart = new Point(x, y);
        var tickEnd = new Point(x - 3, y);
        return CreateTick(tickStart, tickEnd);
    }

    private static TickLine CreateTickInRight(double x, double y)
    {
        var tickStart = new Point(x, y);
        var tickEnd = new Point(x - 3, y);
        return CreateTick(tickStart, tickEnd);
    }

    private static TickLine CreateTickInLeft(double x, double y)
    {
        var tickStart = new Point(x, y);
        var tickEnd = new Point(x + 3, y);
        return CreateTick(tickStart, tickEnd);
    }

    /// <summary>
    /// Shared end point for the tick builders, so each one only decides its two points.
    /// </summary>
    private static TickLine CreateTick(Point tickStart, Point tickEnd)
    {
        return new TickLine(tickStart, tickEnd);
    }

    private static IEnumerable<LabelMapElement> GetAdheringLabels(IValueAxisVisual valueAxisVisual, IPlotArrangeMap arrangeMap)
    {
        // A category proxy axis claims every category label in the map, including labels added
        // before this call.
        if (valueAxisVisual is ValueCategoryAxisProxy)
        {
            return arrangeMap
                .OfType<LabelMapElement>()
                .Where(o => o.Element.NodePath.Current.Annotation is CategoryLabelAnnotation);
        }

        // Takes the axis key from the visual's identifier annotation when it is a ValueAxisVisual
        // with a ValueAxisAnnotation; otherwise the key is null. Only value axis labels whose key
        // equals it are returned.
        var valueAxisKey = (valueAxisVisual as ValueAxisVisual)?.Identifier.NodeKey.Current.Annotation is ValueAxisAnnotation
            ? ((ValueAxisAnnotation)((ValueAxisVisual)valueAxisVisual).Identifier.NodeKey.Current.Annotation!).ValueAxisKey
            : null as ValueAxisKey?;

        return arrangeMap
            .OfType<LabelMapElement>()
            .Where(o => o.Element.NodePath.Current.Annotation is ValueAxisLabelAnnotation annotation &&
                annotation.ValueAxisKey == valueAxisKey);
    }

    /// <summary>
    /// Returns a 10-unit strip just outside the given side of the axis bounds, over their full
    /// height; sides other than Left or Right throw.
    /// </summary>
    private Rectangle GetPaddingRectangle(Rectangle axisBounds, Position position)
    {
        return position switch
        {
            Position.Left => new Rectangle(axisBounds.Left - 10, axisBounds.Top, 10, axisBounds.Height),
            Position.Right => new Rectangle(axisBounds.Right, axisBounds.Top, 10, axisBounds.Height),
            _ => throw new InvalidOperationException($"Unsupported position for horizontal axis: [{position}]")
        };
    }

    public IPlotArrangeMap Arrange(
        IVerticalValueAxisPlotSpace space,
        IPlotArrangeMap arrangeMap,
        IValueAxisVisual? leftAxis,
        IValueAxisVisual? rightAxis)
    {
        var valueAxis = space.VerticalValueAxis;
        // Major ticks and their decimal count are computed once, so both axes label the same
        // values with the same precision.
        var majorTicks = valueAxis.CalculateMajorTicks();
        var requiredDecimals = ValueAxisModule.RequiredDecimals(valueAxis.MajorTick);

        if (leftAxis is not null)
        {
            // Each label anchor is moved left by its offset so it sits outside the left edge.
            // Infinite width and height limits with trim off leave the label text unconstrained.
            // Labels that yield no point are dropped before they become their own map.
            var labelArrangeMap = CreateTickmarkLabels(
                    leftAxis,
                    space,
                    Position.Left,
                    majorTicks, requiredDecimals)
                .Select(o => o.Label.CreateLabelPoint(
                    o.Point - new Vector(o.OffsetMagnitude, 0),
                    o.Position,
                    offset: 0,
                    double.PositiveInfinity,
                    double.PositiveInfinity,
                    trim: false))
                .ExceptNulls()
                .Pipe(PlotArrangeMap.Create);

            // Merged before ArrangeAxis so GetAdheringLabels can find these labels when it sizes
            // the axis.
            arrangeMap = arrangeMap.Merge(labelArrangeMap);

            arrangeMap = ArrangeAxis(
                space,
                leftAxis,
                space.Bounds.Left,
                Position.Left,
                arrangeMap);
        }

        if (rightAxis is not null)
        {
            // Mirrors the left side, but the anchor moves right by the offset and the axis sits at
            // the right edge of the space.
            var labelArrangeMap = CreateTickmarkLabels(
                    rightAxis,
                    space,
                    Position.Right,
                    majorTicks, requiredDecimals)
                .Select(o => o.Label.CreateLabelPoint(
                    o.Point + new Vector(o.OffsetMagnitude, 0),
                    o.Position,
                    offset: 0,
                    double.PositiveInfinity,
                    double.PositiveInfinity,
                    trim: false))
                .ExceptNulls()
                .Pipe(PlotArrangeMap.Create);

            arrangeMap = arrangeMap.Merge(labelArrangeMap);

            arrangeMap = ArrangeAxis(
                space,
                rightAxis,
                space.Bounds.Right,
                Position.Right,
                arrangeMap);
        }

        return arrangeMap;
    }
}
