using JetBrains.Annotations;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Upgrades;

/// <summary>
///     Represents the upgradation mechanism for a specific type of page object.
/// </summary>
/// <typeparam name="TPageObject">The type of page object.</typeparam>
public interface IPageObjectUpgrading<in TPageObject> where TPageObject : IPageObject
{
  /// <summary>
  ///     Determines whether the properties that require specific versions are currently set on the specified page object to a
  ///     value unsupported by the current engine version.
  /// </summary>
  /// <param name="pageObject">The page object to evaluate.</param>
  /// <returns>True if any unsupported flags are currently enabled; otherwise false.</returns>
  [MustUseReturnValue]
  bool AnyUnsupportedFlagsEnabled(TPageObject pageObject);

  /// <summary>
  ///     Gets the collection of upgrades that are available for the specific page (relative to the engine's current version
  ///     and the page's version).
  /// </summary>
  /// <param name="pageObject">The page to evaluate.</param>
  /// <returns>An enumerable of upgrades that can be applied to the specified page.</returns>
  [MustUseReturnValue]
  IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades(TPageObject pageObject);
}
