/*
 * Resolves a Thickness by first resolving the chained value, then adding this record's Margin to
 * it and tagging the sum with Origin.
 */
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed record AddativeMarginValue(Thickness Margin, PropertyOrigin Origin) : ISyntaxPropertyValue<Thickness>
{
    public ITraceableValue<Thickness> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Thickness> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var baseValue = chainedProperty.ResolveValue(ambientContext, calculations);
        return TraceableValue.Create(baseValue + Margin, Origin);
    }
}
