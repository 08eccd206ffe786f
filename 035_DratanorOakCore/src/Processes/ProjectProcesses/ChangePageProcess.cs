using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Runs the inner process on the page with the key and passes all other pages through unchanged.
/// </summary>
public sealed class ChangePageProcess : IProcess<Project, Project>
{
    private readonly PageKey _pageKey;
    private readonly IProcess<Page, Page> _innerProcess;

    public ChangePageProcess(PageKey pageKey, IProcess<Page, Page> process)
    {
        _pageKey = pageKey;
        _innerProcess = process;
    }

    public Project Resolve(Project input)
    {
        return input.VisitPage(x => x.Key == _pageKey ? _innerProcess.Resolve(x) : x);
    }
}
