/*
 * Resolves a baseline alignment for a node path into a traceable value, using a chained resolver
 * for the same type, the ambient context and the calculation results.
 */
using Dratanor.Elements;
using Dratanor.Elements.Text;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public interface IBaselineAlignmentValue
{
    TraceableValue<BaselineAlignment> Resolve(ISyntaxNodePath path,
        ISyntaxChainedValueResolver<BaselineAlignment> chainedProperty, ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations);
}
