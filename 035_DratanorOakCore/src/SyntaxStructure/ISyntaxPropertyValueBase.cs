/*
 * Property value that produces a traceable value from the ambient context, a chained resolver for
 * the same type, the property collection and the calculation results.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxPropertyValueBase<TValue>
{
    ITraceableValue<TValue> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<TValue> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations);
}
