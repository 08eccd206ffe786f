using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class AbsoluteFractionCalculation : ISyntaxLocalCalculation<double>
{
    private MinMaxSyntaxCalculation _calculation;
    private ImmutableArray<HarveyBallStep> _steps;

    /// <summary>
    /// Builds one absolute threshold per step; manual values are kept only while they do not
    /// decrease, the ends fall back to min and max, and gaps are filled by interpolation.
    /// </summary>
    public static double[] CalculateAbsoluteStepValues(double min, double max, ImmutableArray<HarveyBallStep> steps)
    {
        if (steps.Length < 2)
        {
            throw new InvalidOperationException($"Number of steps must be greater than or equal to two (2). Actual = [{steps.Length}]");
        }

        var result = new double[steps.Length];
        var lastIndex = result.Length - 1;
        var maximum = double.NaN;
        var greatestWeight = double.NaN;

        for (var i = 0; i < steps.Length; i++)
        {
            result[i] = double.NaN;
            var modableValue = steps[i].ModableValue;
            ValidateMode(modableValue.Mode);

            // an unknown mode could lead to change of semantic, skipping manual values
            if (modableValue.Mode == SettingMode.Manual)
            {
                // if there is a greater weight than the previous one, update maximum
                if (double.IsNaN(maximum) || modableValue.Value >= maximum)
                {
                    // Manual values lower than an earlier one stay NaN and get interpolated, so
                    // the thresholds never decrease.
                    result[i] = maximum = double.IsNaN(maximum) ? modableValue.Value : Math.Max(maximum, modableValue.Value);
                    // save the first value
                    if (double.IsNaN(greatestWeight))
                    {
                        greatestWeight = maximum;
                    }
                }
            }
        }

        // to have a start point prior to the first result value or interpolation we store a value from min or maximum
        // the value must be lesser or equal to the first value or continue after the existing maximum, which must not be NaN
        if (double.IsNaN(result[0]) && !double.IsNaN(min))
        {
            // The start is clamped so it never exceeds the first manual value, e.g. min 5 with
            // first manual 3 gives 3.
            result[0] = double.IsNaN(greatestWeight) ? min : Math.Min(greatestWeight, min);
        }

        // likewise, to have the end point (at the end of the array) there has to be a valid non-NaN value from model or max
        if (double.IsNaN(result[lastIndex]) && !double.IsNaN(max))
        {
            // The end never falls below the largest manual value, e.g. max 8 with manual 10 gives
            // 10.
            result[lastIndex] = double.IsNaN(maximum) ? max : Math.Max(maximum, max);
        }

        // interpolate between available steps
        var lowIndex = 0;
        // If min or max is NaN an end can stay NaN, and any steps outside the non-NaN anchors keep
        // NaN.
        for (var i = 1; i < result.Length; i++)
        {
            if (!double.IsNaN(result[i]))
            {
                InterpolateSteps(result, lowIndex, i);
                lowIndex = i;
            }
        }

        return result;
    }

    public AbsoluteFractionCalculation(ImmutableArray<HarveyBallStep> steps, MinMaxSyntaxCalculation calculation)
    {
        _steps = steps;
        _calculation = calculation;
    }

    private static double CalculateFraction(double value, double[] steps)
    {
        var stepIndex = FindMatchingStepIndex(value, steps);
        // Maps the step index onto 0..1, e.g. index 2 of 5 steps gives 2 / 4 = 0.5.
        return stepIndex / ((double) steps.Length - 1);
    }

    private static int FindMatchingStepIndex(double value, double[] steps)
    {
        var index = 0;
        var last = steps.Length - 1;

        if (value < steps[index]) return index;

        for (index = 1; index <= last; index++)
        {
            if (value < steps[index])
            {
                var lowStep = steps[index - 1];
                var highStep = steps[index];
                // The value snaps to the nearer threshold, e.g. 4 between 0 and 10 gives the lower
                // index and 5 gives the upper.
                if (value < (lowStep + highStep) / 2) return index - 1;
                return index;
            }
        }

        // Values at or above the last threshold map to the full fraction.
        return last;
    }

    private static void InterpolateSteps(double[] values, int lowIndex, int highIndex)
    {
        // Neighbouring anchors have no steps between them to fill.
        if (highIndex - lowIndex < 2) return;

        var low = values[lowIndex];
        var high = values[highIndex];

        if (high <= low)
            // let all the steps have the same value as the lower one
            for (var i = lowIndex + 1; i < highIndex; i++)
            {
                values[i] = low;
            }
        else
        {
            // Linear fill, e.g. anchors 0 at index 0 and 9 at index 3 give 3 and 6.
            var increment = (high - low) / (highIndex - lowIndex);
            for (var i = lowIndex + 1; i < highIndex; i++)
            {
                values[i] = low + increment * (i - lowIndex);
            }
        }
    }

    private static void ValidateMode(SettingMode mode)
    {
        if (mode != SettingMode.Manual && mode != SettingMode.Automatic
                                       // virtual modes could cause data inconsistency and should never happen
                                       ) throw new NotSupportedException($"Unknown {nameof(SettingMode)}: {mode}");
    }

    public double Calculate(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations, ISyntaxPropertyResolver propertyResolver)
    {
        var text = DataPointer.GetData(path, ambientContext);
        if (text == null || !text.IsSingleInline(out Dratanor.Data.Infrastructure.NumberRun numberRun))
        {
            // Data that is not a single number run yields an empty fraction.
            return 0;
        }
        var value = (double) (numberRun.Number.Value);

        var minMaxResult = calculations.GetCalculation<MinMaxSyntaxCalculation.Result>(_calculation, propertyResolver);
        var min = minMaxResult.MinValue;
        var max = minMaxResult.MaxValue;
        var steps = CalculateAbsoluteStepValues(min, max, _steps);

        return CalculateFraction(value, steps);
    }
}
