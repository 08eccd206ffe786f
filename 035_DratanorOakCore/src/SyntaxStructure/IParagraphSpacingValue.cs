/*
 * Resolves paragraph spacing at a node path as a traceable double, using the chained resolver,
 * context and calculations.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface IParagraphSpacingValue
{
    TraceableValue<double> Resolve(
        ISyntaxNodePath path,
        ISyntaxChainedValueResolver<double> chainedProperty,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations);
}
