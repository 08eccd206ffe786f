/*
 * Lays out horizontal value axes along the bottom and top edges of a plot space and adds their
 * elements to an immutable arrange map that is threaded through every step. For each requested
 * side, Arrange first merges the tickmark labels into the map and then calls ArrangeAxis.
 * ArrangeAxis reads those labels back to size the axis bounds and adds tick lines, the axis
 * element and the axis line. Labels are kept or dropped per tick according to the label placement
 * and whether the tick counts as an endpoint.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ValueAxisVerticalComponent
{
    /// <summary>
    /// Shared stateless instance; the private constructor means this is the only instance.
    /// </summary>
    public static readonly ValueAxisVerticalComponent Instance = new();

    private ValueAxisVerticalComponent()
    {
    }

    /// <summary>
    /// Returns the map unchanged when the axis is hidden; otherwise it returns the map with one
    /// tick element per drawable major tick, one axis element and, for a positive line thickness,
    /// one line element.
    /// </summary>
    private IPlotArrangeMap ArrangeAxis(IHorizontalValueAxisPlotSpace space, IValueAxisVisual axisVisual, double y,
        Dratanor.Elements.Primitives.Position position, IPlotArrangeMap arrangeMap)
    {
        if (!ValueAxisModule.IsAxisVisible(axisVisual))
            return arrangeMap;

        var aAxisRenderer = space.HorizontalValueAxis;

        var xLeft = space.Bounds.Left;
        var xRight = space.Bounds.Right;

        var leftPoint = new Point(xLeft, y);
        var rightPoint = new Point(xRight, y);

        var style = axisVisual.Style;
        var thickness = style.LineThickness;

        // Starts from the axis line, inflated by its thickness so that the bounds cover the stroke
        // and not just a zero-height segment.
        var originalBounds = Rectangle.From(leftPoint, rightPoint).Inflate(thickness);

        // Grows the bounds over every label already in the map that belongs to this axis, which is
        // why Arrange merges the labels before calling this method.
        var additionalBounds = GetAdheringLabels(axisVisual, arrangeMap)
            .Aggregate(originalBounds, (b, a) => b.SurroundingRectangle(a.Bounds));

        foreach (var tickmark in space.HorizontalValueAxis.GetMajorTickmarks())
        {
            // Converts the tick offset from the origin into an offset from the left edge; added to
            // xLeft below, it gives Origo.X + Position, e.g. Origo.X 50, Left 40, Position 30
            // gives 40, then x = 80.
            var majorTickPositionX = space.Origo.X + tickmark.Position - space.Bounds.Left;

            var tickLine = CreateTickLine(xLeft + majorTickPositionX, y, axisVisual.Style);
            // Null means the tickmark position is none of Inside, Outside or Cross, so no tick is
            // drawn.
            if (tickLine != null)
            {
                var tickmarkMapElement = new TickmarkMapElement(tickLine.Value.TickStart, tickLine.Value.TickEnd,
                    style.ZOrder, style.LineColor, thickness);
                arrangeMap = arrangeMap.Add(tickmarkMapElement);
            }
        }

        additionalBounds = AxisModule.GrowAxisBoundsToWidth(additionalBounds, 10D, axisVisual.Style.Position);

        var totalBounds = originalBounds.SurroundingRectangle(additionalBounds);
        // Adds a 10-unit strip outside the axis line, so even an axis with no labels reserves
        // space on its outer side.
        totalBounds = totalBounds.SurroundingRectangle(GetPaddingRectangle(originalBounds, position));

        var valueAxisMapElement = new ValueAxisMapElement(space.HorizontalValueAxis, axisVisual, xLeft, y,
            space.Origo.X, leftPoint, rightPoint, totalBounds, ChartDirection.Vertical, position);
        arrangeMap = arrangeMap.Add(valueAxisMapElement);

        // A zero or negative thickness adds no line element, although the axis element above is
        // still added.
        if (style.LineThickness > 0D)
        {
            var lineMapElement = new ValueAxisLineMapElement(leftPoint, rightPoint, style.LineThickness);
            arrangeMap = arrangeMap.Add(lineMapElement);
        }

        return arrangeMap;
    }

    /// <summary>
    /// Either side may be null and is then skipped; when both are given, the bottom axis is
    /// arranged first and the top axis sees the map that includes the bottom elements.
    /// </summary>
    public IPlotArrangeMap Arrange(IHorizontalValueAxisPlotSpace space, IPlotArrangeMap arrangeMap,
        IValueAxisVisual? bottomAxis, IValueAxisVisual? topAxis)
    {
        var verticalAxis = space.HorizontalValueAxis;

        // Ticks and the decimal count come from the same axis for both sides, so top and bottom
        // labels use the same values and the same formatting.
        var majorTickmarks = ValueAxisModule.CalculateMajorTicks(verticalAxis);
        var requiredDecimals = ValueAxisModule.RequiredDecimals(verticalAxis.MajorTick);

        if (bottomAxis != null)
        {
            // Bottom labels are moved down by the style offset (positive y), top labels below are
            // moved up; CreateLabelPoint may yield null, and those labels are dropped.
            var pointMapElements = CreateTickmarkLabels(bottomAxis, space, Dratanor.Elements.Primitives.Position.Bottom,
                    majorTickmarks, requiredDecimals)
                .Select(o => o.Label.CreateLabelPoint(o.Point + new Vector(0D, o.OffsetMagnitude), o.Position))
                .ExceptNulls()
                .Pipe(PlotArrangeMap.Create);

            arrangeMap = arrangeMap.Merge(pointMapElements);

            arrangeMap = ArrangeAxis(space, bottomAxis, space.Bounds.Bottom, Dratanor.Elements.Primitives.Position.Bottom,
                arrangeMap);
        }

        if (topAxis != null)
        {
            var pointMapElements = CreateTickmarkLabels(topAxis, space, Dratanor.Elements.Primitives.Position.Top,
                    majorTickmarks, requiredDecimals)
                .Select(o => o.Label.CreateLabelPoint(o.Point - new Vector(0D, o.OffsetMagnitude), o.Position))
                .ExceptNulls()
                .Pipe(PlotArrangeMap.Create);

            arrangeMap = arrangeMap.Merge(pointMapElements);
            
            arrangeMap = ArrangeAxis(space, topAxis, space.Bounds.Top, Dratanor.Elements.Primitives.Position.Top,
                arrangeMap);
        }

        return arrangeMap;
    }

    /// <summary>
    /// Tick from y running 3 units toward smaller y (upward).
    /// </summary>
    private static TickLine CreateTickLabelX(double x, double y)
    {
        var lineStart = new Point(x, y);
        var lineEnd = new Point(x, y - 3);

        return new TickLine(lineStart, lineEnd);
    }

    /// <summary>
    /// Tick from y running 3 units toward larger y (downward).
    /// </summary>
    private static TickLine CreateTickmarkUpX(double x, double y)
    {
        var lineStart = new Point(x, y);
        var lineEnd = new Point(x, y + 3D);

        return new TickLine(lineStart, lineEnd);
    }

    /// <summary>
    /// Tick spanning 3 units on both sides of y.
    /// </summary>
    private static TickLine CreateTickCross(double x, double y)
    {
        var lineStart = new Point(x, y - 3D);
        var lineEnd = new Point(x, y + 3D);

        return new TickLine(lineStart, lineEnd);
    }

    private readonly struct TickLine
    {
        public readonly Point TickStart;
        public readonly Point TickEnd;

        public TickLine(Point start, Point end)
        {
            TickStart = start;
            TickEnd = end;
        }
    }

    /// <summary>
    /// Label anchored at the axis edge, with the side it sits on and how far it is pushed from the
    /// axis.
    /// </summary>
    private record TickLabel(ChartLabel Label, Point Point, LabelPosition Position, double OffsetMagnitude);

    /// <summary>
    /// Returns null when the placement is none or when OnlyEndpoints is set and this tick is not an
    /// endpoint. It throws for any other placement type, and for an outside placement on a side
    /// other than Top or Bottom.
    /// </summary>
    private static TickLabel? CreateLabel(double x, double y, bool endpoint, ChartLabel label,
        double offsetMagnitude, Dratanor.Elements.Primitives.Position position)
    {
        LabelPosition? labelPosition = label.LabelPlacement switch
        {
            LabelPlacementNone => null,
            AxisLabelPlacementOutside { OnlyEndpoints: true } when !endpoint => null,
            AxisLabelPlacementOutside => position switch
            {
                Dratanor.Elements.Primitives.Position.Top => LabelPosition.Above,
                Dratanor.Elements.Primitives.Position.Bottom => LabelPosition.Below,
                _ => throw new InvalidOperationException($"Unsupported position for label: [{position}]")
            },
            _ => throw new InvalidOperationException(
                $"Unsupported LabelPlacement for vertical axis: [{label.LabelPlacement}]"),
        };

        if (labelPosition == null)
            return null;

        return new TickLabel(label, new Point(x, y), labelPosition.Value, offsetMagnitude);
    }

    private static IEnumerable<TickLabel> CreateTickmarkLabels(IValueAxisVisual valueAxisVisual,
        IHorizontalValueAxisPlotSpace space, Dratanor.Elements.Primitives.Position position,
        ImmutableArray<Tick> tickmarks, int requiredDecimals)
    {
        // The offset is read once from the style and applied to every label of this axis.
        var offsetMagnitude = valueAxisVisual.Style.GetTickmarkOffsetMagnitude();

        for (var i = 0; i < tickmarks.Length; ++i)
        {
            var tickmark = tickmarks[i];

            // A null label from the template skips the tick entirely.
            var label = valueAxisVisual.LabelTemplate.CreateLabel(tickmark.Value, requiredDecimals);

            if (label == null)
                continue;

            // x is the tick value mapped to the plot's horizontal position, clipped; y is the edge
            // on the requested side, so all labels sit on one line.
            var (x, _) = space.HorizontalClippedPosition(tickmark.Value);
            var y = space.EdgePosition(position);

            // The first and last ticks count as endpoints, and so does a value close to zero, so
            // zero keeps its label under an endpoint-only placement; with a single tick, it is
            // both first and last.
            var endPoint = i == 0 || i == tickmarks.Length - 1 ||
                           tickmark.Value.IsCloseTo(0D); // 0 should allways have a label

            var tickLabelPoint = CreateLabel(x, y, endPoint, label, offsetMagnitude, position);

            if (tickLabelPoint is not null)
                yield return tickLabelPoint;
        }
    }

    /// <summary>
    /// The direction is chosen from style.Position rather than the side being arranged. Inside
    /// points toward larger y at Top and toward smaller y otherwise, Outside is the reverse, and
    /// Cross spans both ways.
    /// </summary>
    private static TickLine? CreateTickLine(double x, double y, ValueAxisStyle style)
    {
        switch (style.TickMarkPosition)
        {
            case TickmarkPosition.Inside:
                if (style.Position == Dratanor.Elements.Primitives.Position.Top)
                {
                    return CreateTickmarkUpX(x, y);
                }
                return CreateTickLabelX(x, y);
            case TickmarkPosition.Outside:
                if (style.Position == Dratanor.Elements.Primitives.Position.Top)
                {
                    return CreateTickLabelX(x, y);
                }
                return CreateTickmarkUpX(x, y);

            case TickmarkPosition.Cross:
                return CreateTickCross(x, y);
        }

        return null;
    }


    /// <summary>
    /// Picks the labels whose bounds count toward this axis. A category proxy takes every category
    /// label. Any other axis takes value-axis labels whose key equals its own key, which is the
    /// default value when the visual or its annotation is not a value-axis one.
    /// </summary>
    private static IEnumerable<LabelMapElement> GetAdheringLabels(IValueAxisVisual valueAxisVisual,
        IPlotArrangeMap arrangeMap)
    {
        if (valueAxisVisual is ValueCategoryAxisProxy)
        {
            return arrangeMap.OfType<LabelMapElement>()
                .Where(o => o.Element.NodePath.Current.Annotation is CategoryLabelAnnotation);
        }

        var valueAxisKey = (valueAxisVisual as ValueAxisVisual)?.Identifier.NodeKey.Current.Annotation switch
        {
            ValueAxisAnnotation annotation => annotation.ValueAxisKey,
            _ => default(ValueAxisKey?),
        };

        return arrangeMap.OfType<LabelMapElement>()
            .Where(o => o.Element.NodePath.Current.Annotation is ValueAxisLabelAnnotation annotation &&
                        annotation.ValueAxisKey == valueAxisKey);
    }

    /// <summary>
    /// Strip 10 units high on the outer side of the axis, e.g. bounds Top 100, Bottom 102 give Top
    /// 90 to 100 for the top axis and 102 to 112 for the bottom axis; any other position throws.
    /// </summary>
    private Rectangle GetPaddingRectangle(Rectangle axisBounds, Dratanor.Elements.Primitives.Position position) =>
        position switch
        {
            Dratanor.Elements.Primitives.Position.Top => new Rectangle(axisBounds.Left,
                axisBounds.Top - 10D,
                axisBounds.Width, 10D),
            Dratanor.Elements.Primitives.Position.Bottom => new Rectangle(axisBounds.Left, axisBounds.Bottom,
                axisBounds.Width, 10D),
            _ => throw new InvalidOperationException($"Unsupported position for vertical axis: [{position}]")
        };
}
