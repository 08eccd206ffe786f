/*
 * Applies every upgrade that an upgrader reports as available to a page object in one call, by
 * passing GetAvailableUpgrades' result straight to the batch Upgrade.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Upgrades;

public static class PageObjectUpgraderExtensions
{
	public static IPageObject Upgrade(this IPageObjectUpgrader upgrader, IPageObject pageObject)
	{
		var upgrades = upgrader.GetAvailableUpgrades(pageObject);
		return upgrader.Upgrade(pageObject, upgrades);
	}
}
