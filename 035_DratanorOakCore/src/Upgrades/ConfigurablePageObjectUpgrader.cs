/*
 * Wraps another IPageObjectUpgrader and hides every upgrade whose FeatureFlag is switched off in
 * configuration. Listing, batch upgrade and single upgrade all apply the same filter before
 * delegating to the wrapped upgrader. VerifyVersionSupport is passed through unchanged.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

public sealed class ConfigurablePageObjectUpgrader : IPageObjectUpgrader
{
	private readonly IConfiguration _configuration;
	private readonly IPageObjectUpgrader _coreUpgrader;

	public ConfigurablePageObjectUpgrader(IPageObjectUpgrader coreUpgrader, IConfiguration configuration)
	{
		_coreUpgrader = coreUpgrader;
		_configuration = configuration;
	}

	/// <summary>
	/// An upgrade with a null FeatureFlag is always enabled. Otherwise the configuration decides,
	/// for example "RenderSvg" must be enabled there.
	/// </summary>
	private bool IsUpgradeEnabled(IPageObjectUpgrade upgrade)
	{
		return upgrade.FeatureFlag == null || _configuration.IsEnabled(upgrade.FeatureFlag);
	}

	public IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades(IPageObject pageObject)
	{
		return _coreUpgrader.GetAvailableUpgrades(pageObject).Where(IsUpgradeEnabled);
	}

	public IPageObject Upgrade(IPageObject pageObject, IEnumerable<IPageObjectUpgrade> upgrades)
	{
		// The filter is lazy, so disabled upgrades are dropped as the wrapped upgrader enumerates
		// the sequence.
		upgrades = upgrades.Where(IsUpgradeEnabled);
		return _coreUpgrader.Upgrade(pageObject, upgrades);
	}

	public IPageObject Upgrade(IPageObject pageObject, IPageObjectUpgrade upgrade)
	{
		// A disabled upgrade returns the input object itself, without calling the wrapped
		// upgrader.
		if (!IsUpgradeEnabled(upgrade))
			return pageObject;
		return _coreUpgrader.Upgrade(pageObject, new[] { upgrade });
	}

	public void VerifyVersionSupport(IPageObject pageObject)
	{
		_coreUpgrader.VerifyVersionSupport(pageObject);
	}
}
