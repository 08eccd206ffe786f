/*
 * Declares how a property value resolves into a traceable value, drawing on the ambient context, a
 * chained resolver, the other properties and the calculation results.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxPropertyValueBase<TValue>
{
    ITraceableValue<TValue> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<TValue> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations);
}
