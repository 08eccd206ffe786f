/*
 * Turns a project result back into a project. The inner process runs only on the page object
 * result whose page object has the stored key.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

public sealed class ChangePageObjectResultProcess<TPageObjectResult, T> : IProcess<ProjectResult, Project>
    where TPageObjectResult : IPageObjectResult
    where T : IPageObject

{
    private PageObjectKey _pageObjectKey;
    private IProcess<TPageObjectResult, T> _process;

    public ChangePageObjectResultProcess(PageObjectKey pageObjectKey, IProcess<TPageObjectResult, T> process)
    {
        _pageObjectKey = pageObjectKey;
        _process = process;
    }

    private T Inner(TPageObjectResult pageObjectResult)
    {
        // Any other result gives back its existing page object cast to T, so those objects must
        // already be of type T or the cast throws InvalidCastException.
        return pageObjectResult.PageObject.Key != _pageObjectKey
            ? (T)pageObjectResult.PageObject
            : _process.Resolve(pageObjectResult);
    }

    public Project Resolve(ProjectResult input)
    {
        return input.VisitPageObjectResult<TPageObjectResult, T>(Inner);
    }
}
