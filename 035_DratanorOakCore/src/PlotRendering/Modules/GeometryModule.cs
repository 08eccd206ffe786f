/*
 * Builds plot-break shapes and filled polygon paths. Each break calculator returns a
 * PlotBreakGeometry: two parallel edges, tilted by DefaultBreakTypeAngle, that straddle the centre
 * of the bounds. Its four points come out in outline order, so they can go straight into
 * PathFromPoints or PathArtifactFromPoints. Those shift the polygon so its bounding box starts at
 * the origin and return the removed offset as the top-left point. CalculateDirectionFactor is also
 * used by label placement to find where a ray from a box centre meets the box's sides.
 */
using System;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.VectorPath;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;
using Vector = Dratanor.Library.Geometry.Vector;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static partial class GeometryModule
{
    public const double DefaultPlotBreakBand = 4;
    private const double c_defaultPlotBreakMargin = 2;

    public static double DefaultBreakTypeAngle { get; } =  Math.PI / 18.0;

    /// <summary>
    /// Returns the smaller per-axis limit of |half-extent / direction component|. For half-size
    /// (10,5) and direction (0.6,0.8), x gives 16.7 and y gives 6.25, so the result is 6.25. If
    /// both components are zero, the result is infinity.
    /// </summary>
    public static double CalculateDirectionFactor(Vector sizeVector, Vector direction) 
    {
        var x = CalculateFactor(sizeVector.X, direction.X);
        var y = CalculateFactor(sizeVector.Y, direction.Y); 

        return Math.Min(x, y);
    }

    public static PlotBreakGeometry CalculateHorizontalPlotBreak(Rectangle bounds)
    {
        // Width 100: ySlide ≈ 17.36 and lower start y = CenterY + 10.68. The lower centre is then
        // at CenterY + 2 and the upper centre, DefaultPlotBreakBand lower in y, at CenterY − 2, so
        // the band is centred on CenterY.
        var ySlide = bounds.Width * Math.Sin(DefaultBreakTypeAngle);
        return new PlotBreakGeometry(new Point(bounds.Left, bounds.CenterY + ySlide / 2 + c_defaultPlotBreakMargin), new Point(bounds.Left, (bounds.CenterY + ySlide / 2 + c_defaultPlotBreakMargin) - DefaultPlotBreakBand), new Vector(bounds.Width, -ySlide));
    }

    public static PlotBreakGeometry CalculateVerticalPlotBreak(Rectangle bounds)
    {
        // Same scheme on its side: the lower centre is at x = CenterX − 2 and the upper centre at
        // CenterX + 2.
        var xSlide = bounds.Height * Math.Sin(DefaultBreakTypeAngle);
        return new PlotBreakGeometry(new Point(bounds.CenterX - xSlide / 2 - c_defaultPlotBreakMargin, bounds.Top), new Point((bounds.CenterX - xSlide / 2 - c_defaultPlotBreakMargin) + DefaultPlotBreakBand, bounds.Top), new Vector(xSlide, bounds.Height));
    }

    public static PathArtifact PathArtifactFromPoints(Vector pageObjectOffset, int zOrder, IBrush fill, params ReadOnlySpan<Point> points)
    {
        // The pen is transparent with zero width, so only the fill shows; pageObjectOffset moves
        // the box corner onto the page.
        var (topLeft, pathGeometry) = PathFromPoints(points);
        return new PathArtifact(topLeft + pageObjectOffset, 1.0, zOrder, fill, Line.Solid, Pen.Create(Colors.Transparent, 0), pathGeometry);
    }

    public static (Point topLeft, PathGeometry pathGeometry) PathFromPoints(params ReadOnlySpan<Point> points)
    {
        // Needs at least one point: an empty span leaves the extremes infinite and then throws at
        // points[^1].
        var (minX, maxX, minY, maxY) = CalculateMinMaxValues(points);
        var left = minX;
        var top = minY;
        var width = maxX - left;
        var height = maxY - top;

        var offsetToOne = new Vector(-left, -top);
        // Exactly points.Length segments are added (Length − 1 edges plus the closing one),
        // matching the capacity as MoveToImmutable requires.
        var segmentsBuilder = ImmutableArray.CreateBuilder<ISegment>(points.Length);

        for (int i = 0; i < points.Length - 1; i++)
            segmentsBuilder.Add(new LineSegment(points[i] + offsetToOne, points[i + 1] + offsetToOne));

        segmentsBuilder.Add(new LineSegment(points[^1] + offsetToOne, points[0] + offsetToOne));

        var figure = new Figure(isClosed: true, isFilled: true, segments: segmentsBuilder.MoveToImmutable());
        var pathGeometry = new PathGeometry(FillRule.EvenOdd, ImmutableCollectionsMarshal.AsImmutableArray([figure]), width, height);
        return (new Point(left, top), pathGeometry);
    }

    /// <summary>
    /// The extremes of the points' coordinates; with no points all four are infinite.
    /// </summary>
    private static (double MinX, double MaxX, double MinY, double MaxY) CalculateMinMaxValues(ReadOnlySpan<Point> points)
    {
        double minX = double.PositiveInfinity, maxX = double.NegativeInfinity, minY = double.PositiveInfinity, maxY = double.NegativeInfinity;
        foreach (var point in points)
        {
            minX = Math.Min(minX, point.X);
            maxX = Math.Max(maxX, point.X);
            minY = Math.Min(minY, point.Y);
            maxY = Math.Max(maxY, point.Y);
        }

        return (minX, maxX, minY, maxY);
    }

    private static double CalculateFactor(double length, double part)
    {
        // Infinity keeps an axis the ray never reaches out of the Math.Min.
        if(part.IsCloseTo(0))
            return double.PositiveInfinity;
        return Math.Abs(length / part);
    }

    public readonly partial struct PlotBreakGeometry
    {
        private const double c_bleed = 2.0;
        /// <summary>
        /// _pl and _pu start the lower and upper edges; both edges share _v, so they are parallel.
        /// </summary>
        private readonly Point _pl, _pu;
        private readonly Vector _v;

        public PlotBreakGeometry(Point pl, Point pu, Vector v) => (_pl, _pu, _v) = (pl, pu, v);
        public Point LowerCenter() => _pl + (_v / 2);
        public Point LowerEnd() => _pl + _v;
        public Point LowerStart() => _pl;
        public Point[] ToPointArray() 
        { 
            var array = new Point[4];
            WritePoints(array);
            return array;
        }
        public Point UpperCenter() => _pu + (_v / 2);
        public Point UpperEnd() => _pu + _v;
        public Point UpperStart() => _pu;
        public (Point Start, Point End) UpperLine() => (UpperStart(), UpperEnd());
        public (Point Start, Point End) LowerLine() => (LowerStart(), LowerEnd());
        /// <summary>
        /// Order is lower start, upper start, upper end, lower end, which traces the band without
        /// crossing; entries beyond index 3 are left untouched.
        /// </summary>
        public void WritePoints(Span<Point> points)
        {
            if (points.Length < 4) 
                throw new ArgumentException("Span must have at least 4 elements", nameof(points));
            (points[1], points[2]) = UpperLine();
            (points[0], points[3]) = LowerLine();
        }
    }
}
