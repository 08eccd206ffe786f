/*
 * Immutable straight-line artifact between two points, with a line style, thickness, colour and
 * optional caps. Both constructors check that neither endpoint is NaN or infinite; the pen
 * overload copies thickness and colour out of the Pen and forwards to the main constructor.
 * BuildHash writes colour, endpoints, line style and thickness. GetDrawBounds boxes the two
 * endpoints and pads the box by half the thickness.
 */
using System;
using System.Buffers;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Visuals;
using Dratanor.Foundation.Collections;
using Dratanor.Library;
using Dratanor.Library.Collections.Sequence;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;

namespace Dratanor.Elements.Artifacts;

public sealed class LineArtifact : IRenderArtifact
{
    private const byte c_typeIdentifier = 4;

    public LineArtifact(
        Point startPoint,
        Point endPoint,
        int zOrder,
        Line line,
        double thickness,
        Color color,
        LineCap startCap = LineCap.Flat,
        LineCap endCap = LineCap.Flat,
        object? data = null)
    {
        if (Point.IsNaN(startPoint))
        {
            throw new ArgumentException("Cannot be NaN", nameof(startPoint));
        }
        if (Point.IsInfinity(startPoint))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(startPoint));
        }
        if (Point.IsNaN(endPoint))
        {
            throw new ArgumentException("Cannot be NaN", nameof(endPoint));
        }
        if (Point.IsInfinity(endPoint))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(endPoint));
        }

        StartPoint = startPoint;
        EndPoint = endPoint;
        ZOrder = zOrder;
        Line = line;
        Thickness = thickness;
        Color = color;
        StartCap = startCap;
        EndCap = endCap;
        Data = data;
    }

    /// <summary>
    /// Only Pen.Thickness and Pen.Color are kept; the Pen itself is not stored.
    /// </summary>
    public LineArtifact(
        Point startPoint,
        Point endPoint,
        int zOrder,
        Line line,
        Pen pen,
        LineCap startCap,
        LineCap endCap,
        object? data = null)
        : this(startPoint, endPoint, zOrder, line, pen.Thickness, pen.Color, startCap, endCap, data)
    {
    }

    public Color Color { get; }

    public object? Data { get; }

    public LineCap EndCap { get; }

    public Point EndPoint { get; }

    public Line Line { get; }

    public LineCap StartCap { get; }

    public Point StartPoint { get; }

    public double Thickness { get; }

    public int ZOrder { get; }

    /// <summary>
    /// StartCap, EndCap, ZOrder and Data are not written.
    /// </summary>
    public void BuildHash(ArtifactHashBuilder writer)
    {
        writer.Write(c_typeIdentifier);
        writer.Write(Color);
        writer.Write(StartPoint);
        writer.Write(EndPoint);
        writer.Write(Line);
        writer.Write(Thickness);
    }

    /// <summary>
    /// Example: start (10, 50), end (40, 20) and thickness 4 give the min/max box (10, 20, 30, 30),
    /// which is then inflated by 2. Caps do not enlarge the box; FlattenEndCaps moves square caps
    /// into the endpoints, and the box then covers them.
    /// </summary>
    public Rectangle GetDrawBounds()
    {
        var x = Math.Min(StartPoint.X, EndPoint.X);
        var right = Math.Max(StartPoint.X, EndPoint.X);
        var y = Math.Min(StartPoint.Y, EndPoint.Y);
        var bottom = Math.Max(StartPoint.Y, EndPoint.Y);

        return new Rectangle(x, y, right - x, bottom - y).Inflate(Thickness / 2.0f);
    }
}
