/*
 * Colour binding that returns the secondary fill property resolved at the same node path as the
 * property being resolved. Equality through IColorBindingStrategy checks only the type, so any two
 * instances match there. The serializer skips the constructor.
 */
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class SecondaryFillBindingStrategy : IColorBindingStrategy, IEquatable<IColorBindingStrategy>
{
    public bool Equals(IColorBindingStrategy? other) => other is SecondaryFillBindingStrategy;
    public Color ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        return properties.ResolveValue<Color, SecondaryFillProperty>(chainedProperty.Path, ambientContext, calculations);
    }

    public sealed class Serializer : CompositeSerializer<SecondaryFillBindingStrategy>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
        }
    }
}
