/*
 * Vector2 helpers. IsCloseTo compares X and Y separately with the float IsCloseTo extension, and
 * Normalized returns Vector2.Normalize of the vector.
 */
using System.Numerics;

namespace Dratanor.Library.Extensions;

public static class Vector2Extensions
{
    public static bool IsCloseTo(this Vector2 vector, Vector2 other)
        => vector.X.IsCloseTo(other.X) && vector.Y.IsCloseTo(other.Y);

    /// <summary>
    /// A zero vector yields NaN components because Normalize divides by its length.
    /// </summary>
    public static Vector2 Normalized(this Vector2 vec)
        => Vector2.Normalize(vec);
}
