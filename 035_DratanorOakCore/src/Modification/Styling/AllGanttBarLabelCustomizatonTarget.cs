/*
 * Defines a styling target with no state that pairs, in an AllSelector, a match on
 * GanttBarLabelAnnotation with a DescendantsOfSelector built on GanttBarAnnotation. Equals, the
 * hash code and IsSubsetOf read no instance data, because the class has none.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllGanttBarLabelCustomizatonTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllGanttBarLabelCustomizatonTarget;

    /// <summary>
    /// Routes object equality through the interface overload, so null or any object that is not a
    /// customization target gives false, and any instance of this class gives true.
    /// </summary>
    public override bool Equals(object? obj) => obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// A constant hash is consistent with an Equals that treats every instance as equal.
    /// </summary>
    public override int GetHashCode() => 1749066324;

    
    /// <summary>
    /// Builds a new selector tree on each call, so callers never share a selector instance.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => new AllSelector(
        new AnnotationTypeSelector<GanttBarLabelAnnotation>(),
        new DescendantsOfSelector(
            new AnnotationTypeSelector<GanttBarAnnotation>()
        )
    );


    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is AllGanttBarLabelCustomizatonTarget;
    }

    public sealed class Serializer : CompositeSerializer<AllGanttBarLabelCustomizatonTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
