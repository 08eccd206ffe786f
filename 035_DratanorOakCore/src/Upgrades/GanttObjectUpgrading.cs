/*
 * Holds the upgrades known for Gantt objects in one UpgradeTable. That table answers both which
 * flags are supported and which upgrades are still available for a given version.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Upgrades;

public sealed class GanttObjectUpgrading : IPageObjectUpgrading<GanttObject>
{
	private readonly UpgradeTable _upgrades;

	public GanttObjectUpgrading()
	{
		// AsImmutableArray wraps the array without copying it. The array is not referenced
		// anywhere else, so the table's contents cannot change afterwards.
		_upgrades = UpgradeTable.Create(
			ImmutableCollectionsMarshal.AsImmutableArray(new IPageObjectUpgrade[]
			{
				new GanttObjectSvgUpgrade(),
				new GanttObjectWeekUpgrade(),
				new GanttBracketShadeZOrderUpgrade()
			}));
	}

	/// <summary>
	/// True when the object's version has a flag that none of the three registered upgrades
	/// supplies.
	/// </summary>
	public bool AnyUnsupportedFlagsEnabled(GanttObject pageObject)
	{
		return pageObject.Version.AnyUnsupportedFlagsEnabled(_upgrades.SupportedFlags);
	}

	public IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades(GanttObject pageObject)
	{
		return _upgrades.GetAvailableUpgrades(pageObject.Version);
	}
}
