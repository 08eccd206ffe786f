using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Xunit;

namespace Dratanor.Tests.OakCore.Syntax;

/// <summary>
/// The nodes of a chart's syntax tree that a modifier writes to: those its filters pick, within its
/// active domains.
/// </summary>
public sealed class ChartModifierTests
{
    private static readonly SeriesKey s_first = SeriesKey.CreateUnique();
    private static readonly SeriesKey s_second = SeriesKey.CreateUnique();

    // A chart with two series, each holding its value label: paths to (series, label) of each.
    private static (ISyntaxNodePath Series, ISyntaxNodePath Label)[] Chart()
    {
        var owner = new PlotDefinitionProducer(PlotDefinitionKey.CreateUnique(), null!);
        SyntaxNode Series(SeriesKey key) => new(
            new PlotSeriesAnnotation(key, owner, InheritDataPointer.Instance),
            [new SyntaxNode(new SeriesLabelAnnotation(owner, InheritDataPointer.Instance, null!))]);
        var root = new SyntaxNodePath(new SyntaxNode(new ChartAnnotation(owner, ChartDirection.Vertical, AllowOverflow: false), [Series(s_first), Series(s_second)]));
        return [(root.Traverse(0), root.Traverse(0).Traverse(0)), (root.Traverse(1), root.Traverse(1).Traverse(0))];
    }

    private static bool Targets(IModifier modifier, ISyntaxNodePath path) =>
        modifier.ModifierCore.GetSelector().Accepts(path, SyntaxAmbientContext.Empty, null!);

    [Fact]
    public void Number_format_modifier_on_one_series_targets_only_that_series_labels()
    {
        var modifier = ExcelNumberFormatModifier.Create(ModifierKey.CreateUnique()).WithNumberFormat(CompositeNumberFormat.Percent);
        modifier = (ExcelNumberFormatModifier)modifier.WithModifierCore(modifier.ModifierCore.WithInclude([SeriesFilter.Create([s_first])]));
        var chart = Chart();

        Assert.True(Targets(modifier, chart[0].Label));
        Assert.False(Targets(modifier, chart[1].Label));
        // The series node itself is graphics, outside the text domain of a number format.
        Assert.False(Targets(modifier, chart[0].Series));
    }

    [Fact]
    public void Series_filter_excluded_from_a_modifier_keeps_that_series_out()
    {
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), FilterDomain.Text, [], [SeriesFilter.Create([s_second])]);
        var modifier = new ExcelNumberFormatModifier(core, CompositeNumberFormat.Percent);
        var chart = Chart();

        Assert.True(Targets(modifier, chart[0].Label));
        Assert.False(Targets(modifier, chart[1].Label));
    }
}
