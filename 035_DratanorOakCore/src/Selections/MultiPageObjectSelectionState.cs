/*
 * Mirrors the page-object selections of the latest selection-pipeline result as an immutable list
 * and raises Changed each time the pipeline hands it a result. The constructor reads the last
 * result, subscribes, and then handles the last result again, so Changed is raised once before any
 * outside code can attach to it. Dispose unsubscribes from the pipeline.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Selections
{
    public sealed class MultiPageObjectSelectionState: IMultiSelectionState<IPageObjectSelectionResult>, IDisposable, IResultHandler<PageSelectionResult>
    {
        private readonly ISelectionPipeline _selectionPipeline;

        private EventSource<IMultiSelectionState<IPageObjectSelectionResult>, EventArgs> _changed;
        private EventListener _listener;
        private ImmutableList<IPageObjectSelectionResult> _state = ImmutableList<IPageObjectSelectionResult>.Empty;

        public MultiPageObjectSelectionState(ISelectionPipeline selectionPipeline)
        {
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            GenerateState(_selectionPipeline.LastResult);
            _selectionPipeline.Subscribe(this);
            // Reading LastResult again after subscribing picks up a result produced between the
            // first read and the subscription.
            Handle(_selectionPipeline.LastResult);
        }

        /// <inheritdoc />
        public IEvent<IMultiSelectionState<IPageObjectSelectionResult>, EventArgs> Changed => _changed.Get();

        private void GenerateState(PageSelectionResult result)
        {
            // The whole list is replaced on each result rather than merged with the previous one.
            _state = result.PageObjectSelections.ToImmutableList();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _selectionPipeline.Unsubscribe(this);
        }

        /// <inheritdoc />
        public ImmutableList<IPageObjectSelectionResult> GetSelections()
        {
            return _state;
        }

        /// <inheritdoc />
        public void Handle(PageSelectionResult result)
        {
            GenerateState(result);
            // Raised for every result, even when the selections equal the previous ones;
            // SinglePageObjectSelectionState filters out these repeats.
            _changed.Raise(this, EventArgs.Empty);
        }
    }
}
