/*
 * Represents one scatter bubble in the plot map, keeping both its full bounds and the part that
 * falls inside the plot space, and draws it as a path clipped to that part. Create intersects the
 * bubble with the space bounds, and Bounds, BoundingBox and Primitives all expose that
 * intersection for collisions and rendering. Render passes the intersection and the full bubble to
 * RenderClipped. RenderClipped walks the circle clockwise and replaces each stretch that crosses a
 * rectangle edge with a straight line along that edge. IsSame identifies elements by their node
 * key instance.
 */
using Vector = Dratanor.Library.Geometry.Vector;
using System.Collections.Immutable;
using System.Numerics;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ScatterPointMapElement : IRenderableMapElement, ICollidablePlotElement
{
    private readonly Rectangle _spaceBounds;
    
    private ScatterPointMapElement(Rectangle gizmoBounds, Rectangle bounds, Rectangle spaceBounds, ScatterPlotElementStyle style, ISyntaxNodePath nodeKey)
    {
        BubbleBounds = gizmoBounds;
        IntersectedBounds = bounds;
        _spaceBounds = spaceBounds;
        NodeKey = nodeKey;
        Style = style;
    }
    
    /// <summary>
    /// The bubble keeps its unclipped bounds in BubbleBounds so the clipped outline can still be
    /// drawn with the full radius.
    /// </summary>
    public static ScatterPointMapElement Create(ScatterPlotComponent.ScatterSeriesData data, Rectangle spaceBounds)
    {
        var gizmoBounds = data.Bounds.ValidateArgument();
        var bounds = gizmoBounds.Intersect(spaceBounds);

        return new ScatterPointMapElement(gizmoBounds, bounds, spaceBounds, data.Style, data.NodeKey);
    }


    public Rectangle IntersectedBounds { get; }
    public Rectangle Bounds => IntersectedBounds;
    public Rectangle BoundingBox => Bounds;
    public Rectangle BubbleBounds { get; }
    public ISyntaxNodePath NodeKey { get; }
    public ScatterPlotElementStyle Style { get; }
    
    public IEnumerable<Rectangle> Primitives 
    {
        get 
        {
            yield return Bounds;
        }
    }

    /// <summary>
    /// Picks the angle where the outline walk begins. When the right edge cuts the circle, the walk
    /// starts at rightAngle, the lower end of that cut, so it finishes on the right chord.
    /// Otherwise it starts where the circle meets the bottom or top edge, according to the tests
    /// below, or at 0, pointing right, if neither applies.
    /// </summary>
    private static double FindStartAngle(double rightAngle, double radius, Point center, Rectangle intersection, Point offsetPoint)
    {
        if (rightAngle > 0.01)
        {
            return rightAngle;
        }
        
        if (center.Y + offsetPoint.Y > intersection.Bottom)
        {
            var bottomAngle = Math.Acos(Math.Min(1, (center.Y - intersection.Bottom) / radius));
            return - Math.PI / 2 + bottomAngle;
        }
        
        if (center.Y + offsetPoint.Y < intersection.Top)
        {
            var topAngle = Math.Acos(Math.Min(1, (intersection.Top - center.Y) / radius));
            return Math.PI / 2 - topAngle;
        }

        return 0d;
    }

    private static PathArtifact RenderClipped(Rectangle intersection, Rectangle bubbleBounds, ScatterPlotElementStyle style,
        Vector pageObjectOffset)
    {
        // The radius comes from the width alone, so the outline is a circle even if the bubble
        // bounds are not square.
        var origin = bubbleBounds.Center;
        var radius = bubbleBounds.Width / 2;

        // offsetPoint is the circle's center in the path's local space, whose origin is the
        // intersection's top-left corner.
        var offsetPoint = Point.Zero + (origin - intersection.Point);

        // Each angle is half the arc cut off by one edge: acos of the center-to-edge distance over
        // the radius. Math.Min clamps an edge at or beyond the radius to acos(1) = 0, meaning no
        // cut. With radius 10 and the right edge 4 from the center, rightAngle is acos(0.4), about
        // 1.16 rad, so the circle crosses that edge at ±1.16.
        var leftAngle = Math.Acos(Math.Min(1, (origin.X - intersection.Left) / radius));
        var topAngle = Math.Acos(Math.Min(1, (origin.Y - intersection.Top) / radius));
        var rightAngle = Math.Acos(Math.Min(1, (intersection.Right - origin.X) / radius));
        var bottomAngle = Math.Acos(Math.Min(1, (intersection.Bottom - origin.Y) / radius));

        var builder = ImmutableArray.CreateBuilder<ISegment>();

        // Angles are measured from +X with Y pointing down, so a growing angle moves clockwise:
        // bottom is π/2, left π, top 3π/2 and right 2π. The sections run in that order so
        // startAngle only increases, and endAngle marks one full turn.
        var startAngle = FindStartAngle(rightAngle, radius, origin, intersection, offsetPoint);
        var endAngle = startAngle + 2 * Math.PI;

        // render from angle right to angle bottom
        if (bottomAngle > 0.01)
        {
            // Cuts of 0.01 rad or less are ignored. For a bottom cut, the path arcs from the
            // current start to where the circle meets the bottom edge, then follows the chord
            // along that edge; thisEnd is where the circle leaves the edge.
            var center = Math.PI / 2;
            var thisEnd = center + bottomAngle;
            var arcStart = offsetPoint + new Vector(-Math.Sin(bottomAngle), Math.Cos(bottomAngle)) * radius;
            var arcEnd = offsetPoint + new Vector(Math.Sin(bottomAngle), Math.Cos(bottomAngle)) * radius;
            var thisStart = offsetPoint + new Vector(Math.Cos(startAngle), Math.Sin(startAngle)) * radius;
            
            // Keeping the chord end at X ≥ 0 stops it leaving the local rectangle when the left
            // edge also cuts near that corner.
            arcStart = new Point(Math.Max(arcStart.X, 0), arcStart.Y);
            
            // If the previous cut already passed the start of this one, the two chords meet at a
            // corner, so only a line is added and no arc.
            if (center - bottomAngle < startAngle)
            {
                builder.Add(new LineSegment(new Point(thisStart.X, arcEnd.Y), arcStart));
            }
            else
            {
                var sweepAngle = center - bottomAngle - startAngle;
                // Arcs run clockwise, with the large-arc flag set when the sweep exceeds π, so the
                // longer of the two possible arcs is picked.
                builder.Add(new ArcSegment(thisStart, arcEnd, new Size(radius, radius), sweepAngle, SweepDirection.Clockwise, sweepAngle > Math.PI));
                builder.Add(new LineSegment(arcEnd, arcStart));
            }

            // Later sections continue from where the circle leaves this edge.
            startAngle = thisEnd;
        }

        // 3
        if (leftAngle > 0.01)
        {
            // The left cut is handled the same way around angle π, with the chord end kept at Y ≥
            // 0 for a top-left corner.
            var center = 1 * Math.PI;
            var thisEnd = center + leftAngle;
            var arcStart =
                offsetPoint + new Vector(-Math.Cos(leftAngle), Math.Sin(leftAngle)) * radius;
            var arcMid =
                offsetPoint + new Vector(-Math.Cos(leftAngle), -Math.Sin(leftAngle)) * radius;
            var thisStart = offsetPoint + new Vector(Math.Cos(startAngle), Math.Sin(startAngle)) * radius;

            arcMid = new Point(arcMid.X, Math.Max(arcMid.Y, 0));
            
            if (center - leftAngle < startAngle)
            {
                builder.Add(new LineSegment(new Point(arcStart.X, thisStart.Y), arcMid));
            }
            else
            {
                var sweepAngle = center - leftAngle - startAngle;
                builder.Add(new ArcSegment(thisStart, arcStart, new Size(radius, radius), sweepAngle, SweepDirection.Clockwise, sweepAngle > Math.PI));
                builder.Add(new LineSegment(arcStart, arcMid));
            }

            startAngle = thisEnd;
        }

        // 4
        if (topAngle > 0.01)
        {
            // The top cut is centered on 3π/2, and its chord end is capped at the intersection's
            // width for a top-right corner.
            var center = 3.0 / 2.0 * Math.PI;
            var thisEnd = center + topAngle;
            var arcStart =
                offsetPoint + new Vector(-Math.Sin(topAngle), -Math.Cos(topAngle)) * radius;
            var arcMid =
                offsetPoint + new Vector(Math.Sin(topAngle), -Math.Cos(topAngle)) * radius;
            var thisStart = offsetPoint + new Vector(Math.Cos(startAngle), Math.Sin(startAngle)) * radius;

            arcMid = new Point(Math.Min(arcMid.X, intersection.Width), arcMid.Y);

            if (center - topAngle < startAngle)
            {
                builder.Add(new LineSegment(new Point(thisStart.X, arcStart.Y), arcMid));
            }
            else
            {
                var sweepAngle = center - topAngle - startAngle;
                builder.Add(new ArcSegment(thisStart, arcStart, new Size(radius, radius), sweepAngle, SweepDirection.Clockwise, sweepAngle > Math.PI));
                builder.Add(new LineSegment(arcStart, arcMid));
            }

            startAngle = thisEnd;
        }

        // 1
        if (rightAngle > 0.01)
        {
            // The right cut is centered on 2π, and its chord end is capped at the intersection's
            // height. Because the walk started at rightAngle, this chord is the last edge piece.
            var center = 2 * Math.PI;
            var thisEnd = center + rightAngle;
            var arcStart = offsetPoint + new Vector(Math.Cos(rightAngle), Math.Sin(rightAngle)) * radius;
            var arcEnd =
                offsetPoint + new Vector(Math.Cos(rightAngle), -Math.Sin(rightAngle)) * radius;
            var thisStart = offsetPoint + new Vector(Math.Cos(startAngle), Math.Sin(startAngle)) * radius;
            
            arcStart = new Point(arcStart.X, Math.Min(arcStart.Y, intersection.Height));
                
            if (center - rightAngle < startAngle)
            {
                builder.Add(new LineSegment(new Point(arcEnd.X, thisStart.Y), arcStart));
            }
            else
            {
                var sweepAngle = center - rightAngle - startAngle;
                builder.Add(new ArcSegment(thisStart, arcEnd, new Size(radius, radius), sweepAngle, SweepDirection.Clockwise, sweepAngle > Math.PI));
                builder.Add(new LineSegment(arcEnd, arcStart));
            }

            startAngle = thisEnd;
        }

        // Whatever is left of the turn after the cuts is closed with one arc up to endAngle; once
        // the right cut is drawn, endAngle has been reached and nothing is added. An uncut circle
        // gets a single arc sweeping the full 2π from 0.
        if (!startAngle.IsGreaterThanOrCloseTo(endAngle))
        {
            var start = offsetPoint + new Vector(Math.Cos(startAngle), Math.Sin(startAngle)) * radius;
            var end = offsetPoint + new Vector(Math.Cos(endAngle), Math.Sin(endAngle)) * radius;
            var sweepAngle = endAngle - startAngle;

            var arc = new ArcSegment(start, end, new Size(radius, radius), sweepAngle, SweepDirection.Clockwise, sweepAngle > Math.PI);
            builder.Add(arc);
        }

        // The figure is closed and filled even-odd, and the geometry is sized to the intersection
        // so it matches the clipped area.
        var figures = ImmutableArray.Create(new Figure(true, true, builder.ToImmutable()));
        var geometry = new PathGeometry(FillRule.EvenOdd, figures, intersection.Width, intersection.Height);

        // The path sits at the intersection's top-left corner shifted by the caller's offset,
        // filled with the style background and outlined with the style border.
        return new PathArtifact(intersection.Point + pageObjectOffset, 1, style.ZOrder,
            new SolidColorBrush(style.Background), Line.Solid,
            Pen.Create(style.BorderColor, style.BorderThickness), geometry, LineCap.Flat, LineCap.Flat, null);
    }

    /// <summary>
    /// Only the very same NodeKey instance counts as a match; equal but distinct keys do not.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other)
    {
        return other is ScatterPointMapElement o && ReferenceEquals(o.NodeKey, NodeKey);
    }

    /// <summary>
    /// The artifact is clipped to Bounds, the intersection computed in Create.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        yield return RenderClipped(Bounds, BubbleBounds, Style, offset);
    }
}
