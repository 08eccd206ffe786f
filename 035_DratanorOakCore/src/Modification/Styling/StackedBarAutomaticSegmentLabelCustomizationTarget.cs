/*
 * Targets default-type series labels on bar or stacked column plots as a fieldless styling target.
 * Every instance equals every other and shares one fixed hash. IsSubsetOf places it under the
 * all-series-label and all-labels targets, and the nested Serializer registers no members.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using System.Runtime.InteropServices;

public sealed class StackedBarAutomaticSegmentLabelCustomizationTarget : IStaticCustomizationTarget
{
    public bool Equals(IStaticCustomizationTarget? other) => ReferenceEquals(other, this) || other is StackedBarAutomaticSegmentLabelCustomizationTarget;

    /// <summary>
    /// Null fails the type pattern, so Equals(null) returns false.
    /// </summary>
    public override bool Equals(object? obj) => obj is IStaticCustomizationTarget casted && Equals(casted);

    public override int GetHashCode() => 219702288;

    /// <summary>
    /// The inner AllSelector requires a Default series label lying below a node that matches either
    /// the Bar or the StackedColumn plot kind. The outer AllSelector adds
    /// MoreThanOneSeriesInCategorySelector as a further condition on the same node.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => AllSelector.Create([
        AllSelector.Create([
            new SeriesLabelTypeSelector(SeriesLabelType.Default),
            new DescendantsOfSelector(AnySelector.Create([
                new PlotKindSelector(PlotKind.Bar),
                new PlotKindSelector(PlotKind.StackedColumn)]))]),
        new MoreThanOneSeriesInCategorySelector()]);

    /// <summary>
    /// Returns true for another instance of this class, for all-series-label targets and for
    /// all-labels targets, and false for any other target.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) =>
        target switch
        {
            StackedBarAutomaticSegmentLabelCustomizationTarget => true,
            AllSeriesLabelCustomizationTarget => true,
            AllLabelsCustomizationTarget => true,
            _ => false
        };

    public sealed class Serializer : CompositeSerializer<StackedBarAutomaticSegmentLabelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
