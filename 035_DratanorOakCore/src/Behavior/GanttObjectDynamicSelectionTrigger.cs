using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Processes.Selection;
using System;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// An environment trigger that closes the environment as soon as the target gantt object does not match the given
    /// predicate with the selection based on the page selection pipeline.
    /// </summary>
    public sealed class GanttObjectDynamicSelectionTrigger : IEnvironmentTrigger
    {
        /// <summary>
        /// The callback that decides whether the environment should be triggered to close.
        /// </summary>
        private readonly Func<Maybe<GanttObjectSelectionResult>, bool> _callback;

        /// <summary>
        /// The pipeline for evaluating document selections.
        /// </summary>
        private readonly ISelectionPipeline _selectionPipeline;

        /// <summary>
        /// A subscription to the selection pipeline.
        /// </summary>
        private readonly IDisposable _subscription;

        /// <summary>
        /// Backing field for <see cref="Triggered"/>.
        /// </summary>
        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _closed;

        /// <summary>
        /// Initializes a new instance of the <see cref="GanttObjectDynamicSelectionTrigger"/> class.
        /// </summary>
        /// <param name="selectionPipeline">The evaluation pipeline on which to depend.</param>
        /// <param name="callback">The callback that decides whether the environment should be triggered to close.</param>
        public GanttObjectDynamicSelectionTrigger(ISelectionPipeline selectionPipeline, Func<Maybe<GanttObjectSelectionResult>, bool> callback)
        {
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _callback = callback ?? throw new ArgumentNullException(nameof(callback));

            // The current selection is fed through HandleSelectionResult synchronously during
            // construction. A close raised for it reaches no handler, because Triggered cannot be
            // subscribed yet.
            _subscription = _selectionPipeline
                .StartWith(_selectionPipeline.LastResult)
                .Subscribe(HandleSelectionResult);
        }

        /// <inheritdoc />
        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _closed.Get();

        /// <summary>
        /// Gets the selected object.
        /// </summary>
        /// <param name="pageObjectSelectionResult">The object to get.</param>
        /// <returns>The selected gantt object, if any.</returns>
        private Maybe<GanttObjectSelectionResult> GetSelectionPackage(IPageObjectSelectionResult pageObjectSelectionResult)
        {
            // The whole gantt selection result is handed to the callback, not just its package.
            // Chart and other selections produce Empty.
            if (pageObjectSelectionResult is GanttObjectSelectionResult ganttObjectSelection)
            {
                return new Maybe<GanttObjectSelectionResult>(ganttObjectSelection);
            }

            return Maybe<GanttObjectSelectionResult>.Empty;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _subscription.Dispose();
        }

        /// <summary>
        /// Handles the state that the piped page selection was in when arriving.
        /// </summary>
        /// <param name="result">The result of the evaluation.</param>
        public void HandleSelectionResult(PageSelectionResult result)
        {
            // The callback also gets Empty for non-gantt selections, so it must decide itself
            // whether that should close the environment.
            var gantObjectSelections = result.PageObjectSelections
                                                   .MaybeExclusive()
                                                   .PipeMaybe(GetSelectionPackage);

            if (_callback(gantObjectSelections))
            {
                // Raised again for every later result the callback accepts.
                _closed.Raise(this, new EnvironmentEventArgs(false));
            }
        }
    }
}
