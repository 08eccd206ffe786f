/*
 * Selects nodes carrying a CategoryLabelAnnotation. The target has no state, so all instances are
 * equal, and IsSubsetOf places it inside its own type and inside AllLabelsCustomizationTarget.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllCategoryLabelCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AllCategoryLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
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
        return other is AllCategoryLabelCustomizationTarget;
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
        return -99956033;
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AnnotationTypeSelector<CategoryLabelAnnotation>();
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Styling aimed at all labels therefore also covers category labels.
        if (target is AllLabelsCustomizationTarget or AllCategoryLabelCustomizationTarget)
        {
            return true;
        }

        return false;
    }
}
