/*
 * Takes the fill color from the graphics node linked to the nearest auxiliary annotation, via
 * LinkedGraphicsColorBinding, and forces any visible result to full opacity. ResolveValue discards
 * the inherited value and uses only the chained resolver's path.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Binds a color from AuxiliaryFillGraphicsAnnotation.
/// </summary>
public sealed class AuxiliaryFillBindingStrategy : IColorBindingStrategy, IEquatable<IColorBindingStrategy>
{
    public bool Equals(IColorBindingStrategy? other) => other is AuxiliaryFillBindingStrategy;

    public override bool Equals(object? obj) => obj is AuxiliaryFillBindingStrategy;

    /// <summary>
    /// The constant hash is paired with type-only equality, so every instance hashes alike.
    /// </summary>
    public override int GetHashCode() => 20260930;

    public Color ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        return ResolveColor(ambientContext, chainedProperty.Path, properties, calculations);
    }

    public static Color ResolveColor(
        ISyntaxAmbientContext ambientContext,
        ISyntaxNodePath path,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        Color color = LinkedGraphicsColorBinding.Resolve<IAuxiliarySyntaxAnnotation, AuxiliaryFillGraphicsAnnotation>(ambientContext, path, properties, calculations);

        // Any nonzero alpha becomes 255, so alpha 128 turns fully opaque. Alpha 0 is kept, so a
        // fully transparent color stays transparent.
        if (color.A != 0)
        {
            return color.WithA(255);
        }

        return color;
    }

    /// <summary>
    /// De/Serializer.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AuxiliaryFillBindingStrategy>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
