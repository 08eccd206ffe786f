/*
 * Builds a PageObjectUpgrader from upgradings for tables, charts, Gantt objects, chart legends and
 * two agenda objects, and tests it on objects created with an empty version. The tests ask it for
 * the available upgrades, apply one or all of them with Upgrade and check that an applied flag is
 * no longer offered, or check which flags VerifyVersionSupport accepts and which it refuses with
 * UnsupportedUpgradeException.
 */
using Dratanor.Data.Localization;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Upgrades;
using Xunit;

namespace Dratanor.Tests.OakCore.Upgrades;

/// <summary>
/// A page object stored by an older version carries fewer version flags: the upgrader offers the
/// missing upgrades, applies them one after the other, and refuses an object of a newer version.
/// </summary>
public sealed class PageObjectUpgradeTests
{
    /// <summary>
    /// One upgrading per object kind; every test builds a fresh upgrader.
    /// </summary>
    private static PageObjectUpgrader Upgrader() => new(new TableObjectUpgrading(), new ChartObjectUpgrading(), new GanttObjectUpgrading(),
        new ChartLegendObjectUpgrading(), new AgendaChapterObjectUpgrading(), new AgendaTableOfContentObjectUpgrading());

    /// <summary>
    /// The table's structure always gets an empty version, whatever version the table gets, so
    /// upgrades must set flags on the structure as well as the table.
    /// </summary>
    private static TableObject OldTable(ObjectVersion version) => TableObject.Create(PageObjectKey.CreateUnique(), LocalizationInfo.Invariant)
        .WithVersion(version)
        .WithStructure(Structure.Default.WithVersion(ObjectVersion.Empty));

    [Fact]
    public void An_old_table_is_upgraded_step_by_step_to_the_current_flags()
    {
        var upgrader = Upgrader();
        IPageObject table = OldTable(ObjectVersion.Empty);

        var upgrades = upgrader.GetAvailableUpgrades(table).ToList();
        // A table with an empty version and structure is offered six upgrades.
        Assert.Equal(6, upgrades.Count);

        // Upgrades are applied in the order offered, and after each one its flag is no longer
        // offered.
        foreach (var upgrade in upgrades)
        {
            table = upgrader.Upgrade(table, upgrade);
            Assert.DoesNotContain(upgrader.GetAvailableUpgrades(table), offered => offered.ObjectVersionFlag == upgrade.ObjectVersionFlag);
        }

        var upgraded = Assert.IsType<TableObject>(table);
        Assert.Empty(upgrader.GetAvailableUpgrades(upgraded));
        // Two flags end up on the structure, while ShorterBulletSpacing ends up on the table and
        // not on the structure.
        Assert.True(upgraded.Structure.Version.IsEnabled(ObjectVersionFlag.SortFixedHeadersFooters));
        Assert.True(upgraded.Structure.Version.IsEnabled(ObjectVersionFlag.VisibilityFromData));
        Assert.True(upgraded.Version.IsEnabled(ObjectVersionFlag.ShorterBulletSpacing));
        Assert.False(upgraded.Structure.Version.IsEnabled(ObjectVersionFlag.ShorterBulletSpacing));
    }

    [Fact]
    public void An_old_clustered_column_chart_is_no_longer_offered_the_category_percentage_upgrade_once_it_ran()
    {
        var upgrader = Upgrader();
        var definition = ClusteredColumnPlotDefinition.CreateDefault(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
                UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            .WithKey(PlotDefinitionKey.CreateUnique());
        IPageObject chart = ChartObject.Create(PageObjectKey.CreateUnique(), ChartStructure.Create(definition, DimensionDirection.Column), LocalizationInfo.Invariant)
            .WithVersion(ObjectVersion.Empty);
        // Single requires exactly one offered upgrade with the category net percentage flag.
        var upgrade = upgrader.GetAvailableUpgrades(chart).Single(x => x.ObjectVersionFlag == ObjectVersionFlag.CategoryNetPercentageCalculation);

        chart = upgrader.Upgrade(chart, upgrade);

        // Once applied, that upgrade is no longer offered for the chart.
        Assert.DoesNotContain(upgrader.GetAvailableUpgrades(chart), offered => offered.ObjectVersionFlag == ObjectVersionFlag.CategoryNetPercentageCalculation);
    }

    [Fact]
    public void An_old_clustered_column_chart_gets_localized_weeks_from_the_week_upgrade()
    {
        var upgrader = Upgrader();
        var definition = ClusteredColumnPlotDefinition.CreateDefault(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
                UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            .WithKey(PlotDefinitionKey.CreateUnique());
        IPageObject chart = ChartObject.Create(PageObjectKey.CreateUnique(), ChartStructure.Create(definition, DimensionDirection.Column), LocalizationInfo.Invariant)
            .WithVersion(ObjectVersion.Empty);
        var upgrade = upgrader.GetAvailableUpgrades(chart).Single(x => x.ObjectVersionFlag == ObjectVersionFlag.LocalizedWeeks);

        var upgraded = Assert.IsType<ChartObject>(upgrader.Upgrade(chart, upgrade));

        // The upgraded chart carries the LocalizedWeeks flag.
        Assert.True(upgraded.Version.IsEnabled(ObjectVersionFlag.LocalizedWeeks));
    }

    [Fact]
    public void A_flag_this_release_does_not_know_is_refused_but_an_obsolete_one_is_accepted()
    {
        var upgrader = Upgrader();

        // A table carrying AddParagraphSpacing passes verification without throwing, while one
        // carrying WaterfallFlexMigration is refused with UnsupportedUpgradeException.
        upgrader.VerifyVersionSupport(OldTable(ObjectVersion.Create(ObjectVersionFlag.AddParagraphSpacing)));
        Assert.Throws<UnsupportedUpgradeException>(() =>
            upgrader.VerifyVersionSupport(OldTable(ObjectVersion.Create(ObjectVersionFlag.WaterfallFlexMigration))));
    }
}
