/*
 * Defines a styling target with no state that selects every node carrying GridlineAnnotation
 * through one AnnotationTypeSelector. Equality and the subset check depend only on the runtime
 * type.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllGridlinesCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllGridlinesCustomizationTarget;

    /// <summary>
    /// Short-circuits on the same reference; otherwise null or a non-target object gives false.
    /// </summary>
    public override bool Equals(object? obj) => 
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// A fixed hash is consistent with all instances comparing equal.
    /// </summary>
    public override int GetHashCode() => -1212111561;

    
    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<GridlineAnnotation>();

    /// <summary>
    /// Accepts only this same type, so it is a subset of nothing broader.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is AllGridlinesCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<AllGridlinesCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
