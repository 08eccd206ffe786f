/*
 * Turns selection pipeline output into a count of selected page objects. The shared count starts
 * with the current result and passes on only changes.
 */
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class PageObjectSelectionQuantifier : IPageObjectSelectionQuantifier
{
    private readonly IObservable<int> _selectionCount;

    public PageObjectSelectionQuantifier(ISelectionPipeline selectionPipeline)
    {
        // The chain is built once here and shared through RefCount. Each emission is replaced by a
        // read of LastResult, so a sequence of counts 2, 2, 3 comes out as 2 and 3.
        _selectionCount = selectionPipeline.Publish()
            .RefCount()
            .Select(_ => Unit.Default)
            .StartWith([Unit.Default])
            .Select(_ => selectionPipeline.LastResult)
            .Select(x => x.PageObjectSelections.Length)
            .DistinctUntilChanged();
    }

    public IObservable<int> SelectionCount => _selectionCount;
}
