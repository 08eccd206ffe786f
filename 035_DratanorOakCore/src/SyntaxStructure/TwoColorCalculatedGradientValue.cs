/*
 * Colors a property by placing one data value on a gradient between two colors. The minimum and
 * maximum come from a shared min/max calculation. ResolveValue reads the number stored at the
 * chained property's path and fetches the calculation's cached result. It then resolves both end
 * colors, swaps them for a reversed direction, and interpolates. The color is returned wrapped
 * with the stored origin. Validate checks only the two color sources.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class TwoColorCalculatedGradientValue(
    ISyntaxPropertyValidationValue<Color> startColor,
    ISyntaxPropertyValidationValue<Color> endColor,
    ISyntaxGlobalCalculation<MinMaxSyntaxCalculation.Result> calculation,
    PropertyOrigin origin,
    DataPointerConstraint constraint,
    BlendDirection direction) : ISyntaxPropertyValidationValue<Color>
{
    private readonly ISyntaxGlobalCalculation<MinMaxSyntaxCalculation.Result> _calculation = calculation;

    private readonly DataPointerConstraint _constraint = constraint;

    private readonly BlendDirection _direction = direction;

    private readonly ISyntaxPropertyValidationValue<Color> _endColor = endColor;

    private readonly PropertyOrigin _origin = origin;

    private readonly ISyntaxPropertyValidationValue<Color> _startColor = startColor;

    /// <summary>
    /// A negative span is clamped to zero. With min 10 and max 30, the value 20 gives 20/20 = 0.5,
    /// halfway between the colors. The value 30 or above returns the end color, and anything below
    /// 10 returns the start color.
    /// </summary>
    private static Color MapValueToColor(double value, double min, double max, Color startColor, Color endColor)
    {
        double range = Math.Max(0, max - min);
        // This check comes before the division, and so does the next one. A zero span is only
        // reached when min equals max, and then the value is either at least max or below min. The
        // division therefore always sees a positive range.
        if (value >= max)
        {
            return endColor;
        }

        if (value < min || double.IsInfinity(range) || double.IsNaN(range))
        {
            return startColor;
        }

        double percentage = (value - min) / range;
        return startColor.LerpWithColor(endColor, (float)percentage);
    }

    private Color ResolveValueCore(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // Stays 0 unless the data at the path is exactly one number run. Comparing with true also
        // covers a null lookup result.
        double value = 0;
        Text? stacked = DataPointer.GetData(chainedProperty.Path, ambientContext, _constraint);
        if (stacked?.IsSingleInline<NumberRun>(out NumberRun? run) == true)
        {
            value = run.Number.Value;
        }

        var resolver = new SyntaxPropertyResolver(properties, ambientContext, calculations);
        // The min/max result is requested through the shared calculation collection, with a
        // resolver built over the same properties and context.
        MinMaxSyntaxCalculation.Result calculationResult =
            calculations.GetCalculation(_calculation, resolver);
        var startColor = _startColor.ResolveValue(ambientContext, chainedProperty, properties, calculations);
        var endColor = _endColor.ResolveValue(ambientContext, chainedProperty, properties, calculations);
        // Reversing only swaps which resolved color sits at the minimum and which sits at the
        // maximum. The position on the gradient is unchanged.
        if (_direction == BlendDirection.Reversed)
        {
            (startColor, endColor) = (endColor, startColor);
        }

        return MapValueToColor(
            value,
            calculationResult.MinValue,
            calculationResult.MaxValue,
            startColor.Value,
            endColor.Value);
    }

    public ITraceableValue<Color> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        Color value = ResolveValueCore(ambientContext, chainedProperty, properties, calculations);
        return new TraceableValue<Color>(value, _origin);
    }

    public bool Validate(ISyntaxAmbientContext ambientContext) =>
        _startColor.Validate(ambientContext) && _endColor.Validate(ambientContext);
}
