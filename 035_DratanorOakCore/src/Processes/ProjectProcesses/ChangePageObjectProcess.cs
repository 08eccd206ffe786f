/*
 * Changes the page object with a given key through a process typed on IPageObject, so the change
 * applies whatever that object's concrete type.
 */
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.DocumentModel;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

public sealed class ChangePageObjectProcess : IProcess<Project, Project>
{
    private readonly PageObjectKey _pageObjectKey;

    /// <summary>
    /// Builds the generic variant instead, which visits only page objects of type T.
    /// </summary>
    public static ChangePageObjectProcess<T> Create<T>(PageObjectKey pageObjectKey, IProcess<T, T> process)
        where T : class, IPageObject
    {
        return new ChangePageObjectProcess<T>(pageObjectKey, process);
    }

    public ChangePageObjectProcess(PageObjectKey pageObjectKey, IProcess<IPageObject, IPageObject> process)
    {
        _pageObjectKey = pageObjectKey;
        Process = process;
    }

    public IProcess<IPageObject, IPageObject> Process { get; }

    public Project Resolve(Project input)
    {
        return input.VisitPageObject(x => x.Key != _pageObjectKey ? x : Process.Resolve(x));
    }
}
