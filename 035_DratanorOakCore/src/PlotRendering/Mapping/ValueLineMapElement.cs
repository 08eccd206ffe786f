/*
 * Describes a straight value line on the plot as an immutable record that can be cut into
 * segments. Create derives the bounding rectangle from the line's thickness and picks an
 * orientation, and the shorter constructor seeds Segments with one segment from Start to End.
 * WithSegments returns copies with a new segment list. Rendering, Primitives and BoundingBox all
 * read that list through GetSegments, so they follow whatever segmentation was last applied.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed record ValueLineMapElement(Point Start, Point End, Rectangle Bounds, double Value, double Position, double Origin, int ZOrder, Color Color, Line DashStyle, double LineThickness, ISyntaxNodePath NodePath, IValueAxis ValueAxis, Position PreviewLabelPosition, Orientation Orientation, FunctionalList<LineSegment> Segments) : IRenderableMapElement, IBreakableLineMapElement
{
    /// <summary>
    /// Starts the element with a single segment covering the whole line from start to end.
    /// </summary>
    public ValueLineMapElement(Point start, Point end, Rectangle bounds, double value, double position, double origin, int zOrder, Color color, Line dashStyle, double lineThickness, ISyntaxNodePath nodePath, IValueAxis valueAxis, Position previewLabelPosition, Orientation orientation)
        : this(start, end, bounds, value, position, origin, zOrder, color, dashStyle, lineThickness, nodePath, valueAxis, previewLabelPosition, orientation, CreateSegments(start, end))
    {
    }

    public static ValueLineMapElement Create(Point start, Point end, double value, double position, double origin, int zOrder, Color color, Line dashStyle, double lineThickness, ISyntaxNodePath nodePath, IValueAxis valueAxis, Position previewLabelPosition)
    {
        var direction = (end - start).Normalized();
        // The two corners are pushed half the thickness to opposite sides of the line, so their
        // rectangle covers the stroke width. For example, a horizontal line from (0,0) to (10,0)
        // with thickness 2 gets a box 10 wide and 2 tall.
        var p2 = start + direction.ClockwiseOrthogonal() * lineThickness / 2;
        var p4 = end + direction.CounterClockwiseOrthogonal() * lineThickness / 2;

        var bounds = Rectangle.From([p2, p4]);

        Orientation orientation;
        // Only a near-zero vertical component counts as horizontal. Every other direction,
        // including diagonals, is labelled vertical.
        if (direction.Y.IsCloseTo(0))
        {
            orientation = Orientation.Horizontal;
        }
        else
        {
            orientation = Orientation.Vertical;
        }

        return new ValueLineMapElement(
            start,
            end,
            bounds,
            value,
            position,
            origin,
            zOrder,
            color,
            dashStyle,
            lineThickness,
            nodePath,
            valueAxis,
            previewLabelPosition,
            orientation
        );
    }

    /// <summary>
    /// Built from the segment rectangles rather than from Bounds, so after segmentation it covers
    /// only the remaining segments.
    /// </summary>
    public Rectangle BoundingBox => Primitives.Aggregate(Rectangle.Empty, (a, b) => b.SurroundingRectangle(a));

    /// <summary>
    /// Each segment becomes the rectangle spanned by its two endpoints, without adding the line
    /// thickness.
    /// </summary>
    public IEnumerable<Rectangle> Primitives => GetSegments().Select(o => new Rectangle(o.StartPoint, o.EndPoint));

    /// <summary>
    /// Uses record value equality, so another element with equal members counts as the same, unlike
    /// the reference checks in the other map elements here.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => this == other;

    /// <summary>
    /// Each segment is drawn as its own line artifact with the shared style, shifted by the offset.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
        => GetSegments().Select(segment => new LineArtifact(segment.StartPoint + offset, segment.EndPoint + offset, ZOrder, DashStyle, LineThickness, Color));

    public IBreakableLineMapElement WithSegments(FunctionalList<LineSegment> segments)
    {
        // An empty list restores the single full-length segment, so this method never leaves the
        // line with no segments.
        if (segments.Length == 0)
        {
            return this with
            {
                Segments = CreateSegments(Start, End)
            };
        }

        return this with
        {
            Segments = segments
        };
    }

    public FunctionalList<LineSegment> GetSegments() => Segments;

    private static FunctionalList<LineSegment> CreateSegments(Point start, Point end)
    {
        return FunctionalList.Create<LineSegment>([new LineSegment(start, end)]);
    }
}
