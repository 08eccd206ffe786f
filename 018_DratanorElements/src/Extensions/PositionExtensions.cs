/*
 * Maps the four-valued Position to its direction vector and to the position on the opposite side.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using System;

namespace Dratanor.Elements.Extensions;

public static class PositionExtensions
{
    /// <summary>
    /// Left, Right and Up map to their vectors; every other value falls through to Vector.Down.
    /// </summary>
    public static Vector AsDirectionVector(this Position position) => position switch
    {
        Position.Left => Vector.Left,
        Position.Right => Vector.Right,
        Position.Up => Vector.Up,
        _ => Vector.Down,
    };

    /// <summary>
    /// The four named positions swap in pairs; any other value throws NotSupportedException.
    /// </summary>
    public static Position Opposite(this Position position) => position switch
    {
        Position.Left => Position.Right,
        Position.Up => Position.Down,
        Position.Right => Position.Left,
        Position.Down => Position.Up,
        _ => throw new NotSupportedException($"{position.GetType()}"),
    };
}
