/*
 * Supplies a number format taken from the source data. When the resolved data text is exactly one
 * number run, that run's composite format is used; otherwise the chained property decides. Either
 * way the result carries the origin given at construction.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

/// <summary>
/// A number format syntax property value that is populated with data from the source.
/// </summary>
public sealed class NumberFormatFromSourceValue : ISyntaxPropertyValue<INumberFormat>
{
    private readonly PropertyOrigin _origin;

    /// <summary>
    /// Construct a <see cref="NumberFormatFromSourceValue"/> instance.
    /// </summary>
    /// <param name="origin">The origin of the property value.</param>
    public NumberFormatFromSourceValue(PropertyOrigin origin)
    {
        _origin = origin;
    }

    private INumberFormat ResolveValueCore(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // The data text is resolved at the same path as the chained property and is treated as
        // non-null here.
        var text = properties.ResolveValue<Text, DataProperty>(chainedProperty.Path, ambientContext, calculations);

        // A text holding anything other than a single number run, such as two runs or plain text,
        // falls through to the chained value.
        if (text!.IsSingleInline<NumberRun>(out var numberRun))
        {
            return new ProxyNumberFormat(numberRun.Number.CompositeFormat);
        }

        return chainedProperty.ResolveValue(ambientContext, calculations);
    }

    /// <inheritdoc/>
    public ITraceableValue<INumberFormat> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var result = ResolveValueCore(ambientContext, chainedProperty, properties, calculations);
        return new TraceableValue<INumberFormat>(result, _origin);
    }
}
