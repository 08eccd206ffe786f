using System;
using System.Collections.Generic;
using static Dratanor.Library.Validation;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class LinearValueAxis : IValueAxis, IMajorTickAxis
{
    public LinearValueAxis(double minValue, double maxValue, double majorTick, double resolution,
        AxisBreak? axisBreak = null)
    {
        // Equal bounds are allowed here; widening a zero-width range is left to the caller.
        if (maxValue < minValue)
            throw new ArgumentOutOfRangeException(nameof(maxValue),
                "max value must be greater than or equal to min value");
        // Min and max must be finite, the major tick must not be negative (an axis not yet fitted has
        // a tick of 0, which gives no ticks), and the resolution must pass the resolution check.
        MinValue = minValue.ValidateArgument(nameof(minValue), DoubleValidation.Finite);
        MaxValue = maxValue.ValidateArgument(nameof(maxValue), DoubleValidation.Finite);
        MajorTick = majorTick.ValidateArgument(nameof(majorTick), DoubleValidation.NotNegative);
        Resolution = resolution.ValidateArgument(nameof(resolution), DoubleValidation.Positive | DoubleValidation.PositiveInfinity);
        AxisBreak = axisBreak;
    }

    public AxisBreak? AxisBreak { get; }

    public double MajorTick { get; }

    public double MaxValue { get; }

    public double MinValue { get; }

    public double Resolution { get; }

    /// <summary>
    /// Gridlines sit only at the major ticks.
    /// </summary>
    public IEnumerable<Tick> GetGridlines() => GetMajorTickmarks();

    public IEnumerable<Tick> GetMajorTickmarks()
    {
        return ValueAxisModule.CalculateMajorTicks(this);
    }

    /// <summary>
    /// Every other setting, including the axis break, carries over unchanged.
    /// </summary>
    public IValueAxis WithResolution(double resolution)
    {
        return new LinearValueAxis(MinValue, MaxValue, MajorTick, resolution, AxisBreak);
    }
}
