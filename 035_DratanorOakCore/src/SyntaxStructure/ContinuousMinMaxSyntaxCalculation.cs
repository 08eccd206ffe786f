/*
 * Wraps another min/max calculation and lets each bound be absolute, automatic or relative. An
 * absolute bound uses its own value, an automatic bound takes the inner result's bound, and a
 * relative bound is a clamped fraction of the inner range. The inner calculation runs only when
 * the combined modes do not match the absolute short-cut.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ContinuousMinMaxSyntaxCalculation : ISyntaxGlobalCalculation<MinMaxSyntaxCalculation.Result>
{
    readonly ISyntaxGlobalCalculation<MinMaxSyntaxCalculation.Result> _inner;

    readonly ModableValue<double, CalculationValueMode> _maximumValue;

    readonly ModableValue<double, CalculationValueMode> _minimumValue;

    public ContinuousMinMaxSyntaxCalculation(ModableValue<double, CalculationValueMode> minimumValue, ModableValue<double, CalculationValueMode> maximumValue, ISyntaxGlobalCalculation<MinMaxSyntaxCalculation.Result> inner)
    {
        _minimumValue = minimumValue ?? throw new ArgumentNullException(nameof(minimumValue));
        _maximumValue = maximumValue ?? throw new ArgumentNullException(nameof(maximumValue));
        _inner = inner ?? throw new ArgumentNullException(nameof(inner));
    }

    /// <summary>
    /// Relative example: with an inner range of 10..50 and a fraction of 0.25, the bound is 10 + 40
    /// * 0.25 = 20. A fraction of 1.5 clamps to 1 and gives 50.
    /// </summary>
    double Calculate(ModableValue<double, CalculationValueMode> input, double automaticValue, MinMaxSyntaxCalculation.Result result)
    {
        if (input.Mode is CalculationValueMode.Absolute)
            return input.Value;

        if (input.Mode is CalculationValueMode.Automatic)
            return automaticValue;

        if (input.Mode is CalculationValueMode.Relative)
        {
            var diff = result.MaxValue - result.MinValue;
            var fraction = input.Value;

            fraction = Math.Max(0d, fraction);
            fraction = Math.Min(1d, fraction);

            return result.MinValue + (diff * fraction);
        }
        // Any mode other than the three handled above throws.
        throw new NotSupportedException($"Unsupported calculation mode: {input.Mode}");
    }

    public MinMaxSyntaxCalculation.Result Calculate(ImmutableArray<ISyntaxNodePath> paths, ISyntaxAmbientContext ambientContext)
    {
        // The two modes are combined with a bitwise OR, so whether this short-cut applies depends
        // on the enum's underlying values. When it does apply, the inner calculation is never run.
        if ((_minimumValue.Mode | _maximumValue.Mode) is CalculationValueMode.Absolute)
            return new MinMaxSyntaxCalculation.Result(_minimumValue.Value, _maximumValue.Value);
        
        var innerResult = _inner.Calculate(paths, ambientContext);

        // The same OR comparison is used here. A match returns the inner result unchanged.
        if ((_minimumValue.Mode | _maximumValue.Mode) is CalculationValueMode.Automatic)
            return innerResult;

        var minValue = Calculate(_minimumValue, innerResult.MinValue, innerResult);
        var maxValue = Calculate(_maximumValue, innerResult.MaxValue, innerResult);

        return new MinMaxSyntaxCalculation.Result(minValue, maxValue);
    }
}
