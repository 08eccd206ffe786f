/*
 * Checks the waterfall migration through an IPageObjectUpgrader whose decorator reads a
 * configuration switch. An old vertical waterfall with two series and one category forced to the
 * base is upgraded by applying every offered upgrade in turn. With the switch on, the chart ends
 * as a flex waterfall that keeps its series and turns the forced category into forced gravity per
 * series. With the switch off, the migration is never offered and the original plot definition
 * stays.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Upgrades;
using Dratanor.Tests.PowerPoint;
using Xunit;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Tests.OakCore.Upgrades;

/// <summary>
/// A waterfall chart stored before the flex waterfall: the chart upgrades run one after the other
/// through the upgrader as 007 composes it (the core upgrader under the switch-aware decorator),
/// and the waterfall migration, behind its switch, moves the chart to the flex waterfall.
/// </summary>
public sealed class WaterfallMigrationTests
{
    /// <summary>
    /// The forced category key is shared by the chart builder and the assertions, so both refer to
    /// the same category.
    /// </summary>
    private static readonly StructureDimensionKey s_forcedCategory = ChartStructure.GenerateDeterministicCategoryKey(new DataDimensionKey(Guid.NewGuid()));
    /// <summary>
    /// Two series keys, so the result can be checked for keeping them in order.
    /// </summary>
    private static readonly ImmutableArray<SeriesKey> s_series = [SeriesKey.CreateUnique(), SeriesKey.CreateUnique()];

    /// <summary>
    /// The fake configuration answers IsEnabled with true only for the key
    /// WaterfallFlexInsertOverride and only when flexWaterfall is set; every other switch reads
    /// false.
    /// </summary>
    private static IPageObjectUpgrader Upgrader(bool flexWaterfall) => new ConfigurablePageObjectUpgrader(
        new PageObjectUpgrader(new TableObjectUpgrading(), new ChartObjectUpgrading(), new GanttObjectUpgrading(),
            new ChartLegendObjectUpgrading(), new AgendaChapterObjectUpgrading(), new AgendaTableOfContentObjectUpgrading()),
        FakeHost.Create<IConfiguration>(("IsEnabled", (Func<string, bool>)(key => flexWaterfall && key == "WaterfallFlexInsertOverride"))));

    // An older waterfall: two series, and one category forced to the base.
    private static ChartObject OldWaterfallChart()
    {
        var waterfall = WaterfallPlotDefinition.CreateVertical(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 255)),
                UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique), UniqueKeyGenerator.Create(ModifierAuxiliaryKey.CreateUnique))
            .WithSeries(SeriesStructure.Create(DimensionDirection.Column)
                .WithItems([.. s_series.Select(key => SeriesDefinition.Create(key, ValueAxisKey.Empty, new DataDimensionKey(Guid.NewGuid())))]))
            .WithForceToBase([s_forcedCategory]);
        // Object and structure versions are both empty, so the chart is offered every chart
        // upgrade, including the waterfall migration when the switch is on.
        return ChartObject.Create(PageObjectKey.CreateUnique(), ChartStructure.Create(waterfall).WithVersion(ObjectVersion.Empty), LocalizationInfo.Invariant)
            .WithVersion(ObjectVersion.Empty);
    }

    /// <summary>
    /// The offered upgrades are listed once up front and applied in that order. After each step the
    /// applied flag must no longer be offered, and at the end nothing may be left.
    /// </summary>
    private static ChartObject UpgradeStepByStep(IPageObjectUpgrader upgrader, IPageObject chart)
    {
        foreach (var upgrade in upgrader.GetAvailableUpgrades(chart).ToList())
        {
            chart = upgrader.Upgrade(chart, upgrade);
            Assert.DoesNotContain(upgrader.GetAvailableUpgrades(chart), offered => offered.ObjectVersionFlag == upgrade.ObjectVersionFlag);
        }
        Assert.Empty(upgrader.GetAvailableUpgrades(chart));
        return Assert.IsType<ChartObject>(chart);
    }

    [Fact]
    public void An_old_waterfall_chart_is_upgraded_step_by_step_to_a_flex_waterfall_keeping_its_series_and_base_category()
    {
        var upgrader = Upgrader(flexWaterfall: true);
        var old = OldWaterfallChart();
        // With the switch on, the decorator adds the migration to what the old chart is offered.
        Assert.Contains(upgrader.GetAvailableUpgrades(old), x => x.ObjectVersionFlag == ObjectVersionFlag.WaterfallFlexMigration);

        var chart = UpgradeStepByStep(upgrader, old);

        var flex = Assert.IsType<WaterfallFlexPlotDefinition>(chart.Structure.PlotDefinition);
        Assert.Equal(s_series, flex.Series.Items.Select(x => x.Key));
        // ForcedGravity must hold one segment per series at the forced category. With two series
        // that is two WaterfallSegmentKey values, (category, first series) and (category, second
        // series), compared as a set.
        Assert.True(flex.ForcedGravity.SetEquals(s_series.Select(series => new WaterfallSegmentKey(s_forcedCategory, series))));
        // For this chart the migration leaves DisabledGlue empty.
        Assert.Empty(flex.DisabledGlue);
        Assert.True(chart.Version.IsEnabled(ObjectVersionFlag.WaterfallFlexMigration));
        // The migration flag is recorded on the object's version, while VisibilityFromData is
        // recorded on the structure's.
        Assert.True(chart.Structure.Version.IsEnabled(ObjectVersionFlag.VisibilityFromData));
    }

    [Fact]
    public void With_the_flex_waterfall_switched_off_the_other_upgrades_run_and_the_waterfall_stays()
    {
        var upgrader = Upgrader(flexWaterfall: false);
        var old = OldWaterfallChart();
        // With the switch off, the decorator leaves the migration out of the offers, so
        // UpgradeStepByStep never applies it.
        Assert.DoesNotContain(upgrader.GetAvailableUpgrades(old), x => x.ObjectVersionFlag == ObjectVersionFlag.WaterfallFlexMigration);

        var chart = UpgradeStepByStep(upgrader, old);

        var waterfall = Assert.IsType<WaterfallPlotDefinition>(chart.Structure.PlotDefinition);
        // The old definition keeps its ForceToBase list as given, and the object's version lacks
        // the migration flag.
        Assert.Equal([s_forcedCategory], waterfall.ForceToBase);
        Assert.False(chart.Version.IsEnabled(ObjectVersionFlag.WaterfallFlexMigration));
    }
}
