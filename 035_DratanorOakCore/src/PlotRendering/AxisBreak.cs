using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A break shows a data range MinValue..MaxValue over an axis length of Size.
/// RangeMinValue..RangeMaxValue is where the break applies. Example: data 10..50 in range 0..100
/// gives a Span of 40 and a RangeSpan of 100.
/// </summary>
public readonly struct AxisBreak(AxisBreakKey key, double minValue, double maxValue, double size, double rangeMinValue, double rangeMaxValue)
{
    /// <summary>
    /// Uses the data range as the range, so RangeSpan equals Span.
    /// </summary>
    public AxisBreak(AxisBreakKey key, double minValue, double maxValue, double size) : this(key, minValue, maxValue, size, minValue, maxValue)
    {
    }

    /// <summary>
    /// Gets the key identifier for this break.
    /// </summary>
    public AxisBreakKey Key { get; } = key;

    /// <summary>
    /// Gets the maximum value visualized by this break.
    /// </summary>
    public double MaxValue { get; } = maxValue;

    /// <summary>
    /// Gets the minimum value visualized by this break. 
    /// </summary>
    public double MinValue { get; } = minValue;

    /// <summary>
    /// Gets the maximum range value, defining where this break is needed.
    /// </summary>
    public double RangeMaxValue { get; } = rangeMaxValue;

    /// <summary>
    /// Gets the minimum range value, defining from where this break is needed.
    /// </summary>
    public double RangeMinValue { get; } = rangeMinValue;

    /// <summary>
    /// Gets the visual range span of this break.
    /// </summary>
    public double RangeSpan => RangeMaxValue - RangeMinValue;

    /// <summary>
    /// Gets the axis length of the break.
    /// </summary>
    public double Size { get; } = size;

    /// <summary>
    /// Gets the data range span of this axis.
    /// </summary>
    public double Span => MaxValue - MinValue;
}
