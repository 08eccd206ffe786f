/*
 * Maps numeric category values onto a continuous drawing axis, so a category is placed by its
 * value rather than by its index. Every position is computed linearly as the space offset plus the
 * value's distance from MinValue times Resolution, and range checks against MinValue and MaxValue
 * decide whether a category gets a position. Cells span from the floor to the ceiling of the
 * value, while the unclipped variant still returns a position for out-of-range values but flags
 * which side they fall off. Gridlines and major tickmarks both come from the same major tick
 * calculation in ValueAxisModule.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ValueCategoryAxis : IContinuousCategoryAxis, IValueAxis
{
    /// <summary>
    /// Pixel offset added to every computed position and removed again in GetValueFromPosition, so
    /// the axis can start away from zero.
    /// </summary>
    private readonly double _spaceOffset;

    /// <summary>
    /// Only a NaN resolution is rejected; a zero resolution is accepted and collapses every
    /// position onto the space offset.
    /// </summary>
    public ValueCategoryAxis(ImmutableArray<double> categoryValues,
        double minValue, double maxValue, double majorTick,
        double resolution, ChartLabelNumberTemplate labelTemplate, double spaceOffset)
    {
        if (Double.IsNaN(resolution))
        {
            throw new ArgumentException("Cannot be NaN", nameof(resolution));
        }

        CategoryValues = categoryValues;
        MinValue = minValue;
        MaxValue = maxValue;
        MajorTick = majorTick;
        Resolution = resolution;
        LabelTemplate = labelTemplate ?? throw new ArgumentNullException(nameof(labelTemplate));
        _spaceOffset = spaceOffset;
    }

    /// <summary>
    /// This axis never carries a break.
    /// </summary>
    public AxisBreak? AxisBreak => null;
    public ImmutableArray<double> CategoryValues { get; }
    public ChartLabelNumberTemplate LabelTemplate { get; }
    public double MajorTick { get; }
    public double MaxValue { get; }
    public double MinValue { get; }
    public double Resolution { get; }

    /// <summary>
    /// Example: offset 10, MinValue 0 and Resolution 20 put the value 2.5 at 10 + 2.5 * 20 = 60.
    /// </summary>
    private double GetPosition(double value)
    {
        return _spaceOffset + (value - MinValue) * Resolution;
    }

    /// <summary>
    /// Returns null for NaN and for values outside the inclusive range MinValue to MaxValue, so
    /// values exactly on a bound still count as visible.
    /// </summary>
    private double? GetValue(int index)
    {
        var value = CategoryValues[index];
        if (Double.IsNaN(value))
        {
            return null;
        }

        if (value > MaxValue)
        {
            return null;
        }

        if (value < MinValue)
        {
            return null;
        }

        return value;
    }

    /// <summary>
    /// Example with the numbers above: 2.5 gives a cell from 50 (floor 2) to 70 (ceiling 3), while
    /// a whole value such as 3 gives a cell from 70 to 70.
    /// </summary>
    public CategoryAxisCell? GetCell(int index)
    {
        var value = GetValue(index);
        if (value == null)
        {
            return null;
        }

        var categoryValue = (double)value;
        var minPos = GetPosition(Math.Floor(categoryValue));
        var maxPos = GetPosition(Math.Ceiling(categoryValue));
        return new CategoryAxisCell(minPos, maxPos);
    }

    public IEnumerable<Tick> GetGridlines()
    {
        return ValueAxisModule.CalculateMajorTicks(this);
    }

    public IEnumerable<Tick> GetMajorTickmarks()
    {
        return ValueAxisModule.CalculateMajorTicks(this);
    }

    public double GetMaxPosition()
    {
        return GetPosition(MaxValue);
    }

    public double GetMinPosition()
    {
        return GetPosition(MinValue);
    }

    public double GetPositionFromValue(double value)
    {
        return GetPosition(value);
    }

    /// <summary>
    /// The index bounds check comes first here, so an out-of-range index yields null instead of
    /// reaching the array access in GetValue.
    /// </summary>
    public double? GetPosition(int index)
    {
        if (index < 0 || index >= CategoryValues.Length)
        {
            return null;
        }

        var value = GetValue(index);
        if (value == null)
        {
            return null;
        }

        return GetPosition((double)value);
    }

    /// <summary>
    /// Unlike GetPosition(int), values beyond the range still get a position, tagged Minimum or
    /// Maximum; only NaN yields null.
    /// </summary>
    public ClippedPosition? GetUnclippedPosition(int index)
    {
        var value = CategoryValues[index];
        if (Double.IsNaN(value))
        {
            return null;
        }

        var clipping = ClippingLocation.None;
        if (value < MinValue)
        {
            clipping = ClippingLocation.Minimum;
        }

        if (value > MaxValue)
        {
            clipping = ClippingLocation.Maximum;
        }

        return new ClippedPosition(GetPosition(value), clipping);
    }

    /// <summary>
    /// The offset is subtracted before delegating, which undoes the offset that GetPosition adds.
    /// </summary>
    public double GetValueFromPosition(double position)
    {
        return ValueAxisExtensions.GetValueFromPosition(this, position - _spaceOffset);
    }

    /// <summary>
    /// Copies every other setting, including the private offset, so only the scale changes.
    /// </summary>
    public IValueAxis WithResolution(double resolution)
    {
        return new ValueCategoryAxis(CategoryValues, MinValue, MaxValue, MajorTick, resolution, LabelTemplate, _spaceOffset);
    }
}
