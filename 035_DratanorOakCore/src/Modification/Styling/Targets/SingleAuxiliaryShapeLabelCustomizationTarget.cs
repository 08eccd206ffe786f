/*
 * Styling target for the labels of one auxiliary shape. The selector pairs an
 * AuxiliaryShapeLabelAnnotation type check with a DescendantsOfSelector around the
 * AuxiliaryShapeSelector for Key.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Selectors.AuxiliaryShapes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling.Targets;

public readonly record struct SingleAuxiliaryShapeLabelCustomizationTarget(AuxiliaryShapeKey Key) : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is SingleAuxiliaryShapeLabelCustomizationTarget t && this == t;
    public ISyntaxNodeSelector GetSelector() => new AllSelector(
        new AnnotationTypeSelector<AuxiliaryShapeLabelAnnotation>(),
        new DescendantsOfSelector(new AuxiliaryShapeSelector(Key)));
    /// <summary>
    /// Contained only in a label target with the same Key or in
    /// AllAuxiliaryShapeLabelsCustomizationTarget. The per-type label target and all shape targets
    /// return false, so shape and label targets stay separate families.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        SingleAuxiliaryShapeLabelCustomizationTarget t => this == t,
        AllAuxiliaryShapeLabelsCustomizationTarget => true,
        _ => false,
    };

    public sealed class Serializer : CompositeSerializer<SingleAuxiliaryShapeLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<AuxiliaryShapeKey>(0u, "Key");
        }
    }
}
