/*
 * Defines a styling target with no state that selects nodes carrying ValueAxisAnnotation through
 * one AnnotationTypeSelector. Instances are equal whenever their runtime types match.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllValueAxisCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => other is AllValueAxisCustomizationTarget;

    /// <summary>
    /// Same-reference shortcut, then delegation; null or a non-target object gives false.
    /// </summary>
    public override bool Equals(object? obj) => 
        obj == this || obj is IStaticCustomizationTarget other && Equals(other);

    /// <summary>
    /// Constant hash, so equal instances always share a bucket.
    /// </summary>
    public override int GetHashCode() => 11783231;

    
    public ISyntaxNodeSelector GetSelector() => new AnnotationTypeSelector<ValueAxisAnnotation>();

    /// <summary>
    /// Accepts only this type; it is not a subset of the value-axis label or title targets.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        return target is AllValueAxisCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<AllValueAxisCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
