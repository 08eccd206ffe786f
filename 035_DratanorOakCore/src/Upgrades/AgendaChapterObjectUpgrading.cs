/*
 * Holds the upgrades known for agenda chapter objects, which is only the SVG upgrade. The object's
 * version is checked against the table's supported flags to detect unsupported ones. The table
 * also reports which upgrades that version can still take.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class AgendaChapterObjectUpgrading : IPageObjectUpgrading<AgendaChapterObject>
{
    private readonly UpgradeTable _upgrades;

    public AgendaChapterObjectUpgrading()
    {
        _upgrades = UpgradeTable.Create(new IPageObjectUpgrade[]
        {
            new AgendaChapterObjectSvgUpgrade()
        }.ToImmutableArray());
    }

    public bool AnyUnsupportedFlagsEnabled(AgendaChapterObject pageObject)
    {
        return pageObject.Version.AnyUnsupportedFlagsEnabled(_upgrades.SupportedFlags);
    }

    public IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades(AgendaChapterObject pageObject)
    {
        return _upgrades.GetAvailableUpgrades(pageObject.Version);
    }
}
