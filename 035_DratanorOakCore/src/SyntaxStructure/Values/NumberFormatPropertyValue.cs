/*
 * Supplies a number format by delegating resolution entirely to the wrapped INumberFormatValue. It
 * forwards the node path together with the chained resolver, property collection and calculations.
 */
using Dratanor.Data.NumberFormatting;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class NumberFormatPropertyValue : ISyntaxPropertyValue<INumberFormat>
{
    public NumberFormatPropertyValue(INumberFormatValue numberFormatValue)
    {
        NumberFormatValue = numberFormatValue;
    }

    public INumberFormatValue NumberFormatValue { get; }

    public ITraceableValue<INumberFormat> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // Origin and tracing come from the wrapped value's own Resolve result, not from this
        // class.
        return NumberFormatValue.Resolve(
            path: chainedProperty.Path,
            ambientContext: ambientContext,
            chainedProperty: chainedProperty,
            properties: properties,
            calculations: calculations);
    }
}
