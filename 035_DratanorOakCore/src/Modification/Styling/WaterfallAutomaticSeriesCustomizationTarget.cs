/*
 * Picks the default series labels in a waterfall chart that fall where label placement is
 * automatic, as a stateless target with class-based equality and a constant hash. GetSelector
 * builds the rule from small selectors joined by AllSelector, AnySelector and NotSelector.
 * IsSubsetOf places it below the broader series-label and all-labels targets.
 */
using System;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// Selects series labels in a waterfall chart where labels are automatically placed. 
/// Excludes labels in the first category and in categories marked as totals, as those
/// have manual label placement.
/// </summary>
public sealed class WaterfallAutomaticSeriesCustomizationTarget :
    IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
{
    public bool Equals(IStaticCustomizationTarget? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;
        return other is WaterfallAutomaticSeriesCustomizationTarget;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(this, obj)) return true;
        if (obj is not IStaticCustomizationTarget o) return false;
        return Equals(o);
    }

    public override int GetHashCode() => -1356549560;

    /// <summary>
    /// A default series label qualifies if its category has more than one series, or if the
    /// category is neither the first nor one with a total data point. A single-series first
    /// category is excluded, a single-series third category without a total is included, and a
    /// first category with two series is included.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() =>
        AllSelector.Create(
        [
            new SeriesLabelTypeSelector(SeriesLabelType.Default),
            AnySelector.Create([
                new MoreThanOneSeriesInCategorySelector(),
                AllSelector.Create([
                    new NotSelector(new FirstCategorySelector()),
                    new NotSelector(new CategoryHasTotalDataPointSelector()),
                ]),
            ]),
        ]);

    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // Contained in itself and in the two broader label targets; any other target, including
        // the waterfall total-label target, gives false.
        return target is WaterfallAutomaticSeriesCustomizationTarget
               || target is AllSeriesLabelCustomizationTarget
               || target is AllLabelsCustomizationTarget;
    }

    public sealed class Serializer : CompositeSerializer<WaterfallAutomaticSeriesCustomizationTarget>
    {
        /// <inheritdoc />
        protected override void Configure()
        {
            // No members are registered because the type has no state.
            SkipConstructor = true;
        }
    }
}
