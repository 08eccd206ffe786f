/*
 * Runs an inner process on a visited page object of type T only when its key equals the stored
 * key, and hands every other visited object back as it is.
 */
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.DocumentModel;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

public sealed class ChangePageObjectProcess<T> : IProcess<Project, Project>
    where T : class, IPageObject
{
    private readonly PageObjectKey _pageObjectKey;

    public ChangePageObjectProcess(PageObjectKey pageObjectKey, IProcess<T, T> process)
    {
        _pageObjectKey = pageObjectKey;
        InnerProcess = process;
    }

    public IProcess<T, T> InnerProcess { get; }

    public Project Resolve(Project input)
    {
        return input.VisitPageObject<T>(x =>
            x.Key == _pageObjectKey
                ? InnerProcess.Resolve(x)
                : x);
    }
}
