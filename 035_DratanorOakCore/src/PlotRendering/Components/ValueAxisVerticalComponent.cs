/*
 * Lays out the horizontal value axis of a vertically oriented chart at the bottom and/or top edge
 * of the plot space by adding elements to an arrange map. Arrange computes the major ticks and
 * their required decimals once, then for each axis it is given builds tick labels, offsets them
 * away from the plot edge, merges them into the map and calls ArrangeAxis. ArrangeAxis adds tick
 * marks, a value-axis element whose bounds cover the axis line, its adhering labels and a padding
 * band, and, when the line has thickness, the axis line itself. Every Add and Merge result is
 * reassigned, and labels must be merged before ArrangeAxis runs because it reads them back from
 * the map to size the axis bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using static Dratanor.Oak.Core.PlotRendering.Modules.ValueAxisModule;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public static class ValueAxisVerticalComponent
{
    public static IPlotArrangeMap Arrange(
        IHorizontalValueAxisPlotSpace space,
        IPlotArrangeMap arrangeMap,
        IValueAxisVisual? bottomAxis,
        IValueAxisVisual? topAxis)
    {
        var paneledAxis = space.HorizontalValueAxis;
        var majorTicks = ValueAxisModule.CalculateMajorTicks(paneledAxis);
        var requiredDecimals = paneledAxis.MajorTick.RequiredDecimals();

        if (bottomAxis != null)
        {
            var bottomLabels = CreateTickmarkLabels(bottomAxis, space, Position.Bottom, majorTicks, requiredDecimals)
                .Select(o =>
                {
                    // Bottom labels move to larger y, away from the plot, by the style's offset
                    // magnitude; the top branch subtracts the same amount instead.
                    var p = o.Point + new Vector(0, o.OffsetMagnitude);
                    return LabelMapElementModule.CreateLabelPoint(o.Label, p, o.Position);
                })
                .ExceptNulls()
                .Pipe(PlotArrangeMap.Create);

            arrangeMap = arrangeMap.Merge(bottomLabels);
            // Must follow the merge above, since GetAdheringLabels finds these labels in the map
            // to grow the axis bounds.
            arrangeMap = ArrangeAxis(space, bottomAxis, space.Bounds.Bottom, Position.Bottom, arrangeMap);
        }

        if (topAxis != null)
        {
            var topLabels = CreateTickmarkLabels(topAxis, space, Position.Top, majorTicks, requiredDecimals)
                .Select(o =>
                {
                    var p = o.Point - new Vector(0, o.OffsetMagnitude);
                    return LabelMapElementModule.CreateLabelPoint(o.Label, p, o.Position);
                })
                .ExceptNulls()
                .Pipe(PlotArrangeMap.Create);

            arrangeMap = arrangeMap.Merge(topLabels);
            arrangeMap = ArrangeAxis(space, topAxis, space.Bounds.Top, Position.Top, arrangeMap);
        }

        return arrangeMap;
    }

    private static IPlotArrangeMap ArrangeAxis(
        IHorizontalValueAxisPlotSpace space,
        IValueAxisVisual axisVisual,
        double y,
        Position position,
        IPlotArrangeMap arrangeMap)
    {
        // A hidden axis adds no ticks, axis element or line, but labels merged in Arrange stay in
        // the map.
        if (!ValueAxisModule.IsAxisVisible(axisVisual))
        {
            return arrangeMap;
        }

        var x1 = space.Bounds.Left;
        var x2 = space.Bounds.Right;

        var p1 = new Point(x1, y);
        var p2 = new Point(x2, y);
        var style = axisVisual.Style;

        var lineThickness = style.LineThickness;
        // Inflating by the line thickness keeps the bounds non-degenerate even though the line
        // itself is horizontal, so p1 and p2 share y.
        var axisLineBounds = Rectangle.From(p1, p2).Inflate(lineThickness);
        // Starts from the line bounds and unions in each adhering label's bounds; with no matching
        // labels the result is just the line bounds.
        var axisBounds = GetAdheringLabels(axisVisual, arrangeMap)
            .Aggregate(axisLineBounds, (b, a) => b.SurroundingRectangle(a.Bounds));

        foreach (var tick in space.HorizontalValueAxis.GetMajorTickmarks())
        {
            // Tick positions are relative to the origin, so with Origo.X 50, Left 40 and
            // tick.Position 20 this gives 30, and x1 + 30 puts the tick at 70.
            var relativePosition = space.Origo.X + tick.Position - space.Bounds.Left;
            var tickLine = CreateTickLine(x1 + relativePosition, y, axisVisual.Style);

            // CreateTickLine returns null for tick mark positions it does not handle, so those
            // ticks are simply not drawn.
            if (tickLine is { } line)
            {
                arrangeMap = arrangeMap.Add(new TickmarkMapElement(line.TickStart, line.TickEnd, style.ZOrder, style.LineColor, lineThickness));
            }
        }

        // Passes 10 and the style's position to GrowAxisBoundsToWidth, not the position argument
        // of this method.
        axisBounds = axisBounds.GrowAxisBoundsToWidth(10, axisVisual.Style.Position);

        var paddingBounds = axisLineBounds.SurroundingRectangle(axisBounds);
        // Adds the 10-unit band from GetPaddingRectangle on the outer side of the axis line.
        var paddingRectangle = paddingBounds.SurroundingRectangle(GetPaddingRectangle(axisLineBounds, position));

        var valueAxisMapElement = new ValueAxisMapElement(
            valueAxis: space.HorizontalValueAxis, 
            valueAxisVisual: axisVisual, 
            x: x1, 
            y: y, 
            origin: space.Origo.X, 
            minPoint: p1, 
            maxPoint: p2, 
            bounds: paddingRectangle, 
            chartDirection: ChartDirection.Vertical, 
            position: position);

        arrangeMap = arrangeMap.Add(valueAxisMapElement);

        if (style.LineThickness > 0)
        {
            // Only insert the line if the axis is thick enough.
            var axisLine = new ValueAxisLineMapElement(p1, p2, style.LineThickness);
            arrangeMap = arrangeMap.Add(axisLine);
        }

        return arrangeMap;
    }
    /// <summary>
    /// Returns null when placement is LabelPlacementNone, or when it is AxisLabelPlacementOutside
    /// with OnlyEndpoints and this tick is not an endpoint; any other placement type, or a position
    /// other than Top or Bottom, throws.
    /// </summary>
    static TickLabel? CreateLabel(double x, double y, bool endpoint, ChartLabel label, double offsetMagnitude, Position position)
    {
        LabelPosition labelPosition;

        if (label.LabelPlacement is LabelPlacementNone)
            return null;

        if (label.LabelPlacement is AxisLabelPlacementOutside axisLabelPlacementOutside)
        {
            if (axisLabelPlacementOutside.OnlyEndpoints && !endpoint)
                return null;

            labelPosition = position switch
            {
                Position.Top => LabelPosition.Above,
                Position.Bottom => LabelPosition.Below,
                _ => throw new InvalidOperationException($"Unsupported position for label: [{position}]")
            };
        }
        else
        {
            throw new InvalidOperationException($"Unsupported LabelPlacement for vertical axis: [{label.LabelPlacement}]");
        }

        return new TickLabel(label, new Point(x, y), labelPosition, offsetMagnitude);
    }

    static TickLine? CreateTickLine(double x, double y, ValueAxisStyle style)
    {
        // Inside ticks point toward the plot (down from a top axis, up otherwise) and Outside
        // ticks the opposite way; the choice uses style.Position, not the position passed to
        // ArrangeAxis.
        return style.TickMarkPosition switch
        {
            TickmarkPosition.Cross => CrossingTick(x, y),
            TickmarkPosition.Inside when style.Position == Position.Top => DownwardTick(x, y),
            TickmarkPosition.Inside => UpwardTick(x, y),
            TickmarkPosition.Outside when style.Position == Position.Top => UpwardTick(x, y),
            TickmarkPosition.Outside => DownwardTick(x, y),
            _ => null
        };
    }

    /// <summary>
    /// Yields labels lazily, skipping ticks whose template gives no label and labels CreateLabel
    /// rejects; the offset magnitude is read once for all ticks.
    /// </summary>
    private static IEnumerable<TickLabel?> CreateTickmarkLabels(
        IValueAxisVisual valueAxisVisual,
        IHorizontalValueAxisPlotSpace space,
        Position position,
        ImmutableArray<Tick> tickmarks,
        int requiredDecimals)
    {
        var offsetMagnitude = valueAxisVisual.Style.GetTickmarkOffsetMagnitude();

        for (var index = 0; index < tickmarks.Length; index++)
        {
            var tickmark = tickmarks[index];

            var label = valueAxisVisual
                .LabelTemplate
                .CreateLabel(tickmark.Value, requiredDecimals);

            if (label == null)
            {
                continue;
            }

            // x follows the clipped horizontal mapping of the tick value, while y is the same plot
            // edge for every label.
            var (x, _) = space.HorizontalClippedPosition(tickmark.Value);
            var y = space.EdgePosition(position);

            // For ticks -5, 0, 5, 10 with OnlyEndpoints, -5 and 10 are first and last and 0 is
            // close to zero, so only 5 loses its label.
            var endpoint =
                index == 0 ||
                index == tickmarks.Length - 1 ||
                tickmark.Value.IsCloseTo(0);

            var element = CreateLabel(x, y, endpoint: endpoint, label, offsetMagnitude, position);

            if (element != null)
            {
                yield return element;
            }
        }
    }

    /// <summary>
    /// Selects the labels that belong to this axis so ArrangeAxis can include them in the axis
    /// bounds.
    /// </summary>
    static IEnumerable<LabelMapElement> GetAdheringLabels(IValueAxisVisual valueAxisVisual, IPlotArrangeMap arrangeMap)
    {
        // A category proxy owns the category labels rather than value-axis labels.
        if (valueAxisVisual is ValueCategoryAxisProxy)
        {
            return arrangeMap.OfType<LabelMapElement>()
                .Where(o => o.Element.NodePath.Current.Annotation is CategoryLabelAnnotation);
        }

        // The key is null when the visual is not a ValueAxisVisual or its annotation is not a
        // ValueAxisAnnotation, and then only labels whose own key is null match.
        var valueAxisKey = ((valueAxisVisual as ValueAxisVisual)?.Identifier.NodeKey.Current.Annotation as ValueAxisAnnotation)?.ValueAxisKey;

        return arrangeMap.OfType<LabelMapElement>()
            .Where(o => o.Element.NodePath.Current.Annotation is ValueAxisLabelAnnotation a && 
                        a.ValueAxisKey == valueAxisKey);
    }

    /// <summary>
    /// Gives a band of height 10 and the same width directly above the top edge or directly below
    /// the bottom edge of the given rectangle; Left and Right throw.
    /// </summary>
    private static Rectangle GetPaddingRectangle(Rectangle axisBounds, Position position)
    {
        return position switch
        {
            Position.Top => new Rectangle(axisBounds.Left, axisBounds.Top - 10, axisBounds.Width, 10),
            Position.Bottom => new Rectangle(axisBounds.Left, axisBounds.Bottom, axisBounds.Width, 10),
            _ => throw new InvalidOperationException($"Unsupported position for vertical axis: [{position}]")
        };
    }

    /// <summary>
    /// Tick length is 3 in each of the three tick helpers; the upward tick ends at smaller y.
    /// </summary>
    internal static TickLine UpwardTick(double x, double y)
    {
        var p1 = new Point(x, y);
        var p2 = new Point(x, y - 3);

        return new TickLine(p1, p2);
    }

    internal static TickLine DownwardTick(double x, double y)
    {
        var p1 = new Point(x, y);
        var p2 = new Point(x, y + 3);
        return new TickLine(p1, p2);
    }

    internal static TickLine CrossingTick(double x, double y)
    {
        // Spans 3 on each side of the axis, 6 in total.
        var p1 = new Point(x, y - 3);
        var p2 = new Point(x, y + 3);
        return new TickLine(p1, p2);
    }
}
