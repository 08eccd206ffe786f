/*
 * Resolves a color from the closest node on the path that is annotated with
 * IAuxiliarySyntaxAnnotation, reading that node's FillProperty. With no such node it returns
 * black. ResolveValue ignores the inherited value and uses only the chained resolver's path.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class AuxiliaryArrowBindingStrategy : IColorBindingStrategy, IEquatable<IColorBindingStrategy>
{
    public bool Equals(IColorBindingStrategy? other) => other is AuxiliaryArrowBindingStrategy;

    public Color ResolveColor(
        ISyntaxAmbientContext ambientContext,
        ISyntaxNodePath path,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // A null result means no node on the path carries that annotation.
        SyntaxNodePath<IAuxiliarySyntaxAnnotation>? opticNodePath = path.GetClosest<IAuxiliarySyntaxAnnotation>();

        if (opticNodePath is not null)
        {
            return properties.ResolveValue<Color, FillProperty>(opticNodePath, ambientContext, calculations);
        }

        // This is the fallback when the path has no auxiliary node.
        return Colors.Black;
    }

    public Color ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // It delegates with the chained resolver's path, and the inherited color is never
        // consulted.
        return ResolveColor(ambientContext, chainedProperty.Path, properties, calculations);
    }

    /// <summary>
    /// De/Serializer.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AuxiliaryArrowBindingStrategy>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
