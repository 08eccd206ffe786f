/*
 * Defines a styling target with no state that pairs, in an AllSelector, a match on
 * GanttMilestoneLabelAnnotation with a DescendantsOfSelector built on GanttMilestoneAnnotation.
 * Equality and the subset check depend only on the runtime type.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllGanttMilestoneLabelCustomizatonTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllGanttMilestoneLabelCustomizatonTarget;

    /// <summary>
    /// Delegates to the interface overload after a type test, so null gives false and any instance
    /// of this class gives true.
    /// </summary>
    public override bool Equals(object? obj) => obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// A constant hash keeps equal instances in the same hash bucket.
    /// </summary>
    public override int GetHashCode() => 1749066324;

    
    public ISyntaxNodeSelector GetSelector() => new AllSelector(
        new AnnotationTypeSelector<GanttMilestoneLabelAnnotation>(), new DescendantsOfSelector(
            new AnnotationTypeSelector<GanttMilestoneAnnotation>()
        )
    );


    /// <summary>
    /// True only for this exact target type.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is AllGanttMilestoneLabelCustomizatonTarget;
    }

    /// <summary>
    /// Configure only sets SkipConstructor, and the class has no fields, so the type itself is the
    /// whole serialized value.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AllGanttMilestoneLabelCustomizatonTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
