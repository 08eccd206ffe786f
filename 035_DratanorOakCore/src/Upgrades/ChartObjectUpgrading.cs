/*
 * Collects the upgrades for chart objects in two tables. One table is checked against the chart
 * object's own version, the other against the version of its Structure. Unsupported flags are
 * reported when either version has one. The available upgrades are those of both tables together.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartObjectUpgrading : IPageObjectUpgrading<ChartObject>
{
    /// <summary>
    /// Upgrades tracked on pageObject.Structure.Version rather than on the chart's own version.
    /// </summary>
    private readonly UpgradeTable _structureUpgrades;
    private readonly UpgradeTable _upgrades;

    public ChartObjectUpgrading()
    {
        _upgrades = UpgradeTable.Create(new IPageObjectUpgrade[]
        {
            new ChartObjectValueAxisNumberFormatFromDataUpgrade(),
            new ChartObjectSvgUpgrade(),
            new ChartObjectCategoryPercentageUpgrading(),
            new ChartObjectMekkoWidthFromSumUpgrade(),
            new ChartObjectWeekUpgrade(),
            new ChartObjectSmartLevelAuxiliaryPlacementUpgrade(),
            new ChartObjectArrangeMapBasedCagrPosition(),
            new ChartObjectPeakBasedAuxiliaryOrderingUpgrade(),
            new ChartObjectEnforceAllowOverflowUpgrade(),
            new ChartObjectWaterfallMigrationUpgrade(),
        }.ToImmutableArray());

        _structureUpgrades = UpgradeTable.Create(new IPageObjectUpgrade[]
        {
            new ChartStructureVisibilityFromDataUpgrade(),
            new ChartStructureDateAxisUpgrade()
        }.ToImmutableArray());
    }

    public bool AnyUnsupportedFlagsEnabled(ChartObject pageObject)
    {
        // A flag that is unknown to its table, in either version, makes the whole chart count as
        // unsupported.
        return pageObject.Version.AnyUnsupportedFlagsEnabled(_upgrades.SupportedFlags) ||
               pageObject.Structure.Version.AnyUnsupportedFlagsEnabled(_structureUpgrades.SupportedFlags);
    }

    public IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades(ChartObject pageObject)
    {
        IEnumerable<IPageObjectUpgrade> wholeChartUpgrades = _upgrades.GetAvailableUpgrades(pageObject.Version);
        IEnumerable<IPageObjectUpgrade>
            structureUpgrades = _structureUpgrades.GetAvailableUpgrades(pageObject.Structure.Version);
        // Whole-chart upgrades come first in the sequence, followed by structure upgrades.
        return wholeChartUpgrades.Concat(structureUpgrades);
    }
}
