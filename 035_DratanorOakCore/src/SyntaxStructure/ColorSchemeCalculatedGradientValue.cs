/*
 * Maps a node's numeric data onto a position along a colour scheme's gradient. ResolveValueCore
 * reads the data at the chained property's path under the constraint. It then fetches the min/max
 * result from the calculation collection and turns the value into a fraction from 0 to 1, reversed
 * if the direction asks for it. Finally it asks the resolved scheme for the colour at that
 * fraction. Validate checks only the scheme reference.
 */
using Grunt.Chromatics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ColorSchemeCalculatedGradientValue : ISyntaxPropertyValidationValue<Color>
{
    readonly ISyntaxGlobalCalculation<MinMaxSyntaxCalculation.Result> _calculation;

    readonly DataPointerConstraint _constraint;

    readonly BlendDirection _direction;

    readonly PropertyOrigin _origin;

    readonly IColorSchemePointer _pointer;

    public ColorSchemeCalculatedGradientValue(IColorSchemePointer pointer, ISyntaxGlobalCalculation<MinMaxSyntaxCalculation.Result> calculation, PropertyOrigin origin, DataPointerConstraint constraint, BlendDirection direction)
    {
        _pointer = pointer;
        _calculation = calculation;
        _origin = origin;
        _constraint = constraint;
        _direction = direction;
    }

    /// <summary>
    /// The result stays in 0..1. With min 10 and max 30, a value of 25 gives (25 - 10) / 20 = 0.75,
    /// a value of 40 gives 1 and a value of 5 gives 0. If max is below min, diff clamps to 0 and
    /// one of the two early returns always applies.
    /// </summary>
    double CalculateFraction(double value, MinMaxSyntaxCalculation.Result minmax)
    {
        var diff = Math.Max(0d, minmax.MaxValue - minmax.MinValue);

        // This check comes before the division, so when min equals max a value at that point
        // returns 1 instead of dividing by zero.
        if (value >= minmax.MaxValue)
            return 1d;

        if (value < minmax.MinValue || double.IsInfinity(diff))
            return 0d;

        return ((value - minmax.MinValue) / diff);
    }

    static Color ResolveColor(IColorPointer pointer, ISyntaxAmbientContext ambientContext)
        => ColorPointerResolver.Resolve(pointer, ambientContext);

    Color ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // The value stays 0 when the path has no data or when the data is not a single number run.
        var actualValue = 0d;

        if (DataPointer.GetData(chainedProperty.Path, ambientContext, _constraint) is {} actualData)
        {
            if (actualData.IsSingleInline<NumberRun>(out var numberRun))
                actualValue = numberRun.Number.Value;
        }

        var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
        var minmax = calculations.GetCalculation<MinMaxSyntaxCalculation.Result>(_calculation, resolver);
        var fraction = CalculateFraction(actualValue, minmax);

        // For a reversed direction, a fraction of 0.75 becomes 0.25.
        if (_direction is BlendDirection.Reversed)
            fraction = 1d - fraction;

        var pointer = ambientContext.ResolveExternalReference<IColorSchemePointer, IColorScheme>(_pointer);

        return ResolveColor(pointer.GetColor(fraction), ambientContext);
    }

    public ITraceableValue<Color> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        => new TraceableValue<Color>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);

    public bool Validate(ISyntaxAmbientContext ambientContext)
        => ambientContext.ValidateExternalReference<IColorSchemePointer, IColorScheme>(_pointer);
}
