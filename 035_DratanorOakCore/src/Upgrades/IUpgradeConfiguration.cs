/*
 * Exposes the upgrade state collection as an observable stream.
 */
using Dratanor.Library;

namespace Dratanor.Oak.Core.Upgrades;

public interface IUpgradeConfiguration
{
	IObservable<UpgradeStateCollection> UpgradeState { get; }
}
