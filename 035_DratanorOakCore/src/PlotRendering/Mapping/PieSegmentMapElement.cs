/*
 * Represents one slice of a pie or donut chart as an immutable record that can be drawn and tested
 * for collisions. Create takes the slice's center from its bounds and stores the offset back to
 * the pie center. Render draws a plain pie wedge when the donut size is about zero. Otherwise it
 * builds a vector path whose points are relative to a square twice the radius wide.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed record PieSegmentMapElement(
    PiePlotComponent.PieStyle Style,
    double Radius,
    Point Center,
    Rectangle Bounds,
    ISyntaxNodePath NodePath,
    double StartAngle,
    double SweepAngle,
    double DonutSize,
    bool IsExploded,
    Vector SegmentCenterToPieCenter) : IRenderableMapElement, ICollidablePlotElement
{
    public static PieSegmentMapElement Create(ISyntaxNodePath nodePath,
        double startAngle,
        double sweepAngle,
        Rectangle segmentBounds,
        bool isExploded,
        PiePlotComponent.PieStyle style,
        double radius,
        Point pieCenter)
    {
        // The vector runs from the segment's bounds center to the pie center: pie center (100,100)
        // and bounds center (120,90) give (-20,10).
        var segmentCenterToPieCenter = pieCenter - segmentBounds.Center;
        return new PieSegmentMapElement(style, 
            radius,
            segmentBounds.Center,
            segmentBounds,
            nodePath, 
            startAngle, 
            sweepAngle,
            style.DonutSize, 
            isExploded,
            segmentCenterToPieCenter);
    }
    
    /// <summary>
    /// The square's side is twice the inner radius, Radius times DonutSize. Radius 50 with
    /// DonutSize 0.5 gives a 50 by 50 box, and DonutSize 0 gives a box of zero size.
    /// </summary>
    public Rectangle BoundingBox => 
        Rectangle.CenteredOn(Center, new Size(Radius * Style.DonutSize * 2, Radius * Style.DonutSize * 2));
    
    public double LeftEdgeAngle => StartAngle;
    public double RightEdgeAngle => StartAngle + SweepAngle;
    public double CenterAngle => StartAngle + SweepAngle / 2.0;
    
    public IEnumerable<Rectangle> Primitives
    {
        get
        {
            yield return BoundingBox;
        }
    }

    /// <summary>
    /// Angles are in degrees and converted to radians. Angle 0 gives (cx + r, cy) and 90 gives (cx,
    /// cy + r), so larger angles turn from +X toward +Y.
    /// </summary>
    private static Point PointFromAngle(Point center, double angle, double radius) => 
        new (center.X + Math.Cos(Math.PI * angle / 180d) * radius, center.Y + Math.Sin(Math.PI * angle / 180d) * radius);

    /// <summary>
    /// Each circle is split into two half arcs, from current to current + 180 and back, because an
    /// arc whose start and end coincide draws nothing. The outer ring runs clockwise and the inner
    /// ring counterclockwise, so under the Nonzero fill rule their windings cancel inside the hole.
    /// </summary>
    private static PathArtifact Create360DonutSegment(PiePlotComponent.PieStyle style, double current, double angle, Point relativeCenter, double radius,
        double innerRadius, Rectangle bounds)
    {
        var pt0 = PointFromAngle(relativeCenter, current, radius);
        var pt1 = PointFromAngle(relativeCenter, current + 180d, radius);
        var pt2 = PointFromAngle(relativeCenter, current + 180d, innerRadius);
        var pt3 = PointFromAngle(relativeCenter, current, innerRadius);
        
        var builder = ImmutableArray.CreateBuilder<ISegment>(6);
        
        builder.Add(new ArcSegment(pt0, pt1, new Size(radius, radius), 0, SweepDirection.Clockwise, false));
        builder.Add(new ArcSegment(pt1, pt0, new Size(radius, radius), 0, SweepDirection.Clockwise, false));
        // Joins the outer ring to the inner ring at current, so the join does not cross the hole.
        builder.Add(new LineSegment(pt0, pt3));
        builder.Add(new ArcSegment(pt3, pt2, new Size(innerRadius, innerRadius), 0, SweepDirection.Counterclockwise, false));
        builder.Add(new ArcSegment(pt2, pt3, new Size(innerRadius, innerRadius), 0, SweepDirection.Counterclockwise, false));
        builder.Add(new LineSegment(pt3, pt0));

        var figure = new Figure(true, true, builder.MoveToImmutable());
        
        var geometry = new PathGeometry(FillRule.Nonzero, ImmutableArray.Create(figure), bounds.Width, bounds.Height);

        return PathArtifact.Create(bounds.Point, style.ZOrder, new SolidColorBrush(style.Color), 
            Pen.Create(style.BorderColor, style.BorderThickness), geometry);
    }

    private static PathArtifact CreateDonutSegment(PiePlotComponent.PieStyle style, double current, double angle, double radius, Point center)
    {
        var innerRadius = radius * style.DonutSize;
        var bounds = Rectangle.CenteredOn(center, new Size(radius * 2, radius * 2));
        // Points are relative to the square's top-left corner: with radius 50, relativeCenter is
        // (50,50). PathArtifact.Create then places the geometry at bounds.Point.
        var relativeCenter = center - (Vector)bounds.Point;
        
        //Handle the 360 case and create a ring
        if (angle.IsCloseTo(360))
        {
            return Create360DonutSegment(style, current, angle, relativeCenter, radius, innerRadius, bounds);
        }
        
        // A sweep past 360 that is not close to it, such as 400, is cut to 359.999, so the end
        // point stays apart from the start.
        angle = Math.Min(angle, 359.999); //don't want it explicitly autoclosing...
        
        var pt0 = PointFromAngle(relativeCenter, current, radius);
        var pt1 = PointFromAngle(relativeCenter, current + angle, radius);
        var pt2 = PointFromAngle(relativeCenter, current + angle, innerRadius);
        var pt3 = PointFromAngle(relativeCenter, current, innerRadius);
        // The large-arc flag picks the longer of the two arcs that join the end points: a 270
        // degree sweep sets it and 90 does not. Both arcs use it because they span the same angle.
        var greaterThan180 = Math.Abs(angle) > 180d;
        var builder = ImmutableArray.CreateBuilder<ISegment>(4);
        
        // The outer arc runs clockwise to the end angle, a radial line goes in, the inner arc runs
        // back counterclockwise, and a radial line goes out to close the wedge.
        builder.Add(new ArcSegment(pt0, pt1, new Size(radius, radius), 0, SweepDirection.Clockwise, greaterThan180));
        builder.Add(new LineSegment(pt1, pt2));
        builder.Add(new ArcSegment(pt2, pt3, new Size(innerRadius, innerRadius), 0,
            SweepDirection.Counterclockwise, greaterThan180));
        builder.Add(new LineSegment(pt3, pt0));

        var figure = new Figure(true, true, builder.MoveToImmutable());

        var geometry = new PathGeometry(FillRule.Nonzero, ImmutableArray.Create(figure), bounds.Width, bounds.Height);

        return PathArtifact.Create(bounds.Point, style.ZOrder, new SolidColorBrush(style.Color), 
            Pen.Create(style.BorderColor, style.BorderThickness), geometry);
    }
    
    public bool IsSame(ICollidablePlotElement other)
    {
        // This uses record equality, so every positional value, including the style and the node
        // path, must match.
        return other is PieSegmentMapElement pieSegment && pieSegment == this;
    }

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Near-zero donut size means no hole, so a plain wedge is drawn in the offset segment
        // bounds; otherwise the ring path is built around the offset center.
        if (Style.DonutSize.IsCloseTo(0))
        {
            var bounds = Bounds.Offset(offset);
            yield return new PieArtifact(
                bounds,
                Style.ZOrder,
                new SolidColorBrush(Style.Color), 
                Pen.Create(Style.BorderColor, Style.BorderThickness),
                LeftEdgeAngle,
                LeftEdgeAngle + SweepAngle);    
        }
        else
        {
            yield return CreateDonutSegment(Style, LeftEdgeAngle, SweepAngle, Radius, Center + offset);    
        }
    }
}
