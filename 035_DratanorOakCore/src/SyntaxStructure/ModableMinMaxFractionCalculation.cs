/*
 * Maps one node's number to a fraction between 0 and 1 of a min–max range. Each bound is either a
 * user value or, in automatic mode, comes from the MinMaxSyntaxCalculation result across the
 * nodes. Calculate clamps the node's value into the range and divides its offset from the minimum
 * by the span.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ModableMinMaxFractionCalculation : ISyntaxLocalCalculation<double>
{
    public static (double minValue, double maxValue) CalculateAutoMinMax(
        double aggregatedMin,
        double aggregatedMax)
    {
        double min;
        double max;

        // With no negative data the range is anchored at 0 and covers at least [0, 1]. Examples:
        // (0.2, 0.7) gives (0, 1); (3, 12) gives (0, 12); (-4, 9) stays (-4, 9).
        if (aggregatedMin >= 0)
        {
            if (aggregatedMax <= 1)
            {
                min = 0;
                max = 1;
            }
            else
            {
                min = 0;
                max = aggregatedMax;
            }
        }
        else
        {
            min = aggregatedMin;
            max = aggregatedMax;
        }

        return (min, max);
    }

    private MinMaxSyntaxCalculation Calculation { get; }

    public ModableValue<double> Max { get; }

    public ModableValue<double> Min { get; }

    public double Value { get; }

    public ModableMinMaxFractionCalculation(
        ModableValue<double> min,
        ModableValue<double> max,
        MinMaxSyntaxCalculation calculation)
    {
        Calculation = calculation;
        Min = min;
        Max = max;
    }

    private (double minValue, double maxValue) CalculateAbsoluteMinMax(
        MinMaxSyntaxCalculation.Result aggregation)
    {
        var min = Min.Value;
        var max = Max.Value;

        if (Min.Mode == SettingMode.Automatic &&
            Max.Mode == SettingMode.Automatic)
        {
            var autoMin = aggregation.MinValue;
            var autoMax = aggregation.MaxValue;

            var result = CalculateAutoMinMax(autoMin, autoMax);

            min = result.minValue;
            max = result.maxValue;
        }
        else if (Min.Mode == SettingMode.Automatic)
        {
            min = aggregation.MinValue;
        }
        else if (Max.Mode == SettingMode.Automatic)
        {
            max = aggregation.MaxValue;
        }

        return (min, max);
    }

    public double Calculate(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations,
        ISyntaxPropertyResolver propertyResolver)
    {
        var data = path.GetData(ambientContext);

        // Nodes whose data is not a single NumberRun get 0.
        if (data is null || !data.IsSingleInline<NumberRun>(out var numberRun))
            return 0;

        var value = numberRun.Number.Value;

        var result = calculations.GetCalculation(
            Calculation,
            propertyResolver);

        var (min, max) = CalculateAbsoluteMinMax(result);

        // An empty or inverted range, with max at or within IsLessThanOrCloseTo's tolerance of
        // min, returns 1 instead of dividing by a zero or negative span.
        if (max.IsLessThanOrCloseTo(min))
            return 1;

        if (value > max)
            value = max;

        if (value < min)
            value = min;

        // Example: the range (0, 12) maps 3 to 0.25, and maps 15, clamped to 12, to 1.
        return (value - min) / (max - min);
    }
}
