/*
 * Defines a styling target with no state that selects nodes carrying GanttProcessAnnotation
 * through a single AnnotationTypeSelector, with no descendant or combination step. Instances are
 * equal whenever their runtime types match.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllGanttProcessCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllGanttProcessCustomizationTarget;

    /// <summary>
    /// Reference equality returns early for self-comparison; null or a non-target object yields
    /// false.
    /// </summary>
    public override bool Equals(object? obj) => 
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// Fixed hash, matching an Equals under which every instance is equal.
    /// </summary>
    public override int GetHashCode() => -918465847;

    
    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<GanttProcessAnnotation>();


    public bool IsSubsetOf(IStaticCustomizationTarget target) => false;


    public sealed class Serializer : CompositeSerializer<AllGanttProcessCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
