/*
 * Maps values on a value axis to drawing positions and back, and decides whether a value is
 * clipped at the axis ends or falls inside its axis break. A position is resolution times value,
 * measured from value zero, not from MinValue. A break hides the range between its MinValue and
 * MaxValue and puts a gap of Size units in its place.
 */
using System;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Extensions;
namespace Dratanor.Oak.Core.PlotRendering;

public static class ValueAxisExtensions
{
    public static double AbsoluteLength(this IValueAxis valueAxis)
    {
        // Visible value range: an axis of 0..100 with a break of 40..60 gives 80. The break's Size
        // gap is not counted.
        double length = valueAxis.MaxValue - valueAxis.MinValue;
        if (valueAxis.AxisBreak.HasValue)
        {
            length -= valueAxis.AxisBreak.Value.MaxValue - valueAxis.AxisBreak.Value.MinValue;
        }

        return length;
    }

    public static ClippedPosition CalculateClippedPosition(this IValueAxis valueAxis, double value)
    {
        double unclippedPosition = valueAxis.CalculateUnclippedPosition(value);
        ClippingLocation clippingLocation = valueAxis.CalculateClippingLocation(value);
        // A value past either end is pinned to the position of MinValue or MaxValue and keeps its
        // location. A value inside the break keeps its unclipped position, which is the middle of
        // the gap.
        return clippingLocation switch
        {
            ClippingLocation.Minimum => new ClippedPosition(valueAxis.CalculateUnclippedPosition(valueAxis.MinValue), clippingLocation), 
            ClippingLocation.Maximum => new ClippedPosition(valueAxis.CalculateUnclippedPosition(valueAxis.MaxValue), clippingLocation), 
            _ => new ClippedPosition(unclippedPosition, clippingLocation), 
        };
    }

    public static ClippingLocation CalculateClippingLocation(this IValueAxis valueAxis, double value)
    {
        // The threshold lets values slightly beyond MinValue or MaxValue still count as on the
        // axis.
        double threshold = ValueAxisModule.ClippingThreshold(valueAxis.Resolution);
        if (value.GreaterThan(valueAxis.MaxValue + threshold))
        {
            return ClippingLocation.Maximum;
        }

        if (value.LessThan(valueAxis.MinValue - threshold))
        {
            return ClippingLocation.Minimum;
        }

        // Unlike IsClipped, this check does not narrow the break interior by the threshold.
        if (valueAxis.AxisBreak.HasValue)
        {
            AxisBreak axisBreak = valueAxis.AxisBreak.Value;
            if (value.GreaterThan(0.0) && axisBreak.MaxValue.GreaterThan(0.0))
            {
                if (value.GreaterThan(axisBreak.MinValue))
                {
                    if (value.LessThan(axisBreak.MaxValue))
                    {
                        return ClippingLocation.Break;
                    }

                    return ClippingLocation.None;
                }
            }
            else if (value.LessThan(0.0) && axisBreak.MinValue.LessThan(0.0) && value.LessThan(axisBreak.MaxValue))
            {
                if (value.GreaterThan(axisBreak.MinValue))
                {
                    return ClippingLocation.Break;
                }

                return ClippingLocation.None;
            }
        }

        return ClippingLocation.None;
    }

    public static double CalculateUnclippedPosition(this IValueAxis valueAxis, double value)
    {
        double resolution = valueAxis.Resolution;
        // With or without a break, value zero maps to position zero.
        if (valueAxis.AxisBreak.HasValue)
        {
            return GetPositionWithAxisBreak(valueAxis.AxisBreak.Value, value, resolution);
        }

        return resolution * value;
    }

    /// <summary>
    /// Clamps into [MinValue, MaxValue] and ignores any break or threshold.
    /// </summary>
    public static double Coerce(this IValueAxis valueAxis, double value) => Math.Max(valueAxis.MinValue, Math.Min(valueAxis.MaxValue, value));

