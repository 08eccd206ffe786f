/*
 * Turns axis settings into a concrete linear value axis for a given data range and resolution.
 * CreateValueAxis fixes the major tick first, then derives min and max from it. A manual bound is
 * kept only while it stays on the right side of the data's opposite bound; otherwise the data
 * bound is rounded outward to a multiple of the tick. Linked automatic bounds are reported for
 * coercion across vectors unless synchronization is disabled.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class LinearValueAxisDefinition : IValueAxisDefinition
{
    private readonly AxisSynchronization _axisSynchronization;

    public LinearValueAxisDefinition(ModableValue<double, AxisValueMode> minValue,
        ModableValue<double, AxisValueMode> maxValue, ModableDouble majorValue, bool coerceResolutionAcrossVectors,
        bool allowOverflow, ImmutableArray<ModableAxisBreak> axisBreaks,
        AxisSynchronization axisSynchronization = AxisSynchronization.SyncResolutionAndSettings)
    {
        // Only two manual bounds are compared here, because automatic bounds get their values
        // later from the data.
        if (maxValue.Mode == AxisValueMode.Manual &&
            minValue.Mode == AxisValueMode.Manual &&
            minValue.Value > maxValue.Value)
            throw new ArgumentOutOfRangeException(nameof(maxValue),
                "max value must be greater than or equal to min value");
        MinValue = minValue;
        MaxValue = maxValue;
        MajorTick = majorValue;
        CoerceResolutionAcrossVectors = coerceResolutionAcrossVectors;
        AllowOverflow = allowOverflow;
        AxisBreaks = axisBreaks;
        _axisSynchronization = axisSynchronization;
    }

    public bool AllowOverflow { get; }

    public ImmutableArray<ModableAxisBreak> AxisBreaks { get; }

    public bool CoerceMaxValueAcrossVectors =>
        _axisSynchronization != AxisSynchronization.Disabled &&
        MaxValue.Mode == AxisValueMode.AutomaticLinked;

    public bool CoerceMinValueAcrossVectors =>
        _axisSynchronization != AxisSynchronization.Disabled &&
        MinValue.Mode == AxisValueMode.AutomaticLinked;

    public bool CoerceResolutionAcrossVectors { get; }

    public ModableDouble MajorTick { get; }

    public ModableValue<double, AxisValueMode> MaxValue { get; }

    public ModableValue<double, AxisValueMode> MinValue { get; }

    /// <summary>
    /// Rounds up to a multiple of majorTick after the clipping threshold is subtracted; taking the
    /// threshold as 0, a value of 97 with a tick of 20 gives ceiling(4.85) = 5, which is 100. A
    /// tick at or near zero returns the value unchanged.
    /// </summary>
    private static double CalculateAutomaticValue(double value, double majorTick, double resolution)
    {
        if (majorTick.IsLessThanOrCloseTo(0))
            return value;
        return Math.Ceiling((value - ValueAxisModule.ClippingThreshold(resolution)) /
                            majorTick) * majorTick;
    }

    private double CalculateMajorTick(double minValue, double maxValue, double resolution)
    {
        double majorTick;
        if (MajorTick.State == ModableState.Manual)
            majorTick = MajorTick.Value;
        else
            majorTick = ValueAxisResources.CalculateAutomaticMajorTickSpan(resolution, minValue, maxValue);

        return majorTick;
    }

    private double CalculateMaxValue(double minValue, double maxValue, double majorTick, double resolution)
    {
        double max;
        // A manual max is used only while it lies above the data minimum; otherwise the data
        // maximum is rounded up.
        if (MaxValue.Mode == AxisValueMode.Manual && MaxValue.Value > minValue)
            max = MaxValue.Value;
        else
            max = CalculateAutomaticValue(maxValue, majorTick, resolution);
        return max;
    }

    private double CalculateMinValue(double minValue, double maxValue, double majorTick, double resolution)
    {
        double min;
        // A manual min is kept only while it lies below the data maximum. Otherwise negating
        // before and after the call turns the round-up into a round-down: a data min of -13 with a
        // tick of 5 gives -(ceiling(13/5)*5) = -15, taking the threshold as 0.
        if (MinValue.Mode == AxisValueMode.Manual && MinValue.Value < maxValue)
            min = MinValue.Value;
        else
            min = -CalculateAutomaticValue(-minValue, majorTick, resolution);
        return min;
    }

    public IValueAxis CreateValueAxis(double minValue, double maxValue, double resolution, AxisBreak? axisBreak)
    {
        // NaN is rejected before any rounding; infinite values go on to LinearValueAxis, whose
        // constructor requires finite bounds.
        if (double.IsNaN(minValue))
            throw new ArgumentException("Cannot be NaN", nameof(minValue));
        if (double.IsNaN(maxValue))
            throw new ArgumentException("Cannot be NaN", nameof(maxValue));
        if (double.IsNaN(resolution))
            throw new ArgumentException("Cannot be NaN", nameof(resolution));

        // The tick has to be known first, because both bounds are rounded to its multiples.
        var majorTick = CalculateMajorTick(minValue, maxValue, resolution);

        var min = CalculateMinValue(minValue, maxValue, majorTick, resolution);
        var max = CalculateMaxValue(minValue, maxValue, majorTick, resolution);

        // Equal or nearly equal bounds are widened by one tick: a constant series at 10 with a
        // manual tick of 5 gives min 10 and max 10, so max becomes 15.
        if (max.IsLessThanOrCloseTo(min))
            max = min + majorTick;

        // A break that does not fit entirely inside the final bounds is dropped rather than
        // trimmed.
        if (axisBreak.HasValue)
            if (axisBreak.Value.MinValue < min || axisBreak.Value.MaxValue > max)
                axisBreak = null;

        var axis = new LinearValueAxis(min, max, majorTick, resolution, axisBreak);
        return axis;
    }
}
