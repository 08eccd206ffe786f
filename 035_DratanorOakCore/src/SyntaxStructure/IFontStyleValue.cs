/*
 * Resolves a FontStyle at a node path as a traceable value, using the chained resolver, the
 * ambient context and calculation results.
 */
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface IFontStyleValue
{
    TraceableValue<FontStyle> Resolve(
        ISyntaxNodePath path,
        ISyntaxChainedValueResolver<FontStyle> chainedProperty,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations);
}
