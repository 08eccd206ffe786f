/*
 * Resolves a font color at a node path as a TraceableValue, using the chained resolver, context,
 * properties and calculations; Validate checks against the ambient context alone.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface IFontColorValue
{
    TraceableValue<Color> Resolve(
        ISyntaxNodePath path,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations);

    bool Validate(ISyntaxAmbientContext ambientContext);
}
