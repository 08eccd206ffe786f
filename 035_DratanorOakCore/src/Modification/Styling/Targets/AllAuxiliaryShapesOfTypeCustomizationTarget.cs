/*
 * Styling target for all auxiliary shapes of one AuxiliaryShapeType, selected by that type's
 * annotation class. IsSubsetOf places it under AllAuxiliaryShapesCustomizationTarget and under an
 * equal per-type target.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Selectors.AuxiliaryShapes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling.Targets;

public readonly record struct AllAuxiliaryShapesOfTypeCustomizationTarget(AuxiliaryShapeType Type) : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllAuxiliaryShapesOfTypeCustomizationTarget t && this == t;
    /// <summary>
    /// The selector is built on each call, so an unsupported Type only fails here, not at
    /// construction.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => AuxiliaryShapeTypeToSelector(Type);

    /// <summary>
    /// Same mapping as in the label-of-type target. A new shape type has to be added to both
    /// switches, or GetSelector throws InvalidOperationException.
    /// </summary>
    private static ISyntaxNodeSelector AuxiliaryShapeTypeToSelector(AuxiliaryShapeType type) => type switch
    {
        AuxiliaryShapeType.Textbox => new AnnotationTypeSelector<TextboxAuxiliaryShapeAnnotation>(),
        AuxiliaryShapeType.Rectangle => new AnnotationTypeSelector<RectangleAuxiliaryShapeAnnotation>(),
        AuxiliaryShapeType.Arrow => new AnnotationTypeSelector<ArrowAuxiliaryShapeAnnotation>(),
        AuxiliaryShapeType.Counter => new AnnotationTypeSelector<CounterAuxiliaryShapeAnnotation>(),
        _ => throw new InvalidOperationException($"Unsupported auxiliary shape type: {nameof(type)}"),
    };
    /// <summary>
    /// Record equality compares Type. For Type = Counter, a Rectangle target gives false while
    /// AllAuxiliaryShapesCustomizationTarget gives true.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllAuxiliaryShapesOfTypeCustomizationTarget t when this == t => true,
        AllAuxiliaryShapesCustomizationTarget => true,
        _ => false,
    };

    public sealed class Serializer : CompositeSerializer<AllAuxiliaryShapesOfTypeCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<AuxiliaryShapeType>(0u, "Type");
        }
    }
}
