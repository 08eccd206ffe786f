/*
 * Same structure as the geometry-based multi-path artifact, but it holds MultiPathData drawn at
 * Point with a uniform Scale, and only a NaN or infinite Point is rejected. CreateUniformStretched
 * fits the data's Size into a rectangle. BuildHash writes position, scale, fill, stroke thickness
 * and colour plus the path data, and GetDrawBounds scales Size from Point. Path exposes the same
 * data through IPathGeometry.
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

public sealed class MultiPathDataArtifact : IRenderArtifact, IMultiPathArtifact
{
    private const byte c_typeIdentifier = 22;

    public static MultiPathDataArtifact CreateUniformStretched(
        Rectangle bounds,
        int zOrder,
        IBrush fill,
        Pen stroke,
        MultiPathData geometry,
        object? data = null)
    {
        // Example: bounds 90×60 and data size 30×30 give ratios 3 and 2. The smaller one, 2, keeps
        // the 60×60 result inside the bounds, placed at bounds.Left, bounds.Top.
        var scaleToHeight = bounds.Width / geometry.Size.Width;
        var scaleToWidth = bounds.Height / geometry.Size.Height;
        var scale = Math.Min(scaleToHeight, scaleToWidth);
        return new MultiPathDataArtifact(new Point(bounds.Left, bounds.Top), scale, zOrder, fill, stroke, geometry, data);
    }

    public MultiPathDataArtifact(Point point, double scale, int zOrder, IBrush fill, Pen stroke, MultiPathData pathGeometry, object? data = null)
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
        PathData = pathGeometry;
        Data = data;
    }

    public object? Data { get; }

    public IBrush Fill { get; }

    public MultiPathData PathData { get; }

    public IPathGeometry Path => PathData;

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
        builder.Write(PathData);
    }

    /// <summary>
    /// The rectangle starts at Point and uses only the scaled Size; the Stroke does not enlarge it.
    /// </summary>
    public Rectangle GetDrawBounds()
    {
        return new Rectangle(
            Point.X,
            Point.Y,
            PathData.Size.Width * Scale,
            PathData.Size.Height * Scale);
    }
}
