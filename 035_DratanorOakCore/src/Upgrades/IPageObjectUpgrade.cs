/*
 * Upgrade step for a page object, with a name, info, a feature flag and an object version flag;
 * Upgrade returns the resulting page object.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.Upgrades;

public interface IPageObjectUpgrade
{
    string FeatureFlag { get; }
    string Info { get; }
    string Name { get; }
    ObjectVersionFlag ObjectVersionFlag { get; }
    IPageObject Upgrade(IPageObject pageObject);
}
