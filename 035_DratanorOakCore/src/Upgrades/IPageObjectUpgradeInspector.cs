/*
 * Observes, per page object key, the list of upgrades reported for that object.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Upgrades;

public interface IPageObjectUpgradeInspector
{
	IObservable<FunctionalList<IPageObjectUpgrade>> ObservePageObjectUpgrades(
		PageObjectKey pageObjectKey);
}
