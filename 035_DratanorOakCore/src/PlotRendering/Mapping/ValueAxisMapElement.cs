/*
 * Represents a value axis as a plot map element that holds its precomputed endpoints, bounds and
 * direction, and turns them into line artifacts when rendered. Styling is read from
 * ValueAxisVisual.Style on each Render call, so the thickness, color and z-order used are whatever
 * the visual holds at that moment. When the axis carries a break, Render asks AxisBreakModule for
 * the break geometry, splits the axis line around it and draws the break marks above it. Otherwise
 * one line spans MinPoint to MaxPoint.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Generic;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using ChartDirection = Dratanor.Oak.Core.Plotting.ChartDirection;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class ValueAxisMapElement : IAxisMapElement
{
    private readonly Position _position;

    public ValueAxisMapElement(IValueAxis valueAxis, IValueAxisVisual valueAxisVisual, double x, double y, double origin, Point minPoint, Point maxPoint, Rectangle bounds, ChartDirection chartDirection, Position position)
    {
        ValueAxis = valueAxis;
        ValueAxisVisual = valueAxisVisual;
        X = x;
        Y = y;
        Origin = origin;
        // Endpoints and bounds are validated once here, so Render can add the offset to them
        // without further checks.
        MinPoint = minPoint.ValidateArgument(nameof(minPoint));
        MaxPoint = maxPoint.ValidateArgument(nameof(maxPoint));
        Bounds = bounds.ValidateArgument();
        ChartDirection = chartDirection;
        _position = position;
    }

    /// <summary>
    /// Exposed through the interface as the general axis visual, while the public property keeps
    /// the value-axis type.
    /// </summary>
    IAxisVisual IAxisMapElement.AxisVisual => ValueAxisVisual;

    public ChartLabel AxisTitle => ValueAxisVisual.AxisTitle;

    public Rectangle BoundingBox => Bounds;

    public Rectangle Bounds { get; }

    public ChartDirection ChartDirection { get; }

    public double LineThickness => ValueAxisVisual.Style.LineThickness;

    /// <summary>
    /// Any thickness at or below zero counts as hidden, so a negative thickness is treated the same
    /// as zero.
    /// </summary>
    public bool LineVisible => LineThickness > 0;

    public Point MaxPoint { get; }

    public Point MinPoint { get; }

    public double Origin { get; }

    public Position Position { get { return _position; } }

    /// <summary>
    /// Yields no rectangles, so the axis adds nothing to collision checks even though it has
    /// Bounds.
    /// </summary>
    public IEnumerable<Rectangle> Primitives => [];

    public IValueAxis ValueAxis { get; }

    public IValueAxisVisual ValueAxisVisual { get; }

    public double X { get; }

    public double Y { get; }

    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        ValueAxisStyle styling = ValueAxisVisual.Style;
        var zOrder = styling.ZOrder;
        var axisBreak = ValueAxis.AxisBreak;
        Line lineStyle = Line.Solid;

        // The split path runs only when a break exists and the thickness is not near zero. A
        // zero-thickness axis with a break falls to the single-line branch instead.
        if (axisBreak is not null && !styling.LineThickness.IsCloseTo(0))
        {
            // The offset goes into the break geometry, so the break points come back already
            // shifted, while MinPoint and MaxPoint still need the offset added below.
            var plotBreak = AxisBreakModule.GetPlotBreakGeometry(axisBreak.Value, offset, ChartDirection, ValueAxis, X, Y, Origin);

            var lowerPoint = plotBreak.LowerCenter();
            var upperPoint = plotBreak.UpperCenter();

            // Two segments replace the single line: MinPoint to the lower center of the break,
            // then the upper center to MaxPoint. The gap between them is left empty.
            yield return new LineArtifact(MinPoint + offset, lowerPoint, zOrder, lineStyle, styling.LineThickness, styling.LineColor);

            yield return new LineArtifact(upperPoint, MaxPoint + offset, zOrder, lineStyle, styling.LineThickness, styling.LineColor);

            var (ls, le) = plotBreak.LowerLine();
            var (us, ue) = plotBreak.UpperLine();

            // Break marks use zOrder + 1 so they draw above the axis segments, and they take their
            // thickness from LineBreakStyle with flat caps at both ends.
            yield return new LineArtifact(ls, le, zOrder + 1, lineStyle, styling.LineBreakStyle.LineThickness, styling.LineColor, LineCap.Flat, LineCap.Flat);
            yield return new LineArtifact(us, ue, zOrder + 1, lineStyle, styling.LineBreakStyle.LineThickness, styling.LineColor, LineCap.Flat, LineCap.Flat);
        }
        else
        {
            yield return new LineArtifact(MinPoint + offset, MaxPoint + offset, styling.ZOrder, lineStyle, styling.LineThickness, styling.LineColor, LineCap.Flat, LineCap.Flat);
        }
    }
}
