using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// An environment trigger that closes the environment as soon as the target chart object does not match the given
    /// predicate with the selection based on the page selection pipeline.
    /// </summary>
    public sealed class ChartObjectDynamicSelectionTrigger : IEnvironmentTrigger
    {
        /// <summary>
        /// The callback that decides whether the environment should be triggered to close.
        /// </summary>
        private readonly Func<Maybe<ISyntaxPackageResult>, bool> _callback;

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
        /// Initializes a new instance of the <see cref="ChartObjectDynamicSelectionTrigger"/> class.
        /// </summary>
        /// <param name="selectionPipeline">The evaluation pipeline on which to depend.</param>
        /// <param name="callback">The callback that decides whether the environment should be triggered to close.</param>
        public ChartObjectDynamicSelectionTrigger(ISelectionPipeline selectionPipeline, Func<Maybe<ISyntaxPackageResult>, bool> callback)
        {
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _callback = callback ?? throw new ArgumentNullException(nameof(callback));

            // StartWith(LastResult) runs the current selection through HandleSelectionResult
            // synchronously, before the constructor returns. A close raised for that first result
            // reaches no handler, since nobody can subscribe to Triggered yet.
            _subscription = _selectionPipeline
                .StartWith(_selectionPipeline.LastResult)
                .Subscribe(HandleSelectionResult);
        }

        /// <inheritdoc />
        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _closed.Get();

        /// <summary>
        /// Gets the selection package from the given selected object.
        /// </summary>
        /// <param name="pageObjectSelectionResult">The object to return the syntax package from.</param>
        /// <returns>The returned syntax package.</returns>
        private Maybe<ISyntaxPackageResult> GetSelectionPackage(IPageObjectSelectionResult pageObjectSelectionResult)
        {
            // Only chart and chart legend selections yield a package here. Gantt and all other
            // selections give Empty.
            if (pageObjectSelectionResult is ChartObjectSelectionResult chartObjectSelection)
            {
                return new Maybe<ISyntaxPackageResult>(chartObjectSelection.ChartObjectResult.Package);
            }

            if (pageObjectSelectionResult is ChartLegendObjectSelectionResult chartLegendObjectSelection)
            {
                return new Maybe<ISyntaxPackageResult>(chartLegendObjectSelection.ChartLegendObjectResult.Package);
            }

            return Maybe<ISyntaxPackageResult>.Empty;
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
            // The callback also receives Empty when the selection yields no package. It alone
            // decides whether an empty result closes the environment.
            var maybeChartObjectSelections = result.PageObjectSelections
                                                   .MaybeExclusive()
                                                   .PipeMaybe(GetSelectionPackage);

            if (_callback(maybeChartObjectSelections))
            {
                // A close is raised for every result the callback accepts, not just the first one.
                // Selection triggers pass false here, while FilterRemovedEnvironmentTrigger passes
                // true.
                _closed.Raise(this, new EnvironmentEventArgs(false));
            }
        }
    }
}
