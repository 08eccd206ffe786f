/*
 * Elliptical arc segment defined by endpoints, radii, an x-axis rotation in degrees, a sweep
 * direction and a large-arc flag; the endpoints must be finite. ArcToBezier converts the arc to
 * cubic Bézier segments. It rotates the half-chord into the ellipse's frame, enlarges radii that
 * are too small, finds the center and the angle range, and splits the sweep into pieces of at most
 * 90 degrees. Each piece is approximated on the unit circle and then mapped back onto the ellipse.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.VectorPath;

public class ArcSegment : ISegment
{
    public ArcSegment(Point startPoint, Point endPoint, Size size, double rotationAngle, SweepDirection sweepDirection, bool isLargeArc)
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
        Size = size;
        RotationAngle = rotationAngle;
        SweepDirection = sweepDirection;
        IsLargeArc = isLargeArc;
    }

    public Point EndPoint { get; }

    public bool IsLargeArc { get; }

    public double RotationAngle { get; }

    public Size Size { get; }

    public Point StartPoint { get; }

    public SweepDirection SweepDirection { get; }

    private Curve ApproxUnitArc(double ang1, double ang2)
    {
        // This is the control-arm length for a cubic that approximates a circular arc of angle
        // ang2, 4/3·tan(ang2/4). For a 90-degree piece it is about 0.5523.
        double a = 4.0 / 3 * Math.Tan(ang2 / 4);

        double x1 = +Math.Cos(ang1);
        double y1 = +Math.Sin(ang1);
        double x2 = +Math.Cos(ang1 + ang2);
        double y2 = +Math.Sin(ang1 + ang2);

        // The control points are the piece's endpoints moved along their tangents by a: p1 forward
        // from the start, p2 backward from the end. The start point is left to the caller.
        var p1 = new Point(x1 - (y1 * a), y1 + (x1 * a));
        var p2 = new Point(x2 + (y2 * a), y2 - (x2 * a));
        var p3 = new Point(x2, y2);
        return new Curve(p1, p2, p3);
    }

    private (double cx, double cy, double startAngle, double deltaAngle) GetArcCenter(double rx, double ry, double sinphi, double cosphi, double pxp, double pyp)
    {
        double rxsq = Math.Pow(rx, 2);
        double rysq = Math.Pow(ry, 2);
        double pxpsq = Math.Pow(pxp, 2);
        double pypsq = Math.Pow(pyp, 2);
        double radicant = rxsq * rysq - rxsq * pypsq - rysq * pxpsq;
        // A slightly negative value can come from rounding when the radii were just scaled to fit.
        // Clamping it puts the center at the chord midpoint instead of producing NaN.
        if (radicant < 0)
        {
            radicant = 0;
        }

        bool sweepIsClockwise = SweepDirection == SweepDirection.Clockwise;
        radicant /= rxsq * pypsq + rysq * pxpsq;
        // There are two candidate centers. The negative root is taken when the large-arc flag
        // equals the clockwise sweep.
        radicant = (Math.Sqrt(radicant) * (IsLargeArc == sweepIsClockwise ? -1 : 1));
        double centerxp = radicant * rx / ry * pyp;
        double centeryp = radicant * -ry / rx * pxp;
        double centerx = (cosphi * centerxp) - (sinphi * centeryp) + ((StartPoint.X + EndPoint.X) / 2);
        double centery = (sinphi * centerxp) + (cosphi * centeryp) + ((StartPoint.Y + EndPoint.Y) / 2);

        // These are the start and end directions from the center, scaled onto the unit circle.
        double vx1 = (pxp - centerxp) / rx;
        double vy1 = (pyp - centeryp) / ry;
        double vx2 = (-pxp - centerxp) / rx;
        double vy2 = (-pyp - centeryp) / ry;

        double startAngle = VectorAngle(1, 0, vx1, vy1);
        double deltaAngle = VectorAngle(vx1, vy1, vx2, vy2);

        // Makes the sign of the delta match the sweep. For example, +π/2 with a counterclockwise
        // sweep becomes π/2 − 2π = −3π/2.
        if (!sweepIsClockwise && deltaAngle > 0)
        {
            deltaAngle -= 2 * Math.PI;
        }

        if (sweepIsClockwise && deltaAngle < 0)
        {
            deltaAngle += 2 * Math.PI;
        }

        return (centerx, centery, startAngle, deltaAngle);
    }

    private Point MapToEllipse(Point point, double rx, double ry, double cosphi, double sinphi, double centerx, double centery)
    {
        double x = point.X * rx;
        double y = point.Y * ry;

        double xp = cosphi * x - sinphi * y;
        double yp = sinphi * x + cosphi * y;

        return new Point(xp + centerx, yp + centery);
    }

    private double VectorAngle(double ux, double uy, double vx, double vy)
    {
        // The sign comes from the cross product. The magnitude is the arccos of the dot-product
        // ratio, clamped to [-1, 1] so rounding cannot produce NaN.
        int sign = MathUtility.DirSign((ux * vy) - (uy * vx));
        double temp1 = Math.Sqrt((ux * ux) + (uy * uy));
        double temp2 = Math.Sqrt((ux * ux) + (uy * uy));
        double temp3 = ((ux * vx) + (uy * vy)) / (temp1 * temp2);
        if (temp3 > 1)
        {
            temp3 = 1;
        }

        if (temp3 < -1)
        {
            temp3 = -1;
        }

        return sign * Math.Acos(temp3);
    }

    public ImmutableArray<BezierSegment> ArcToBezier()
    {
        // A zero radius cannot form an arc, so no curves are returned.
        if (Size.Width.IsCloseTo(0) || Size.Height.IsCloseTo(0))
        {
            return ImmutableArray<BezierSegment>.Empty;
        }

        // Converts degrees to radians; for example, 90 becomes π/2.
        double rotationInRadians = (Math.PI * 2) * RotationAngle / 360.0;
        double sinAngle = Math.Sin(rotationInRadians);
        double cosAngle = Math.Cos(rotationInRadians);

        // x1 and y1 are half the start-minus-end vector, rotated by the negative rotation into the
        // ellipse's axes.
        double x1 = (cosAngle * (StartPoint.X - EndPoint.X) / 2) + (sinAngle * (StartPoint.Y - EndPoint.Y) / 2);
        double y1 = (-sinAngle * (StartPoint.X - EndPoint.X) / 2) + (cosAngle * (StartPoint.Y - EndPoint.Y) / 2);

        // Coincident endpoints give an empty result.
        if (x1 == 0 && y1 == 0)
        {
            return ImmutableArray<BezierSegment>.Empty;
        }

        double rx = Math.Abs(Size.Width);
        double ry = Math.Abs(Size.Height);

        double lambda = Math.Pow(x1, 2) / Math.Pow(rx, 2) + (Math.Pow(y1, 2) / Math.Pow(ry, 2));
        // A lambda above 1 means the radii cannot reach both endpoints, so both are scaled by its
        // square root. For example, endpoints (0,0) and (10,0) with radii 2 give x1 = −5 and
        // lambda = 6.25, so the radii become 5, exactly half the chord.
        if (lambda > 1)
        {
            rx *= Math.Sqrt(lambda);
            ry *= Math.Sqrt(lambda);
        }

        (double cx, double cy, double startAngle, double deltaAngle) = GetArcCenter(rx, ry, sinAngle, cosAngle, x1, y1);
        // Gives at most a quarter turn per piece and at least one piece. For example, 3π/2 gives 3
        // pieces of π/2, and 100 degrees gives 2 pieces of 50 degrees.
        double segmentsCount = Math.Max(Math.Ceiling(Math.Abs(deltaAngle) / (Math.PI * 2 / 4)), 1);
        deltaAngle /= segmentsCount;

        var unitCurves = new List<Curve>();

        for (var i = 0; i < segmentsCount; ++i)
        {
            unitCurves.Add(ApproxUnitArc(startAngle, deltaAngle));
            startAngle += deltaAngle;
        }

        // The capacity equals the final count, which MoveToImmutable requires; otherwise it
        // throws.
        var result = ImmutableArray.CreateBuilder<BezierSegment>((int)segmentsCount);

        // The first piece starts at the exact StartPoint and each later piece at the previous end,
        // so the pieces join without gaps from mapping error.
        Point currentStartPoint = StartPoint;

        for (var i = 0; i < segmentsCount; ++i)
        {
            Point p1 = MapToEllipse(unitCurves[i].P1, rx, ry, cosAngle, sinAngle, cx, cy);
            Point p2 = MapToEllipse(unitCurves[i].P2, rx, ry, cosAngle, sinAngle, cx, cy);
            Point p3 = MapToEllipse(unitCurves[i].P3, rx, ry, cosAngle, sinAngle, cx, cy);

            result.Add(new BezierSegment(currentStartPoint, p1, p2, p3));

            currentStartPoint = p3;
        }

        return result.MoveToImmutable();
    }

    /// <summary>
    /// Holds the three unit-circle points of one piece: two controls and the end. The start is
    /// implied.
    /// </summary>
    private struct Curve
    {
        public Curve(Point p1, Point p2, Point p3)
        {
            P1 = p1;
            P2 = p2;
            P3 = p3;
        }

        public Point P1 { get; }

        public Point P2 { get; }

        public Point P3 { get; }
    }
}
