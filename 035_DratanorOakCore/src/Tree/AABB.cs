using System;
using System.Numerics;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Tree;

/// <summary>
/// An axis-aligned bounding box in single precision, as the tree and its ray queries use it.
/// </summary>
public readonly record struct AABB(Vector2 Min, Vector2 Max)
{
    public AABB(Rectangle rectangle)
        : this(new Vector2((float)rectangle.Left, (float)rectangle.Top), new Vector2((float)rectangle.Right, (float)rectangle.Bottom))
    {
    }

    /// <summary>
    /// Half the perimeter, the cost the tree keeps small when it places a new box.
    /// </summary>
    public float Cost => Max.X - Min.X + (Max.Y - Min.Y);

    public Rectangle ToRectangle() => new(Min.X, Min.Y, Max.X - Min.X, Max.Y - Min.Y);

    public AABB Union(AABB other) => new(Vector2.Min(Min, other.Min), Vector2.Max(Max, other.Max));

    /// <summary>
    /// True when the boxes overlap or touch once this box is grown by the tolerance on each side.
    /// </summary>
    public bool Overlaps(AABB other, float tolerance) =>
        other.Min.X <= Max.X + tolerance && other.Max.X >= Min.X - tolerance &&
        other.Min.Y <= Max.Y + tolerance && other.Max.Y >= Min.Y - tolerance;

    /// <summary>
    /// Slab test of the ray from start, with the reciprocal of its unit direction, against this box
    /// within the given length. A direction along an axis has an infinite reciprocal there, and the
    /// ray then hits only when it runs between the box's sides.
    /// </summary>
    public bool Intersect(Vector2 start, Vector2 invDirection, float length)
    {
        var t1 = (Min - start) * invDirection;
        var t2 = (Max - start) * invDirection;
        var tMin = Vector2.Min(t1, t2);
        var tMax = Vector2.Max(t1, t2);
        var enter = MathF.Max(MathF.Max(tMin.X, tMin.Y), 0);
        var exit = MathF.Min(MathF.Min(tMax.X, tMax.Y), length);
        return !float.IsNaN(enter) && !float.IsNaN(exit) && enter <= exit;
    }
}
