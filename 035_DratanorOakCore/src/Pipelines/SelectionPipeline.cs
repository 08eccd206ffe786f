/*
 * Pairs the latest project result with the current page selection and feeds each pairing to a
 * selection process. The constructor seeds the inner pipeline with the project pipeline's last
 * result and an empty selection, then subscribes to that pipeline. From then on, each new project
 * result is pushed again with the current selection, and Push replaces the selection and pushes it
 * with the current project result.
 */
using System.Reactive.Linq;
using Dratanor.Logging;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Pipelines;

public sealed class SelectionPipeline : ISelectionPipeline
{
    private readonly ILogger _logger;
    private readonly IDisposable _subscription;
    private ProjectResult _activeProjectResult;
    private PageSelection _activeSelection;
    private Pipeline<SelectionProjectComposite, PageSelectionResult> _pipeline;

    public SelectionPipeline(
        IProjectPipeline projectPipeline,
        IResultInspector resultInspector,
        ILogger logger
    )
    {
        var lastProjectResult = projectPipeline.LastResult;
        var selectionProcess = new SelectionProcess(resultInspector);
        _pipeline = new Pipeline<SelectionProjectComposite, PageSelectionResult>(
            selectionProcess,
            new SelectionProjectComposite(lastProjectResult, PageSelection.Empty)
        );
        _activeSelection = PageSelection.Empty;
        _activeProjectResult = lastProjectResult;
        _subscription = projectPipeline.Subscribe(Handle);
        _logger = logger;
    }

    public PageSelection LastInput => _pipeline.LastInput.Selection;

    public PageSelectionResult LastResult => _pipeline.LastResult;

    public void Dispose()
    {
        // Only the project pipeline subscription is released; after this, new project results no
        // longer reach Handle.
        _subscription.Dispose();
    }

    public void Handle(ProjectResult result)
    {
        _activeProjectResult = result;
        _pipeline.Push(new SelectionProjectComposite(_activeProjectResult, _activeSelection));
    }

    /// <summary>
    /// Uses the active project result with the given selection but leaves _activeSelection
    /// unchanged.
    /// </summary>
    public PageSelectionResult Preview(PageSelection input) =>
        _pipeline.Preview(new SelectionProjectComposite(_activeProjectResult, input));

    public void Push(PageSelection input)
    {
        // Pushing the same selection object again, or an empty selection over an empty one,
        // returns without pushing; an equal but distinct instance still gets pushed.
        if (ReferenceEquals(input, _activeSelection) || (input.IsEmpty && _activeSelection.IsEmpty))
            return;
        _activeSelection = input;
        _pipeline.Push(new SelectionProjectComposite(_activeProjectResult, _activeSelection));
    }

    public IDisposable Subscribe(IObserver<PageSelectionResult> observer) =>
        _pipeline
            .Catch<PageSelectionResult, Exception>(ex =>
            {
                _logger.Log(ex);
                // Catch logs the exception and returns the same pipeline as the continuation, so
                // the observer is resubscribed to it instead of its subscription ending with the
                // error.
                return _pipeline;
            })
            .Subscribe(observer);
}
