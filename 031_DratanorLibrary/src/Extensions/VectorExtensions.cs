using System.Numerics;

using Dratanor.Library.Geometry;

namespace Dratanor.Library.Extensions;

public static class VectorExtensions
{
    /// <summary>
    /// Narrows double components to float, so precision may be lost.
    /// </summary>
    public static Vector2 ToVector2(this Dratanor.Library.Geometry.Vector vector)
        => new((float)vector.X, (float)vector.Y);

    /// <summary>
    /// Narrows double coordinates to float, so precision may be lost.
    /// </summary>
    public static Vector2 ToVector2(this Point point)
        => new((float)point.X, (float)point.Y);

    /// <summary>
    /// Compares each coordinate on its own with the double IsCloseTo.
    /// </summary>
    public static bool IsCloseTo(this Point point, Point other)
        => point.X.IsCloseTo(other.X) && point.Y.IsCloseTo(other.Y);
}
