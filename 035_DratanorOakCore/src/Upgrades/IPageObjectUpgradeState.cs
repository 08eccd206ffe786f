using JetBrains.Annotations;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Upgrades;

/// <summary>
///     Object representing the current state of a page object relative to any known upgrades.
/// </summary>
public interface IPageObjectUpgradeState
{
  /// <summary>
  ///     Gets the collection of upgrades that are available for the referenced page object that can be performed.
  /// </summary>
  /// <returns>An enumerable of upgrades that can be applied to the page object.</returns>
  [MustUseReturnValue]
  IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades();

  /// <summary>
  ///     Verifies whether the engine can support the referenced page object. If the engine is lower than the page's required
  ///     version, an exception is thrown.
  /// </summary>
  void VerifySupport();
}
