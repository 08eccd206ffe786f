/*
 * A colour binding that returns the fill colour resolved at the same node path as the chained
 * property. Equals only checks the type, so any two instances compare equal. The serializer skips
 * the constructor; the class has no fields to restore.
 */
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class FillBindingStrategy : IColorBindingStrategy, IEquatable<IColorBindingStrategy>
{
    public bool Equals(IColorBindingStrategy other)
        => other is FillBindingStrategy;

    public Color ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        => properties.ResolveValue<Color, FillProperty>(chainedProperty.Path, ambientContext, calculations);

    public sealed class Serializer : CompositeSerializer<FillBindingStrategy>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
