/*
 * Supplies a radar scale label color that falls back to an axis-derived color.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class RadarScaleLabelColorValue : ISyntaxPropertyValue<Color>
{
    public ITraceableValue<Color> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var value = chainedProperty.ResolveContainer(ambientContext, calculations);
        // A color whose origin ranks above Default, or a fully transparent one (alpha 0), is kept
        // as resolved. Only default-origin visible colors are replaced.
        if (value.Origin > PropertyOrigin.Default || value.Value.A == 0)
        {
            return value;
        }

        var color = RadarAxisBindingStrategy.ResolveColor(
            ambientContext,
            chainedProperty.Path,
            properties,
            calculations);
        // WithValue swaps in the axis color while keeping the resolved value's origin.
        return value.WithValue(color);
    }
}
