/*
 * Picks the total labels in a waterfall chart that fall where placement is automatic, as a
 * stateless target with class-based equality and a constant hash. Its category conditions are the
 * ones the series target excludes, namely the first category and categories with a total data
 * point, plus categories holding more than one series. IsSubsetOf places it below the
 * all-total-labels and all-labels targets.
 */
using System;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Selects total labels in a waterfall chart where labels are automatically placed:
/// those in categories with more than one series, in categories marked as totals
/// or in the first category.
/// </summary>
public sealed class WaterfallAutomaticTotalLabelCustomizationTarget :
    IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
{
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;
        return other is WaterfallAutomaticTotalLabelCustomizationTarget;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(this, obj)) return true;
        if (obj is not IStaticCustomizationTarget o) return false;
        return Equals(o);
    }

    public override int GetHashCode() => -1212666560;
    
    /// <summary>
    /// The node must be a total label annotation, and at least one of the three category tests must
    /// hold; a single-series category that is neither first nor has a total gives no match.
    /// </summary>
    public ISyntaxNodeSelector GetSelector()
        => AllSelector.Create(
        [
            new AnnotationTypeSelector<TotalLabelSyntaxAnnotation>(),
            AnySelector.Create([
                new MoreThanOneSeriesInCategorySelector(),
                new CategoryHasTotalDataPointSelector(),
                new FirstCategorySelector(),
            ]),
        ]);

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Contained only in itself, the all-total-labels target and the all-labels target.
        return target is WaterfallAutomaticTotalLabelCustomizationTarget
               || target is AllTotalLabelsCustomizationTarget
               || target is AllLabelsCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<WaterfallAutomaticTotalLabelCustomizationTarget>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // No members are registered because the type has no state.
            SkipConstructor = true;
        }
    }
}
