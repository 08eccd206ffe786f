/*
 * Resolves a color by deferring to the chained resolver with the ambient context and calculations,
 * ignoring the property collection.
 */
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Calculations;

public sealed class TextColorBindingStrategy : IColorBindingStrategy
{
    public bool Equals(IColorBindingStrategy? other) => other is TextColorBindingStrategy;

    public Color ResolveValue(ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations) =>
        chainedProperty.ResolveValue(ambientContext, calculations);

    public sealed class Serializer : CompositeSerializer<TextColorBindingStrategy>
    {
        /// <summary>
        /// The type has no fields, so skipping the constructor loses no state.
        /// </summary>
        protected override void Configure() => SkipConstructor = true;
    }
}
