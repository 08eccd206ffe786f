/*
 * Immutable artifact that draws a single PathGeometry at Position, with a uniform Scale, fill,
 * line style, stroke and optional caps. Create uses scale 1, a solid line and flat caps, while
 * CreateUniformStretched fits the geometry into a rectangle. The constructor rejects a NaN or
 * infinite position, a scale that fails the NonZero validation, and a null fill or geometry.
 * FillRule and IsEmpty come straight from the geometry. BuildHash writes position, scale, fill,
 * line, stroke thickness and colour, and the geometry. GetDrawBounds scales the geometry size and
 * pads it by half the stroke thickness.
 */
using System;
using System.Buffers;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Visuals;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation.Collections;
using Dratanor.Library;
using Dratanor.Library.Collections.Sequence;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Artifacts;

public sealed class PathArtifact : IRenderArtifact, IPathArtifact
{
    private const byte c_typeIdentifier = 5;

    public static PathArtifact Create(Point topLeft, int zOrder, IBrush fill, Pen stroke, PathGeometry pathGeometry,
        object? data = null)
    {
        return new PathArtifact(topLeft, 1d, zOrder, fill, Line.Solid, stroke, pathGeometry,
            LineCap.Flat, LineCap.Flat, data);
    }

    public static PathArtifact CreateUniformStretched(
        Rectangle bounds,
        int zOrder,
        IBrush fill,
        Pen stroke,
        PathGeometry pathGeometry,
        object? data = null)
    {
        // The smaller ratio keeps the whole geometry inside the bounds. For example, width 120
        // over geometry width 40 gives 3 and height 60 over 30 gives 2, so the scale is 2 and the
        // path is 80×60 at the top-left.
        var scaleToHeight = bounds.Width / pathGeometry.Width;
        var scaleToWidth = bounds.Height / pathGeometry.Height;
        var scale = Math.Min(scaleToHeight, scaleToWidth);
        return new PathArtifact(new Point(bounds.Left, bounds.Top), scale, zOrder, fill, Line.Solid, stroke, pathGeometry, data: data);
    }

    public PathArtifact(
        Point position,
        double scale,
        int zOrder,
        IBrush fill,
        Line line,
        Pen stroke,
        PathGeometry pathGeometry,
        LineCap startCap = LineCap.Flat,
        LineCap endCap = LineCap.Flat,
        object? data = null)
    {
        if (Point.IsNaN(position))
        {
            throw new ArgumentException("Cannot be NaN", nameof(position));
        }
        if (Point.IsInfinity(position))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(position));
        }
        // A zero scale is rejected here through Validation.ValidateArgument with
        // DoubleValidation.NonZero, so the scaled size used by GetDrawBounds is never zeroed by
        // Scale.
        Validation.ValidateArgument(scale, nameof(scale), Validation.DoubleValidation.NonZero);

        Position = position;
        Scale = scale;
        ZOrder = zOrder;
        Fill = fill ?? throw new ArgumentNullException(nameof(fill));
        Line = line;
        Stroke = stroke;
        PathGeometry = pathGeometry ?? throw new ArgumentNullException(nameof(pathGeometry));
        StartCap = startCap;
        EndCap = endCap;
        Data = data;
    }

    public object? Data { get; }

    public LineCap EndCap { get; }

    public IBrush Fill { get; }

    public FillRule FillRule => PathGeometry.FillRule;

    public bool IsEmpty => PathGeometry.IsEmpty;

    public Line Line { get; }

    public PathGeometry PathGeometry { get; }
    public IPathGeometry Path => PathGeometry;

    public Point Position { get; }

    public double Scale { get; }

    public LineCap StartCap { get; }

    public Pen Stroke { get; }

    public int ZOrder { get; }

    public void BuildHash(ArtifactHashBuilder builder)
    {
        builder.Write(c_typeIdentifier);
        builder.Write(Position);
        builder.Write(Scale);
        builder.Write(Fill);
        builder.Write(Line);
        builder.Write(Stroke.Thickness);
        builder.Write(Stroke.Color);
        builder.Write(PathGeometry);
    }

    /// <summary>
    /// Example: position (5,5), geometry 40×30, scale 2 and thickness 2 give (5,5,80,60), which is
    /// then inflated by 1.
    /// </summary>
    public Rectangle GetDrawBounds()
    {
        return new Rectangle(
            Position.X,
            Position.Y,
            PathGeometry.Width * Scale,
            PathGeometry.Height * Scale)
            .Inflate(Stroke.Thickness / 2.0f);
    }
}
