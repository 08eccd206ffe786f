/*
 * Immutable quadratic Bézier segment with a single control point. The start, control and end
 * points are checked in that order, and the first NaN or infinite one throws an ArgumentException
 * naming that parameter.
 */
using System;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.VectorPath;

public class QuadraticBezierSegment : ISegment
{
    public QuadraticBezierSegment(Point startPoint, Point controlPoint, Point endPoint)
    {
        if (Point.IsNaN(startPoint))
        {
            throw new ArgumentException("Cannot be NaN", nameof(startPoint));
        }

        if (Point.IsInfinity(startPoint))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(startPoint));
        }

        if (Point.IsNaN(controlPoint))
        {
            throw new ArgumentException("Cannot be NaN", nameof(controlPoint));
        }

        if (Point.IsInfinity(controlPoint))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(controlPoint));
        }

        if (Point.IsNaN(endPoint))
        {
            throw new ArgumentException("Cannot be NaN", nameof(endPoint));
        }

        if (Point.IsInfinity(endPoint))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(endPoint));
        }

        // ArtifactHashBuilder writes these points in the same start, control, end order.
        StartPoint = startPoint;
        ControlPoint = controlPoint;
        EndPoint = endPoint;
    }

    public Point ControlPoint { get; }

    public Point EndPoint { get; }

    public Point StartPoint { get; }
}
