/*
 * Hands a page selection result unchanged to an ISelectionProcess, so that process can be used
 * wherever an IProcess<PageSelectionResult, PageSelection> is expected.
 */
namespace Dratanor.Oak.Core.Processes.Selection;

using Dratanor.Oak.Core.SelectionSystem;

public class SelectionResultProcess : IProcess<PageSelectionResult, PageSelection>
{
    private readonly ISelectionProcess _inner;

    public SelectionResultProcess(ISelectionProcess inner)
    {
        _inner = inner;
    }

    public PageSelection Resolve(PageSelectionResult input)
    {
        return _inner.Resolve(input);
    }
}
