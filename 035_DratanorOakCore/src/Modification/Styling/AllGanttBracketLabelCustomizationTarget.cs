/*
 * Defines a styling target with no state that pairs, in an AllSelector, a match on
 * GanttBracketLabelAnnotation with a DescendantsOfSelector built on GanttBracketAnnotation. Its
 * identity is the runtime type alone.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllGanttBracketLabelCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllGanttBracketLabelCustomizationTarget;

    /// <summary>
    /// The reference check returns early when an instance is compared with itself; otherwise null
    /// and objects that are not IStaticCustomizationTarget fall through to false.
    /// </summary>
    public override bool Equals(object? obj) => 
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// A fixed value, so all instances, which Equals treats as equal, hash alike.
    /// </summary>
    public override int GetHashCode() => 910625508;

    
    public ISyntaxNodeSelector GetSelector() => new AllSelector(
        new AnnotationTypeSelector<GanttBracketLabelAnnotation>(),
        new DescendantsOfSelector(
            new AnnotationTypeSelector<GanttBracketAnnotation>()
        )
    );


    /// <summary>
    /// Accepts only this same type; for example, IsSubsetOf(new AllLabelsCustomizationTarget())
    /// returns false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is AllGanttBracketLabelCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<AllGanttBracketLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
