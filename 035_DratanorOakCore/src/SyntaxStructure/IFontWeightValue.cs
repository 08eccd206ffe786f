/*
 * Resolves a FontWeight at a node path as a traceable value, using the chained resolver, the
 * ambient context and calculation results.
 */
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface IFontWeightValue
{
    TraceableValue<FontWeight> Resolve(
        ISyntaxNodePath path,
        ISyntaxChainedValueResolver<FontWeight> chainedProperty,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations);
}
