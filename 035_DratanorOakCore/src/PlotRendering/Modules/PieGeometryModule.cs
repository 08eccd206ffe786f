/*
 * Computes the axis-aligned bounding box of a pie wedge in coordinates where 90 degrees points
 * toward larger Y (center.Y + radius). The box starts from the center and both arc endpoints. It
 * then grows to the full radius on each side whose axis angle (0, 90, 180 or 270) lies in the
 * sweep, which IsAngleInRange checks after NormalizeAngle folds angles into [0, 360).
 */
using System;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering.Modules
{
    public static class PieGeometryModule
    {
        public static Rectangle GetPieSegmentBoundingBox(Point center, double radius,
            double startAngleDeg, double sweepAngleDeg)
        {
            radius = Math.Abs(radius);
            if(radius.IsCloseTo(0))
            {
                // A zero radius yields an empty rectangle at the center.
                return new Rectangle(center.X, center.Y, radius, radius);
            }

            sweepAngleDeg = Math.Max(0, Math.Min(360, sweepAngleDeg));
            double startAngleRad = startAngleDeg * Math.PI / 180;
            double endAngleRad = (startAngleDeg + sweepAngleDeg) * Math.PI / 180;

            Point startPoint = new Point(
                center.X + radius * Math.Cos(startAngleRad),
                center.Y + radius * Math.Sin(startAngleRad)
            );

            Point endPoint = new Point(
                center.X + radius * Math.Cos(endAngleRad),
                center.Y + radius * Math.Sin(endAngleRad)
            );

            var (minX, maxX) = MathUtility.MinMax(startPoint.X, endPoint.X);
            var (minY, maxY) = MathUtility.MinMax(startPoint.Y, endPoint.Y);

            double left = Math.Min(center.X, minX);
            double top = Math.Min(center.Y, minY);
            double right = Math.Max(center.X, maxX);
            double bottom = Math.Max(center.Y, maxY);

            // Example: start 45, sweep 90, radius 10 at the origin gives endpoints near (7.07,
            // 7.07) and (-7.07, 7.07). Only 90 is crossed, so X spans -7.07 to 7.07 and Y spans 0
            // to 10.
            if(IsAngleInRange(0, startAngleDeg, sweepAngleDeg))
            {
                right = Math.Max(right, center.X + radius);
            }

            if(IsAngleInRange(90, startAngleDeg, sweepAngleDeg))
            {
                bottom = Math.Max(bottom, center.Y + radius);
            }

            if(IsAngleInRange(180, startAngleDeg, sweepAngleDeg))
            {
                left = Math.Min(left, center.X - radius);
            }

            if(IsAngleInRange(270, startAngleDeg, sweepAngleDeg))
            {
                top = Math.Min(top, center.Y - radius);
            }

            // A full sweep normalizes start and end to the same angle, so IsAngleInRange would
            // accept only that one angle; the whole circle's square is used instead.
            if(sweepAngleDeg >= 359.999999999)
            {
                left = center.X - radius;
                top = center.Y - radius;
                right = center.X + radius;
                bottom = center.Y + radius;
            }

            Point p1 = new Point(left, top);
            Point p2 = new Point(right, bottom);
            return Rectangle.From([p1, p2]);
        }

        private static bool IsAngleInRange(double angleToCheck, double startAngle, double sweepAngle)
        {
            if(sweepAngle.IsLessThanOrCloseTo(0))
            {
                return (Math.Abs(NormalizeAngle(angleToCheck) - NormalizeAngle(startAngle))).IsLessThanOrCloseTo(0);
            }

            double start = NormalizeAngle(startAngle);
            double end = NormalizeAngle(startAngle + sweepAngle);
            double angle = NormalizeAngle(angleToCheck);
            if(start <= end)
            {
                return (angle >= start || angle.IsCloseTo(start)) && (angle <= end || angle.IsCloseTo(end));
            }

            // Here the arc wraps past 0 degrees, for example start 300 with sweep 90 ends at 30,
            // so an angle qualifies on either side of the wrap.
            return angle >= start || angle.IsCloseTo(start) || (angle <= end || angle.IsCloseTo(end));
        }

        private static double NormalizeAngle(double angle)
        {
            // The C# remainder keeps the dividend's sign, so -90 stays -90 here and is then
            // shifted to 270.
            angle %= 360.0;
            if(angle < 0)
            {
                angle += 360.0;
            }

            return angle;
        }
    }
}
