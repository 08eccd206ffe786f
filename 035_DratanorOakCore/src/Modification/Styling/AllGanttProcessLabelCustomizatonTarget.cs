/*
 * Defines a styling target with no state that pairs, in an AllSelector, a match on
 * GanttProcessLabelAnnotation with a DescendantsOfSelector built on GanttProcessAnnotation. Its
 * identity rests on the runtime type alone.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllGanttProcessLabelCustomizatonTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllGanttProcessLabelCustomizatonTarget;

    /// <summary>
    /// Object equality passes through the interface overload, so null gives false and any instance
    /// of this class gives true.
    /// </summary>
    public override bool Equals(object? obj) => obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// Constant, so all instances hash alike as the Equals contract requires.
    /// </summary>
    public override int GetHashCode() => 1749066325;

    
    public ISyntaxNodeSelector GetSelector() => new AllSelector(
        new AnnotationTypeSelector<GanttProcessLabelAnnotation>(),
        new DescendantsOfSelector(
            new AnnotationTypeSelector<GanttProcessAnnotation>()
        )
    );

    /// <summary>
    /// Only another instance of this type counts; IsSubsetOf(new AllLabelsCustomizationTarget()) is
    /// false.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is AllGanttProcessLabelCustomizatonTarget;
    }

    public sealed class Serializer : CompositeSerializer<AllGanttProcessLabelCustomizatonTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
