/*
 * Immutable cubic Bézier segment with a start point, two control points and an end point. Each
 * point is checked in turn and rejected with an ArgumentException naming the first NaN or infinite
 * parameter. ArcSegment.ArcToBezier produces these segments.
 */
using System;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.VectorPath;

public class BezierSegment : ISegment
{
    public BezierSegment(Point point1, Point point2, Point point3, Point point4)
    {
        if (Point.IsNaN(point1))
        {
            throw new ArgumentException("Cannot be NaN", nameof(point1));
        }

        if (Point.IsInfinity(point1))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(point1));
        }

        if (Point.IsNaN(point2))
        {
            throw new ArgumentException("Cannot be NaN", nameof(point2));
        }

        if (Point.IsInfinity(point2))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(point2));
        }

        if (Point.IsNaN(point3))
        {
            throw new ArgumentException("Cannot be NaN", nameof(point3));
        }

        if (Point.IsInfinity(point3))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(point3));
        }

        if (Point.IsNaN(point4))
        {
            throw new ArgumentException("Cannot be NaN", nameof(point4));
        }

        if (Point.IsInfinity(point4))
        {
            throw new ArgumentException("Cannot be Infinity", nameof(point4));
        }

        // The mapping is positional: point1 is the start, point2 and point3 are the controls in
        // order, and point4 is the end.
        StartPoint = point1;
        ControlPoint1 = point2;
        ControlPoint2 = point3;
        EndPoint = point4;
    }

    public Point ControlPoint1 { get; }

    public Point ControlPoint2 { get; }

    public Point EndPoint { get; }

    public Point StartPoint { get; }
}
