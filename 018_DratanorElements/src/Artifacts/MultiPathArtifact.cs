/*
 * Immutable artifact that draws a MultiPathGeometry at Point, scaled uniformly by Scale.
 * CreateUniformStretched works out the largest scale that fits the geometry inside a rectangle and
 * anchors it at the rectangle's top-left corner; the constructor only checks that Point is neither
 * NaN nor infinite. BuildHash writes position, scale, fill, stroke thickness and colour, and the
 * geometry. GetDrawBounds is the geometry size times Scale, measured from Point.
 */
using System;
using System.Buffers;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Visuals;
using Dratanor.Elements.VectorPath;
using Dratanor.Foundation.Collections;
using Dratanor.Library;
using Dratanor.Library.Collections.Sequence;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Artifacts;

public sealed class MultiPathArtifact : IRenderArtifact, IMultiPathArtifact
{
    private const byte c_typeIdentifier = 21;

    public static MultiPathArtifact CreateUniformStretched(
        Rectangle bounds,
        int zOrder,
        IBrush fill,
        Pen stroke,
        MultiPathGeometry geometry,
        object? data = null)
    {
        // Both ratios are computed and the smaller is kept, so neither dimension exceeds the
        // bounds. For example, bounds 200×100 with geometry 50×50 give 4 and 2, so the scale is 2
        // and the drawing is 100×100 at the top-left.
        var scaleToHeight = bounds.Width / geometry.Size.Width;
        var scaleToWidth = bounds.Height / geometry.Size.Height;
        var scale = Math.Min(scaleToHeight, scaleToWidth);
        return new MultiPathArtifact(new Point(bounds.Left, bounds.Top), scale, zOrder, fill, stroke, geometry, data);
    }

    public MultiPathArtifact(Point point, double scale, int zOrder, IBrush fill, Pen stroke, MultiPathGeometry pathGeometry, object? data = null)
    {
        if (Point.IsNaN(point))
        {
            throw new ArgumentException("Cannot be NaN", nameof(point));
        }
        if (Point.IsInfinity(point))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(point));
        }

        Point = point;
        Scale = scale;
        ZOrder = zOrder;
        Fill = fill;
        Stroke = stroke;
        PathGeometry = pathGeometry;
        Data = data;
    }

    public object? Data { get; }

    public IBrush Fill { get; }

    public MultiPathGeometry PathGeometry { get; }

    public IPathGeometry Path => PathGeometry;

    public Point Point { get; }

    public double Scale { get; }

    public Pen Stroke { get; }

    public int ZOrder { get; }

    public void BuildHash(ArtifactHashBuilder builder)
    {
        builder.Write(c_typeIdentifier);
        builder.Write(Point);
        builder.Write(Scale);
        builder.Write(Fill);
        builder.Write(Stroke.Thickness);
        builder.Write(Stroke.Color);
        builder.Write(PathGeometry);
    }

    public Rectangle GetDrawBounds()
    {
        return new Rectangle(
            Point.X,
            Point.Y,
            PathGeometry.Size.Width * Scale,
            PathGeometry.Size.Height * Scale);
    }
}
