namespace Dratanor.Library.Geometry;

public static class GeometryOperations
{
    public static double DegreesFromPoints(Point start, Point end)
    {
        // Atan2 takes y first and returns values from -π to π.
        var angleInRadians = Math.Atan2(end.Y - start.Y, end.X - start.X);
        var angleInDegrees = (angleInRadians / Math.PI) * 180;
        // Gives results in (0, 360]: a point straight to the right gives 360 rather than 0, and
        // start equal to end also gives 360.
        return angleInDegrees + (angleInRadians > 0 ? 0 : 360);
    }

    /// <returns>
    ///     The smallest signed angle from one angle to another, accounting for wraparound.
    /// </returns>
    public static double SignedAngleDelta(double sourceAngle, double targetAngle)
    {
        var x = sourceAngle - targetAngle;
        // Wraps the difference into [-180, 180): for source 350 and target 10, x is 340, which
        // gives -20.
        return x + 180 - Math.Floor((x + 180) / 360) * 360 - 180;
    }
}
