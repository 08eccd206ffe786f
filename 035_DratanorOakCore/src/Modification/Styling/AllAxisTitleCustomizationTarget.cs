/*
 * Selects nodes carrying an AxisTitleLabelAnnotation. The target has no state, so all instances
 * are equal, and IsSubsetOf places it inside both its own type and the broader
 * AllLabelsCustomizationTarget.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllAxisTitleCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>,
    IEquatable<AllAxisTitleCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AllAxisTitleCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }

    public AllAxisTitleCustomizationTarget()
    {
    }

    /// <summary>
    /// Any non-null instance is equal, because there are no fields to compare.
    /// </summary>
    public bool Equals(AllAxisTitleCustomizationTarget? other)
    {
        if (ReferenceEquals(other, this))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return true;
    }

    public bool Equals(IStaticCustomizationTarget? other)
    {
        // The as cast turns any other target type into null, which the typed overload reports as
        // unequal.
        return Equals(other as AllAxisTitleCustomizationTarget);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as AllAxisTitleCustomizationTarget);
    }

    public override int GetHashCode()
    {
        return -1212959560;
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AnnotationTypeSelector<AxisTitleLabelAnnotation>();
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Styling aimed at all labels therefore also covers axis titles.
        if (target is AllLabelsCustomizationTarget or AllAxisTitleCustomizationTarget)
        {
            return true;
        }

        return false;
    }
}
