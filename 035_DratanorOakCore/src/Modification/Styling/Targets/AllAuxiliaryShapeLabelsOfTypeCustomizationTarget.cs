/*
 * Styling target for the labels of auxiliary shapes of one type. GetSelector passes two selectors
 * to AllSelector: one for AuxiliaryShapeLabelAnnotation nodes, and a DescendantsOfSelector around
 * the selector for the shape type.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Selectors.AuxiliaryShapes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling.Targets;

public readonly record struct AllAuxiliaryShapeLabelsOfTypeCustomizationTarget(
    AuxiliaryShapeType Type) : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllAuxiliaryShapeLabelsOfTypeCustomizationTarget t && this == t;
    public ISyntaxNodeSelector GetSelector() => new AllSelector(
        new AnnotationTypeSelector<AuxiliaryShapeLabelAnnotation>(),
        new DescendantsOfSelector(AuxiliaryShapeTypeToSelector(Type)));

    /// <summary>
    /// Maps the four known shape types to their annotation classes. Any other value, such as a cast
    /// undefined enum value, throws InvalidOperationException when GetSelector runs, not when the
    /// struct is created.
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
    /// True only for a label target with the same Type or for
    /// AllAuxiliaryShapeLabelsCustomizationTarget. A Textbox label target checked against an Arrow
    /// label target returns false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        AllAuxiliaryShapeLabelsOfTypeCustomizationTarget t when this == t => true,
        AllAuxiliaryShapeLabelsCustomizationTarget => true,
        _ => false,
    };

    public sealed class Serializer : CompositeSerializer<AllAuxiliaryShapeLabelsOfTypeCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Type is the struct's only state and is registered as member 0.
            RegisterMember<AuxiliaryShapeType>(0u, "Type");
        }
    }
}
