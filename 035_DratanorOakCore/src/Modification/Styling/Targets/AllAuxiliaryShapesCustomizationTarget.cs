/*
 * Styling target for auxiliary shapes of any type. Its selector matches nodes by
 * IAuxiliaryShapeSyntaxAnnotation, and having no fields, all instances are equal.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling.Targets;

public readonly record struct AllAuxiliaryShapesCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllAuxiliaryShapesCustomizationTarget;
    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<IAuxiliaryShapeSyntaxAnnotation>();
    /// <summary>
    /// Only another all-shapes target contains it. The per-type and single-shape targets name this
    /// one as their superset, not the reverse.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target is AllAuxiliaryShapesCustomizationTarget;

    public sealed class Serializer : CompositeSerializer<AllAuxiliaryShapesCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
