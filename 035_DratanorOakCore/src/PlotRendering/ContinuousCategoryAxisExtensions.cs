/*
 * Bounds checks on a continuous category axis: whether a category's position lies between the axis
 * minimum and maximum, and whether a raw position does, allowing for closeness.
 */
using Dratanor.Library;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering;

public static class ContinuousCategoryAxisExtensions
{
    public static bool CategoryIsInBounds(this IContinuousCategoryAxis axis, int index)
    {
        var position = axis.GetPosition(index);

        // A category with no position counts as out of bounds, and the test below is exact, unlike
        // Contains, which tolerates values just outside.
        if (position is null)
            return false;

        var min = axis.GetMinPosition();
        var max = axis.GetMaxPosition();

        return position >= min && position <= max;
    }
    public static bool Contains(this IContinuousCategoryAxis axis, double pos)
    {
        if (!pos.IsGreaterThanOrCloseTo(axis.GetMinPosition()))
            return false;
        if (!pos.IsLessThanOrCloseTo(axis.GetMaxPosition()))
            return false;

        return true;
    }
}
