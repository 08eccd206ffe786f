/*
 * Computes a category's value at a stack target, as a raw total or as a share of the stack span
 * for 100% plot kinds, and coerces it through the value axis. OffsetFilter separates axis,
 * axis-break, origo-line, gridline and line-plot elements (false) from all other collidable
 * elements (true).
 */
using System;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting.Modules;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public static class LevelDifferenceModule
{
    public static double GetDataValueCoerced(ICategoryTargetUI target, Category category, IValueAxis valueAxis, Dratanor.Oak.Core.Plotting.PlotKind plotKind)
    {
        if (PlotKindModule.Is100Kind(plotKind))
        {
            var dataValue = GetDataValue100(target, category);
            return valueAxis.Coerce(dataValue);
        }
        else
        {
            var dataValue = GetDataValue(target, category);
            return valueAxis.Coerce(dataValue);
        }
    }

    public static bool OffsetFilter(ICollidablePlotElement element)
    {
        if (element is IAxisMapElement || element is AxisBreakMapElement || element is OrigoLineMapElement || element is Mapping.GridlineMapElement || element is Mapping.LinePlotMapElement)
            return false;

        return true;
    }

    private static double GetDataValue100(ICategoryTargetUI target, Category category)
    {
        var minimumValue = category.CalculateMinimumValue();
        var maximumValue = category.CalculateMaximumValue();
        // The divisor is the span of the stack. With minimum −20 and maximum 60 the sum is 80, so
        // the top gives 0.75 and the bottom gives −0.25.
        var sum = Math.Abs(minimumValue) + Math.Abs(maximumValue);
        switch (target)
        {
            case AtSegmentUI atSegment:
                var value = category.AggregateAtSeries(atSegment.SeriesIndex);
                var result = Math.Abs(value / sum);
                // Keeps the segment's sign: a value of −10 with the same sum gives −0.125.
                return value < 0 ? -result : result;
            case AtStackTopUI:
                return Math.Abs(maximumValue) / sum;
            case AtStackBottomUI:
                return minimumValue / sum;
            case AtStackNetUI:
                return category.CalculateNetValue() / sum;
            // Unrecognised targets yield 0, as in GetDataValue.
            default:
                return 0;
        }
    }

    private static double GetDataValue(ICategoryTargetUI target, Category category)
    {
        return target switch
        {
            AtSegmentUI atSegment => category.AggregateAtSeries(atSegment.SeriesIndex),
            AtStackTopUI => category.CalculateMaximumValue(),
            AtStackBottomUI => category.CalculateMinimumValue(),
            AtStackNetUI => category.CalculateNetValue(),
            _ => 0,
        };
    }
}
