/*
 * A point value in page space with the arithmetic it needs. Adding or subtracting a Vector moves
 * it, subtracting two points gives the Vector between them, and explicit conversions go to Vector
 * and to and from System.Numerics.Vector2.
 */
namespace Dratanor.Library.Geometry;

/// <summary>
/// A position in page space, in points, with y growing downwards.
/// </summary>
public readonly record struct Point(double X, double Y)
{
    public static readonly Point Zero = new(0, 0);

    /// <summary>
    /// True when either coordinate is NaN.
    /// </summary>
    public static bool IsNaN(Point point) => double.IsNaN(point.X) || double.IsNaN(point.Y);

    public static bool IsInfinity(Point point) => double.IsInfinity(point.X) || double.IsInfinity(point.Y);

    public static Point operator +(Point point, Vector vector) => new(point.X + vector.X, point.Y + vector.Y);

    public static Point operator -(Point point, Vector vector) => new(point.X - vector.X, point.Y - vector.Y);

    public static explicit operator Vector(Point point) => new(point.X, point.Y);

    /// <summary>
    /// Narrows each coordinate to float, so precision beyond float is lost.
    /// </summary>
    public static explicit operator System.Numerics.Vector2(Point point) => new((float)point.X, (float)point.Y);

    public static explicit operator Point(System.Numerics.Vector2 vector) => new(vector.X, vector.Y);

    /// <summary>
    /// The vector leads from start to end: (5, 7) - (2, 3) is (3, 4).
    /// </summary>
    public static Vector operator -(Point end, Point start) => new(end.X - start.X, end.Y - start.Y);
}
