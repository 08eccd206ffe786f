/*
 * Selects nodes carrying an AuxiliaryFillGraphicsAnnotation; the target holds no data, so all
 * instances are interchangeable.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllAuxiliaryFillCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AllAuxiliaryFillCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }

    /// <summary>
    /// Any instance of this type counts as equal, since there is no state to compare; null and
    /// other target types give false.
    /// </summary>
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this))
        {
            return true;
        }

        return other is AllAuxiliaryFillCustomizationTarget;
    }

    /// <summary>
    /// Objects that are not targets fail the pattern, and targets are compared through the
    /// interface Equals above.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this))
        {
            return true;
        }

        return obj is IStaticCustomizationTarget t && Equals(t);
    }

    public override int GetHashCode()
    {
        // A fixed value agrees with Equals, because every instance equals every other.
        return 20260931;
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AnnotationTypeSelector<AuxiliaryFillGraphicsAnnotation>();
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Only another fill target contains this one.
        return target is AllAuxiliaryFillCustomizationTarget;
    }
}