    public static double GetPositionWithAxisBreak(AxisBreak axisBreak, double value, double resolution)
    {
        // Example with resolution 2, a break of 40..60 and Size 10: 30 maps to 60, and 50 maps to
        // 80 + 5 = 85. For 70, the hidden 20 is subtracted to give 50, then 100 + 10 = 110.
        if (value.GreaterThan(0.0) && axisBreak.MaxValue.GreaterThan(0.0))
        {
            if (value.GreaterThan(axisBreak.MinValue))
            {
                if (value.LessThan(axisBreak.MaxValue))
                {
                    return resolution * axisBreak.MinValue + axisBreak.Size / 2.0;
                }

                value -= axisBreak.MaxValue - axisBreak.MinValue;
                return resolution * value + axisBreak.Size;
            }
        }
        else if (value.LessThan(0.0) && axisBreak.MinValue.LessThan(0.0) && value.LessThan(axisBreak.MaxValue))
        {
            // Mirror image below zero: a break of -60..-40 with the same numbers sends -70 to
            // -110, and values inside the break to the middle of the gap, -85.
            if (value.GreaterThan(axisBreak.MinValue))
            {
                return resolution * axisBreak.MaxValue - axisBreak.Size / 2.0;
            }

            value += axisBreak.MaxValue - axisBreak.MinValue;
            return resolution * value - axisBreak.Size;
        }

        // Values on the near side of the break, or on the other side of zero from it, scale
        // linearly.
        return resolution * value;
    }

    public static double GetValueFromPosition(this IValueAxis valueAxis, double position)
    {
        double resolution = valueAxis.Resolution;
        if (valueAxis.AxisBreak.HasValue)
        {
            return GetValueFromPositionWithAxisBreak(valueAxis.AxisBreak.Value, position, resolution);
        }

        // A zero resolution here yields an infinite or NaN value.
        return position / resolution;
    }

    public static bool IsClipped(this IValueAxis valueAxis, double value)
    {
        // A value within the threshold of either axis end, or of either break edge, is not treated
        // as clipped.
        double threshold = ValueAxisModule.ClippingThreshold(valueAxis.Resolution);
        if (value < valueAxis.MinValue - threshold)
        {
            return true;
        }

        if (value > valueAxis.MaxValue + threshold)
        {
            return true;
        }

        // The break is tested whatever the sign of the value, with its interior narrowed by the
        // threshold on each side.
        if (valueAxis.AxisBreak.HasValue && value > valueAxis.AxisBreak.Value.MinValue + threshold && value < valueAxis.AxisBreak.Value.MaxValue - threshold)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Inverts GetPositionWithAxisBreak. Positions inside the break are spread linearly over the
    /// hidden value range.
    /// </summary>
    private static double GetValueFromPositionWithAxisBreak(AxisBreak axisBreak, double position, double resolution)
    {
        double hidden = axisBreak.MaxValue - axisBreak.MinValue;
        if (position.GreaterThan(0.0) && axisBreak.MaxValue.GreaterThan(0.0))
        {
            double start = resolution * axisBreak.MinValue;
            if (position.GreaterThan(start))
            {
                if (position.LessThan(start + axisBreak.Size))
                {
                    // Inverts the forward example: position 85 gives 40 + 5 / 10 × 20 = 50.
                    return axisBreak.MinValue + (position - start) / axisBreak.Size * hidden;
                }

                // Past the gap, the Size is removed and the hidden range added back: position 110
                // gives 100 / 2 + 20 = 70.
                return (position - axisBreak.Size) / resolution + hidden;
            }
        }
        else if (position.LessThan(0.0) && axisBreak.MinValue.LessThan(0.0) && position.LessThan(resolution * axisBreak.MaxValue))
        {
            double end = resolution * axisBreak.MaxValue;
            if (position.GreaterThan(end - axisBreak.Size))
            {
                return axisBreak.MaxValue - (end - position) / axisBreak.Size * hidden;
            }

            // Below the gap on the negative side, with a break of -60..-40, Size 10 and resolution
            // 2: position -110 gives -100 / 2 - 20 = -70.
            return (position + axisBreak.Size) / resolution - hidden;
        }

        return position / resolution;
    }
}
