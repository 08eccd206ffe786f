using JetBrains.Annotations;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Upgrades;

/// <summary>
///     Represents an upgrading mechanism for page objects.
/// </summary>
public interface IPageObjectUpgrader
{
  /// <summary>
  ///     Gets the collection of upgrades that are available for the referenced page (relative to the engine's current version
  ///     and the page's version).
  /// </summary>
  /// <param name="pageObject">The page to evaluate.</param>
  /// <returns>An enumerable of upgrades that can be applied to the referenced page.</returns>
  [MustUseReturnValue]
  IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades(IPageObject pageObject);

  /// <summary>
  ///     Performs the upgradation of all available versions and flags.
  /// </summary>
  /// <param name="pageObject">The instance to upgrade.</param>
  /// <param name="upgrades">The collection of upgrades to perform.</param>
  /// <returns>An upgraded instance if anything was changed; otherwise <paramref name="pageObject" />.</returns>
  [Pure]
  IPageObject Upgrade(IPageObject pageObject, IEnumerable<IPageObjectUpgrade> upgrades);

  /// <summary>
  ///     Performs the upgradation of all available versions and flags.
  /// </summary>
  /// <param name="pageObject">The instance to upgrade.</param>
  /// <param name="upgrade">The upgrade to perform.</param>
  /// <returns>
  ///     An upgraded instance if anything was changed; otherwise
  ///     <paramref name="pageObject" />.
  /// </returns>
  [Pure]
  IPageObject Upgrade(IPageObject pageObject, IPageObjectUpgrade upgrade);

  /// <summary>
  ///     Verifies whether the engine can support the referenced page object. If the engine is lower than the page's required
  ///     version, an exception is thrown.
  /// </summary>
  /// <param name="pageObject">The page to evaluate.</param>
  void VerifyVersionSupport(IPageObject pageObject);
}
