/*
 * Holds a clipping line between Start and End, with optional round markers at either end whose
 * size grows with the style's line thickness. The constructor stores the geometry and then
 * computes BoundingBox over the line ends and the marker squares. Render yields the markers and
 * the line as the style and the two axis thicknesses allow.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Elements;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Grunt.Chromatics;
using Dratanor.Library.Extensions;
using Dratanor.Elements.Artifacts;
namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class ClippingLineMapElement : IRenderableMapElement, ICollidablePlotElement
{
    private const double c_markerSize = 5f;

    public ClippingLineMapElement(Point start, Point end, double nearAxisThickness, double farAxisThickness, ClippingAxisStyle style)
    {
        Start = start;
        End = end;
        FarAxisThickness = farAxisThickness;
        ClippingAxisStyle = style;
        NearAxisThickness = nearAxisThickness;

        // Must run after every assignment above, because it reads Start, End, both thicknesses
        // and, through MarkerSize, the style.
        this.BoundingBox = CalculateBoundingBox();
        // Bounds stays empty; the element's extent lives in BoundingBox, which is also the single
        // rectangle Primitives yields.
        this.Bounds = Rectangle.Empty;
    }

    public Rectangle BoundingBox { get; }
    public Rectangle Bounds { get; }
    public ClippingAxisStyle ClippingAxisStyle { get; }

    public ISyntaxNodePath NodePath => ClippingAxisStyle.NodePath;

    public Point End { get; }

    public double FarAxisThickness { get; }

    public double NearAxisThickness { get; }
    public IEnumerable<Rectangle> Primitives
    {
        get
        {
            yield return BoundingBox;
        }
    }

    public Point Start { get; }

    private double MarkerSize => CalculateMarkerSize(ClippingAxisStyle.LineThickness);

    /// <summary>
    /// Adds half the base size per unit of thickness above 1, and treats a thickness near zero as
    /// 1. Thickness 1 or 0 gives 5, thickness 3 gives 10, and thickness 0.5 gives 3.75.
    /// </summary>
    internal static double CalculateMarkerSize(double lineThickness)
    {
        return c_markerSize * (1 + ((lineThickness.IsCloseTo(0) ? 1 : lineThickness) - 1) / 2);
    }

    private Rectangle CalculateBoundingBox()
    {
        int count = 2;
        // Holds the two line ends plus four corners per marker, the most this method writes.
        Span<Point> corners = stackalloc Point[10];
        corners[0] = Start;
        corners[1] = End;
        Size markerSize = new Size(MarkerSize, MarkerSize);

        // Marker corners are added whenever the thickness is positive, whether or not ShowMarker
        // is set.
        if (NearAxisThickness > 0)
        {
            Rectangle.CenteredOn(Start, markerSize).WritePoints(corners.Slice(count, 4));
            count += 4;
        }

        if (FarAxisThickness > 0)
        {
            Rectangle.CenteredOn(End, markerSize).WritePoints(corners.Slice(count, 4));
            count += 4;
        }

        return Rectangle.From(corners[..count]);
    }

    public bool IsSame(ICollidablePlotElement other) => other == this;

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        Size size = new Size(MarkerSize, MarkerSize);
        if (ClippingAxisStyle.ShowMarker && !NearAxisThickness.IsCloseTo(0))
            yield return new EllipseArtifact(Rectangle.CenteredOn(Start, size).Offset(offset), ClippingAxisStyle.ZOrder, new SolidColorBrush(ClippingAxisStyle.LineColor), Pen.Create(Colors.Transparent, 0));
        if (ClippingAxisStyle.ShowMarker && !FarAxisThickness.IsCloseTo(0))
            yield return new EllipseArtifact(Rectangle.CenteredOn(End, size).Offset(offset), ClippingAxisStyle.ZOrder, new SolidColorBrush(ClippingAxisStyle.LineColor), Pen.Create(Colors.Transparent, 0));
        // The line is skipped when its thickness is near zero, while the markers above can still
        // be drawn.
        if (!ClippingAxisStyle.LineThickness.IsCloseTo(0))
            yield return new LineArtifact(Start + offset, End + offset, ClippingAxisStyle.ZOrder, ClippingAxisStyle.Line, ClippingAxisStyle.LineThickness, ClippingAxisStyle.LineColor);
    }
}
