/*
 * Describes a clipping axis drawn between two points as a map element that can be collided with
 * and rendered. The constructor fixes the geometry and computes the bounding box once, and Render
 * turns the style into up to four artifacts: an end marker per end, the axis line and a
 * transparent hit rectangle. MarkerSize, derived from the line thickness, sizes both the bounding
 * box and the markers.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>Represents a Clipping axis map element.</summary>
public sealed class ClippingAxisMapElement : IRenderableMapElement
{
    private const double c_markerSize = 5;

    public ClippingAxisMapElement(
        Point start, Point end, double nearAxisThickness, double farAxisThickness, ClippingAxisStyle style)
    {
        Start = start;
        End = end;
        FarAxisThickness = farAxisThickness;
        ClippingAxisStyle = style;
        NearAxisThickness = nearAxisThickness;
        // This must stay last because CalculateBoundingBox reads Start, End, both thicknesses and
        // the style, which would still hold defaults if it ran earlier.
        BoundingBox = CalculateBoundingBox();
    }

    public Rectangle BoundingBox { get; }

    public Rectangle Bounds => BoundingBox;

    public ClippingAxisStyle ClippingAxisStyle { get; }

    public Point End { get; }
    public double FarAxisThickness { get; }

    public double NearAxisThickness { get; }

    /// <summary>
    /// Collision checks see the element only as its bounding rectangle, not as the thin line
    /// itself.
    /// </summary>
    public IEnumerable<Rectangle> Primitives
    {
        get { yield return BoundingBox; }
    }

    public Point Start { get; }

    /// <summary>
    /// Grows the marker by half of each unit of line thickness above 1, and treats a near-zero
    /// thickness as 1. For example, thickness 3 gives 5 * (1 + (3 - 1) / 2) = 10, and thickness 0
    /// or 1 gives 5.
    /// </summary>
    private double MarkerSize => c_markerSize * (1 + ((ClippingAxisStyle.LineThickness.IsCloseTo(0)
            ? 1
            : ClippingAxisStyle.LineThickness) - 1)
        / 2);

    /// <summary>
    /// Collects both endpoints and, for each end with a positive thickness, the four corners of a
    /// marker-sized square centred on it, then returns the rectangle enclosing them all.
    /// </summary>
    private Rectangle CalculateBoundingBox()
    {
        var pointCount = 2;
        Span<Point> points = stackalloc Point[10]; // start, end, plus up to two bounding boxes of 4 points each

        points[0] = Start;
        points[1] = End;
        Size markerSize = new(MarkerSize, MarkerSize);
        if (NearAxisThickness > 0)
        {
            Rectangle.CenteredOn(Start, markerSize).WritePoints(points.Slice(pointCount, 4));
            pointCount += 4;
        }

        if (FarAxisThickness > 0)
        {
            Rectangle.CenteredOn(End, markerSize).WritePoints(points.Slice(pointCount, 4));
            pointCount += 4;
        }

        return Rectangle.From(points[..pointCount]);
    }

    /// <summary>
    /// This is a reference comparison, so two axes with equal geometry and style still count as
    /// different elements.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other) => other == this;

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        Size size = new(MarkerSize, MarkerSize);

        // Each marker depends on the thickness at its own end, so an axis can show one marker,
        // both or none.
        if (ClippingAxisStyle.ShowMarker && !NearAxisThickness.IsCloseTo(0))
        {
            yield return new EllipseArtifact(Rectangle.CenteredOn(Start, size).Offset(offset), ClippingAxisStyle.ZOrder,
                new SolidColorBrush(ClippingAxisStyle.LineColor), Pen.None, null);
        }

        if (ClippingAxisStyle.ShowMarker && !FarAxisThickness.IsCloseTo(0))
        {
            yield return new EllipseArtifact(Rectangle.CenteredOn(End, size).Offset(offset), ClippingAxisStyle.ZOrder,
                new SolidColorBrush(ClippingAxisStyle.LineColor), Pen.None, null);
        }

        if (!ClippingAxisStyle.LineThickness.IsCloseTo(0))
        {
            yield return new LineArtifact(Start + offset, End + offset, ClippingAxisStyle.ZOrder, ClippingAxisStyle.Line,
                ClippingAxisStyle.LineThickness, ClippingAxisStyle.LineColor, LineCap.Flat, LineCap.Flat);
        }

        // The transparent rectangle draws nothing visible, but it carries the gizmo source over
        // the whole bounding box, markers included.
        if (ClippingAxisStyle.NodePath is not null)
        {
            ClippingLineGizmoSource gizmoSource = new(this);
            yield return new RectangleArtifact(BoundingBox.Offset(offset),
                ClippingAxisStyle.ZOrder, new SolidColorBrush(Colors.Transparent), Pen.None,
                gizmoSource);
        }
    }
}
