/*
 * Selects nodes carrying a ChartTitleLabelAnnotation. The target has no state, so all instances
 * are equal, and IsSubsetOf places it inside its own type and inside AllLabelsCustomizationTarget.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AllChartTitleLabelCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>,
    IEquatable<AllChartTitleLabelCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AllChartTitleLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }

    public AllChartTitleLabelCustomizationTarget()
    {
    }

    /// <summary>
    /// Any non-null instance is equal, because there are no fields to compare.
    /// </summary>
    public bool Equals(AllChartTitleLabelCustomizationTarget? other)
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
        return Equals(other as AllChartTitleLabelCustomizationTarget);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as AllChartTitleLabelCustomizationTarget);
    }

    public override int GetHashCode()
    {
        return -187283084;
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AnnotationTypeSelector<ChartTitleLabelAnnotation>();
    }

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Styling aimed at all labels therefore also covers chart titles.
        return target is AllLabelsCustomizationTarget or AllChartTitleLabelCustomizationTarget;
    }
}
