/*
 * Defines a styling target with no state whose selector is an AnySelector over five
 * annotation-type selectors: total labels, category labels, legend series,
 * IStandardLabelAnnotation and auxiliary-shape labels. Several narrower label targets list this
 * type in their IsSubsetOf, while this one accepts only itself.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllLabelsCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllLabelsCustomizationTarget;

    /// <summary>
    /// Returns early on the same reference; null or a non-target object falls through to false.
    /// </summary>
    public override bool Equals(object? obj) => 
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// Constant hash, so equal instances always land together.
    /// </summary>
    public override int GetHashCode() => -1399560;

    
    /// <summary>
    /// AnySelector.Create receives a collection expression of five selectors, one of which uses the
    /// interface IStandardLabelAnnotation as its type argument rather than a concrete annotation
    /// class; a new label kind must be added to this list to be reached.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() =>

        AnySelector.Create([
            new AnnotationTypeSelector<TotalLabelSyntaxAnnotation>(),
            new AnnotationTypeSelector<CategoryLabelAnnotation>(),
            new AnnotationTypeSelector<LegendSeriesAnnotation>(),
            new AnnotationTypeSelector<IStandardLabelAnnotation>(),
            new AnnotationTypeSelector<AuxiliaryShapeLabelAnnotation>()]);


    /// <summary>
    /// Only this type is accepted, even though narrower label targets treat it as their superset.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is AllLabelsCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<AllLabelsCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
