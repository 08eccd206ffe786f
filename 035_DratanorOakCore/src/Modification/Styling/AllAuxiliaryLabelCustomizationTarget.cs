/*
 * Selects auxiliary labels: an AllSelector combines a selector for nodes with an
 * AuxiliaryLabelAnnotation with a DescendantsOfSelector over nodes with an
 * IAuxiliarySyntaxAnnotation. The target holds no data, so every instance equals every other and
 * all of them share one hash code.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllAuxiliaryLabelCustomizationTarget : IAuxiliaryLabelTarget, IEquatable<IStaticCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AllAuxiliaryLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }

    public AllAuxiliaryLabelCustomizationTarget()
    {
    }

    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // Only the type matters, so any two instances are equal.
        return other is AllAuxiliaryLabelCustomizationTarget;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(obj, this))
        {
            return true;
        }

        if (obj is null)
        {
            return false;
        }

        // An object that is not a customization target is never equal; targets go through the
        // interface overload.
        if (obj is not IStaticCustomizationTarget t)
        {
            return false;
        }

        return Equals(t);
    }

    public override int GetHashCode()
    {
        return -348448819;
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AllSelector(
            new DescendantsOfSelector(new AnnotationTypeSelector<IAuxiliarySyntaxAnnotation>()),
            new AnnotationTypeSelector<AuxiliaryLabelAnnotation>()
        );
    }

    /// <summary>
    /// Only another auxiliary-label target contains this one; AllLabelsCustomizationTarget is not
    /// accepted here, unlike in the axis-title and category-label targets.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        if (target is AllAuxiliaryLabelCustomizationTarget)
        {
            return true;
        }

        return false;
    }
}
