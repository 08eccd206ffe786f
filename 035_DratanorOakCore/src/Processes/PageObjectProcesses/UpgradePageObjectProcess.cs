/*
 * Upgrades one page object by handing it to the injected upgrader and returning whatever that
 * upgrader returns.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Upgrades;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public class UpgradePageObjectProcess : IProcess<IPageObject, IPageObject>
{
    private readonly IPageObjectUpgrader _pageObjectUpgrader;

    public UpgradePageObjectProcess(IPageObjectUpgrader pageObjectUpgrader)
    {
        _pageObjectUpgrader = pageObjectUpgrader;
    }

    public IPageObject Resolve(IPageObject input)
    {
        return _pageObjectUpgrader.Upgrade(input);
    }
}
