/*
 * Resolves paragraph spacing by delegating to the wrapped IParagraphSpacingValue, passing the node
 * path, chained resolver, context and calculations. The property collection is not forwarded.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class ParagraphSpacingPropertyValue : ISyntaxPropertyValue<double>
{
    public ParagraphSpacingPropertyValue(IParagraphSpacingValue paragraphSpacingValue)
    {
        ParagraphSpacingValue = paragraphSpacingValue;
    }

    public IParagraphSpacingValue ParagraphSpacingValue { get; }

    public ITraceableValue<double> ResolveValue(
    ISyntaxAmbientContext ambientContext,
    ISyntaxChainedValueResolver<double> chainedProperty,
    ISyntaxPropertyCollection properties,
    ISyntaxCalculationResultCollection calculations)
    {
        return ParagraphSpacingValue.Resolve(
            path: chainedProperty.Path,
            chainedProperty: chainedProperty,
            ambientContext: ambientContext,
            calculations: calculations);
    }
}
