/*
 * Adapts a typed upgrade to the untyped IPageObjectUpgrade interface. Subclasses implement only
 * the typed Upgrade and the descriptive properties, and the untyped overload routes matching page
 * objects to it.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public abstract class PageObjectObjectUpgradeBase<TPageObject> : IPageObjectUpgrade
	where TPageObject : IPageObject
{
	public abstract string FeatureFlag { get; }
	public abstract string Info { get; }
	public abstract string Name { get; }
	public abstract ObjectVersionFlag ObjectVersionFlag { get; }

	public abstract TPageObject Upgrade(TPageObject pageObject);

	public IPageObject Upgrade(IPageObject pageObject)
	{
		// A page object of another type passes through unchanged rather than failing on the cast.
		if (pageObject is not TPageObject)
			return pageObject;

		return Upgrade((TPageObject)pageObject);
	}
}
