/*
 * Represents a Gantt milestone as a map element. It is a marker centred on Position, with a square
 * of side Style.Size used for collision. Rendering adds the offset to the position and picks one
 * artifact builder by the style's marker kind. Each builder uses the same fill, stroke and z-order
 * and centres its shape on the point. Some builders scale the size first, so the drawn shape can
 * be larger or smaller than the collision square.
 */
using System.Collections;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

#region ==================== Namespaces ====================
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
#endregion
public record GanttMilestoneMapElement(Point Position, GanttPlotMilestoneStyle Style, GanttProcessMilestone Milestone,
    int? ActivityIndex) :
    ICollidablePlotElement, IRenderableMapElement
{
    #region  == PROPERTIES ==
    /// <summary>
    /// Square of side Style.Size centred on Position, for example Position (50, 20) and size 10
    /// gives a box from (45, 15) to (55, 25).
    /// </summary>
    public Rectangle Bounds => new(Position.X - Style.Size / 2, Position.Y - Style.Size / 2, Style.Size, Style.Size);
    public Rectangle BoundingBox => Bounds;
    public IEnumerable<Rectangle> Primitives
    {
        get
        {
            yield return BoundingBox;
        }
    }
    #endregion

    #region  == PUBLIC METHODS ==

    /// <summary>
    /// Uses reference identity rather than record value equality.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);
    #endregion

    #region  == PRIVATE METHODS ==
    /// <summary>
    /// Marker kinds not listed below fall back to the diamond shape.
    /// </summary>
    private IRenderArtifact GetMilestoneArtifact(Point point)
    {
        int zOrder = Style.ZOrder;
        IBrush fill = Style.Fill;
        Pen stroke = Style.Stroke;
        double size = Style.Size;
        return Style.MarkerKind switch
        {
            MarkerKind.Square => RenderRectangleMilestone(point, size, zOrder, fill, stroke),
            MarkerKind.Triangle => RenderTriangleMilestone(point, size, zOrder, fill, stroke),
            MarkerKind.Circle => RenderCircleMilestone(point, size, zOrder, fill, stroke),
            MarkerKind.Star => RenderStarMilestone(point, size, zOrder, fill, stroke),
            MarkerKind.Diamond => RenderDiamondMilestone(point, size, zOrder, fill, stroke),
            _ => RenderDiamondMilestone(point, size, zOrder, fill, stroke)
        };
    }
    /// <summary>
    /// The circle's diameter equals size, inside a square whose top-left corner is point minus the
    /// radius.
    /// </summary>
    private static EllipseArtifact RenderCircleMilestone(Point point, double size, int zOrder, IBrush fill, Pen stroke)
    {
        double radius = size / 2d;

        return new EllipseArtifact(
            new Rectangle(point - new Vector(radius, radius), new Size(size, size)), zOrder, fill, stroke);
    }

    private static RectangleArtifact RenderRectangleMilestone(Point point, double size, int zOrder, IBrush fill,
        Pen stroke)
    {
        // Square drawn at 90% of size, so size 10 gives a side of 9 with its corner at point minus
        // (4.5, 4.5).
        size *= 0.9;
        double radius = size / 2d;
        return new RectangleArtifact(
            new Rectangle(point - new Vector(radius, radius), new Size(size, size)), zOrder, fill, stroke);
    }

    private static StarArtifact RenderStarMilestone(Point point, double size, int zOrder, IBrush fill, Pen stroke)
    {
        // Star drawn at 125% of size, so size 10 gives a 12.5 box offset by 6.25 on each axis.
        size *= 1.25d;
        double radius = size / 2d;
        return new StarArtifact(new Rectangle(point.X - radius, point.Y - radius, size, size), zOrder, fill, stroke);
    }

    /// <summary>
    /// Builds the triangle in local coordinates from 0 to size: apex at top centre (radius, 0),
    /// base along y = size. The three segments close the outline. The artifact is then placed at
    /// point minus the radius, so the shape's centre falls on point.
    /// </summary>
    private static PathArtifact RenderTriangleMilestone(Point point, double size, int zOrder, IBrush fill, Pen stroke)
    {
        double radius = size / 2d;
        var builder = ImmutableArray.CreateBuilder<ISegment>(3);
        builder.Add(new LineSegment(new Point(radius, 0), new Point(size, size)));
        builder.Add(new LineSegment(new Point(size, size), new Point(0, size)));
        builder.Add(new LineSegment(new Point(0, size), new Point(radius, 0)));
        ImmutableArray<Figure> figures = 
            [new Figure(true, true, builder.MoveToImmutable())];
        var geometry = new PathGeometry(FillRule.Nonzero, figures, size, size);
        return PathArtifact.Create(point - new Vector(radius, radius),
            zOrder, fill, stroke, geometry);
    }

    private static PathArtifact RenderDiamondMilestone(Point point, double size, int zOrder, IBrush fill, Pen stroke)
    {
        // Diamond drawn at 114% of size. Its four vertices are the edge midpoints of that square,
        // so size 10 gives a box 11.4 wide with vertices 5.7 from each corner.
        size *= 1.14;
        double radius = size / 2d;
        var builder = ImmutableArray.CreateBuilder<ISegment>(4);
        builder.Add(new LineSegment(new Point(radius, 0), new Point(size, radius)));
        builder.Add(new LineSegment(new Point(size, radius), new Point(radius, size)));
        builder.Add(new LineSegment(new Point(radius, size), new Point(0, radius)));
        builder.Add(new LineSegment(new Point(0, radius), new Point(radius, 0)));
        ImmutableArray<Figure> figures = 
            [new Figure(true, true, builder.MoveToImmutable())];
        var geometry = new PathGeometry(FillRule.Nonzero, figures, size, size);
        return PathArtifact.Create(point - new Vector(radius, radius), zOrder, fill,
            stroke, geometry);
    }

    #endregion

    #region Implementation of IRenderableMapElement

    /// <summary>
    /// Only the position is moved by the offset; the builder centres the shape on the result.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        yield return GetMilestoneArtifact(Position+offset);
    }

    #endregion
}
