/*
 * Turns one radar series run into filled and outlined render artifacts, split into per-data-point
 * pieces that each use their own style or the series defaults. An open run is filled as a fan from
 * the center point, so its bounds include the center; a closed run uses its vertices alone. Both
 * are cut to the clip boundary when one is given. Render yields fill paths, then outline paths,
 * then optional clipping-axis figures, all positioned from the same bounding box corner plus the
 * render offset.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;
using System.Collections.Immutable;
using Grunt.Chromatics;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

internal static class RadarSeriesGeometry
{
    public static (ImmutableArray<Point> ClippedFill, ImmutableArray<ImmutableArray<Point>> ClippedOutline)
        ClipRun(
            ImmutableArray<Point> vertices,
            Point center,
            bool isClosedRun,
            ImmutableArray<Point> clipBoundary)
    {
        // An open run is closed through the center: vertices A, B, C become the fill polygon
        // center, A, B, C, while the outline keeps only the segments between real vertices.
        var fillSource = isClosedRun
            ? vertices
            : [center, .. vertices];

        var clippedFill = RadarGeometryModule.ClipClosedPolygon(fillSource, clipBoundary);
        var clippedOutline = RadarGeometryModule.ClipOpenPolyline(GetOutlineSegments(vertices, isClosedRun), clipBoundary, isClosedRun);
        return (clippedFill, clippedOutline);
    }

    public static ImmutableArray<(Point From, Point To)> GetOutlineSegments(
        ImmutableArray<Point> vertices,
        bool isClosedRun)
    {
        // A closed run with n vertices gets n segments, including the wrap back to the first; an
        // open run gets n - 1. The builder is sized to exactly this count, which MoveToImmutable
        // requires, and the capacity is floored at zero for an empty open run.
        var count = isClosedRun
            ? vertices.Length
            : vertices.Length - 1;
        var builder = ImmutableArray.CreateBuilder<(Point From, Point To)>(Math.Max(count, 0));

        int i = 0;
        for (; i < vertices.Length - 1; i++)
            builder.Add((vertices[i], vertices[i + 1]));
        // For a closed run A, B, C the loop adds (A,B) and (B,C), and this step adds (C,A). A
        // single-vertex closed run gets one zero-length segment.
        if (i < count)
            builder.Add((vertices[i], vertices[0]));

        return builder.MoveToImmutable();
    }
}

/// <inheritdoc cref="IRenderableMapElement"/>
public sealed class RadarSeriesMapElement : IRenderableMapElement
{
    public RadarSeriesMapElement(
        ImmutableArray<Point> vertices,
        ImmutableArray<RadarDataPoint> dataPoints,
        Point center,
        bool isClosedRun,
        Color fillColor,
        Color outlineColor,
        double outlineThickness,
        Line outlineLine,
        ImmutableArray<Point> clipBoundary,
        int zOrder = 0,
        ImmutableArray<RadarWebFigure> clippingFigures = default,
        ClippingAxisStyle? clippingStyle = null)
    {
        // PieceStyles yields one entry per data point and is used alongside the vertices, so the
        // two counts must match.
        if (dataPoints.Length != vertices.Length)
            throw new ArgumentException("Must have exactly one data point per vertex", nameof(dataPoints));

        Vertices = vertices;
        DataPoints = dataPoints;
        Center = center;
        IsClosedRun = isClosedRun;
        FillColor = fillColor;
        OutlineColor = outlineColor;
        OutlineThickness = outlineThickness;
        OutlineLine = outlineLine;
        ClipBoundary = clipBoundary;
        ZOrder = zOrder;
        // A default array is replaced by an empty one so Render can enumerate it without throwing.
        ClippingFigures = clippingFigures.IsDefault ? ImmutableArray<RadarWebFigure>.Empty : clippingFigures;
        ClippingStyle = clippingStyle;
    }

    public Point Center { get; }
    public ImmutableArray<Point> ClipBoundary { get; }
    public ImmutableArray<RadarWebFigure> ClippingFigures { get; }
    public ClippingAxisStyle? ClippingStyle { get; }
    public ImmutableArray<RadarDataPoint> DataPoints { get; }
    public Color FillColor { get; }
    public bool IsClosedRun { get; }
    public Color OutlineColor { get; }
    public Line OutlineLine { get; }
    public double OutlineThickness { get; }
    public ImmutableArray<Point> Vertices { get; }
    public int ZOrder { get; }
    private const double c_boundsMargin = 0.01;

    public Rectangle BoundingBox
    {
        get
        {
            // An open run's fill reaches the center, so the center is included in the extent.
            var outlinePoints = IsClosedRun ? Vertices : Vertices.Add(Center);
            var outlineRect = Rectangle.From(outlinePoints.AsSpan());
            if (ClipBoundary.IsEmpty)
                return outlineRect;

            return IntersectBounds(outlineRect, Rectangle.From(ClipBoundary.AsSpan()));
        }
    }

    /// <summary>
    /// Returns the overlap of the two rectangles widened by c_boundsMargin on every side, or b
    /// unchanged when they do not overlap. Example: a spanning 0..10 and b spanning 5..20 on both
    /// axes overlap at 5..10, which becomes a rectangle at 4.99 with size 5.02.
    /// </summary>
    private static Rectangle IntersectBounds(Rectangle a, Rectangle b)
    {
        var left = Math.Max(a.Left, b.Left);
        var top = Math.Max(a.Top, b.Top);
        var right = Math.Min(a.Right, b.Right);
        var bottom = Math.Min(a.Bottom, b.Bottom);

        if (right < left || bottom < top)
            return b;

        return new Rectangle(left - c_boundsMargin, top - c_boundsMargin, right - left + c_boundsMargin * 2, bottom - top + c_boundsMargin * 2);
    }

    /// <inheritdoc />
    public Rectangle Bounds => BoundingBox;

    /// <inheritdoc />
    public IEnumerable<Rectangle> Primitives
    {
        get { yield return BoundingBox; }
    }

    public bool IsSame(ICollidablePlotElement other) => other == this;

    public ImmutableArray<RadarPieceStyle> PieceStyles
    {
        get
        {
            var builder = ImmutableArray.CreateBuilder<RadarPieceStyle>(DataPoints.Length);
            foreach (var point in DataPoints)
            {
                // A data point styled with RadarPlotElementStyle supplies its piece's fill and
                // line settings. Any other style falls back to the series colors, thickness and
                // line.
                builder.Add(point.Style is RadarPlotElementStyle pieceStyle
                    ? new RadarPieceStyle(pieceStyle.Fill, pieceStyle.LineColor, pieceStyle.LineThickness, pieceStyle.LineDashStyle)
                    : new RadarPieceStyle(FillColor, OutlineColor, OutlineThickness, OutlineLine));
            }

            return builder.MoveToImmutable();
        }
    }

    /// <inheritdoc />
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        var vertices = Vertices;
        if (vertices.Length < 2)
            yield break;

        var bounds = BoundingBox;
        var origin = bounds.Point + offset;
        var pieceStyles = PieceStyles;

        foreach (var piece in RadarCategoryGeometry.CreateFillPieces(Vertices, Center, IsClosedRun, pieceStyles, ClipBoundary))
        {
            // Clipping can leave a piece with fewer than three points, which cannot enclose an
            // area, so that piece is skipped.
            if (piece.ClippedPolygon.Length < 3)
                continue;

            var path = RadarGeometryHelper.BuildClosedPolygon(piece.ClippedPolygon, bounds, isClosed: true);
            yield return PathArtifact.Create(origin, ZOrder, new SolidColorBrush(piece.Fill), Pen.None, path);
        }

        foreach (var piece in RadarCategoryGeometry.CreateOutlinePieces(Vertices, IsClosedRun, pieceStyles, ClipBoundary))
        {
            if (piece.ClippedFigures.IsEmpty)
                continue;

            var path = RadarGeometryHelper.BuildOpenFigures(piece.ClippedFigures, bounds);
            yield return new PathArtifact(origin, 1d, ZOrder, new SolidColorBrush(Colors.Transparent), piece.Line, Pen.Create(piece.Color, piece.Thickness), path);
        }

        // Clipping figures are drawn only when a style is set and its line thickness is positive.
        if (ClippingStyle is not { LineThickness: > 0 } axisStyle)
            yield break;

        var pen = Pen.Create(axisStyle.LineColor, axisStyle.LineThickness);
        foreach (var figure in ClippingFigures)
        {
            // Figures with fewer than two points, or ones RadarClippingLineMapElement.IsPoint
            // flags, are skipped.
            if (figure.Points.Length < 2 || RadarClippingLineMapElement.IsPoint(figure))
                continue;

            var path = figure.IsClosed
                ? RadarGeometryHelper.BuildClosedPolygon(figure.Points, bounds)
                : RadarGeometryHelper.BuildOpenFigures([figure.Points], bounds);
            yield return new PathArtifact(origin, 1d, ZOrder, new SolidColorBrush(Colors.Transparent), axisStyle.Line, pen, path);
        }
    }
}
