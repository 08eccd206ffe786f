/*
 * Immutable straight segment between two points. Each point must be neither NaN nor infinite, and
 * the start point is checked first.
 */
using System;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.VectorPath;

public class LineSegment : ISegment
{
    public LineSegment(Point startPoint, Point endPoint)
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
    }

    public Point EndPoint { get; }

    public Point StartPoint { get; }

    /// <summary>
    /// Builds the shifted copy through the constructor, so a shifted point that becomes NaN or
    /// infinite is rejected in the same way.
    /// </summary>
    public LineSegment Offset(Vector vector)
    {
        return new LineSegment(StartPoint + vector, EndPoint + vector);
    }
}
