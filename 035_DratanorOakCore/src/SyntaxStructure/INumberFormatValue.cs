/*
 * Resolves a number format at a node path as a traceable value; unlike the font interfaces, the
 * ambient context comes before the chained resolver.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface INumberFormatValue
{
    TraceableValue<INumberFormat> Resolve(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations);
}
