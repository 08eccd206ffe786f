/*
 * Stores the read-only settings of a category axis whose bounds are DateTime values: visibility,
 * labels, tickmarks, colors, placement, granularity and the discretization flag. The constructor
 * sets every value once, and get-only properties expose them, so an instance does not change after
 * it is built.
 */
using System;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Plotting;

public sealed class DateCategoryAxisConfiguration : ICategoryAxisConfiguration
{
    /// <summary>
    /// The parameter order differs from the assignment order, so callers pass showLabels after
    /// categoryValueConstraint, not next to show.
    /// </summary>
    public DateCategoryAxisConfiguration(bool show,
        TickmarkPosition tickmarkPosition,
        DataPointerConstraint categoryValueConstraint,
        bool showLabels,
        ModableValue<DateTime, AxisValueMode> minValue,
        ModableValue<DateTime, AxisValueMode> maxValue,
        ModableValue<IColorPointer> labelColor,
        ModableValue<IColorPointer, LinkedColorMode> lineColor,
        AxisPlacement placement,
        IDateCategoryAxisGranularity granularity,
        bool requiresDiscretization)
    {
        Show = show;
        ShowLabels = showLabels;
        TickmarkPosition = tickmarkPosition;
        CategoryValueConstraint = categoryValueConstraint;
        LabelColor = labelColor;
        LineColor = lineColor;
        Placement = placement;
        Granularity = granularity;
        RequiresDiscretization = requiresDiscretization;
        // Only the two bounds are null-checked; every other reference argument, such as
        // granularity or the colors, is stored as passed, null included.
        MinValue = minValue ?? throw new ArgumentNullException(nameof(minValue));
        MaxValue = maxValue ?? throw new ArgumentNullException(nameof(maxValue));
    }

    public DataPointerConstraint CategoryValueConstraint { get; }

    public IDateCategoryAxisGranularity Granularity { get; }

    public ModableValue<IColorPointer> LabelColor { get; }

    public ModableValue<IColorPointer, LinkedColorMode> LineColor { get; }

    public ModableValue<DateTime, AxisValueMode> MaxValue { get; }

    public ModableValue<DateTime, AxisValueMode> MinValue { get; }

    public AxisPlacement Placement { get; }

    public bool RequiresDiscretization { get; }

    public bool ShowLabels { get; }

    public bool Show { get; }

    public TickmarkPosition TickmarkPosition { get; }
}
