/*
 * Returns the other orientation; any value other than Horizontal maps to Horizontal.
 */
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Enums;

public static class OrientationExtensions
{
    public static Orientation Opposite(this Orientation orientation)
    {
        return orientation == Orientation.Horizontal ? Orientation.Vertical : Orientation.Horizontal;
    }
}
