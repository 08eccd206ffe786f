/*
 * Holds the two upgrades known for chart legend objects: SVG rendering and reversed series order.
 * The object's version is checked against the supported flags of both to detect unsupported ones.
 * The table reports which of the two that version can still take.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class ChartLegendObjectUpgrading : IPageObjectUpgrading<ChartLegendObject>
{
    private readonly UpgradeTable _upgrades;

    public ChartLegendObjectUpgrading()
    {
        _upgrades = UpgradeTable.Create(new IPageObjectUpgrade[]
        {
            new ChartLegendObjectSvgUpgrade(),
            new ChartLegendObjectReverseSeriesUpgrade(),
        }.ToImmutableArray());
    }

    public bool AnyUnsupportedFlagsEnabled(ChartLegendObject pageObject)
    {
        return pageObject.Version.AnyUnsupportedFlagsEnabled(_upgrades.SupportedFlags);
    }

    public IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades(ChartLegendObject pageObject)
    {
        return _upgrades.GetAvailableUpgrades(pageObject.Version);
    }
}
