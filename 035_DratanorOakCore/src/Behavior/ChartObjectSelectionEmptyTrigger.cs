using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// An environment trigger that closes the environment as soon as the target chart object is no longer selected in the
    /// selection pipeline.
    /// </summary>
    public sealed class ChartObjectSelectionEmptyTrigger : IEnvironmentTrigger
    {
        /// <summary>
        /// The pipeline for evaluating document selections.
        /// </summary>
        private readonly ISelectionPipeline _selectionPipeline;

        /// <summary>
        /// A subscription to the selection pipeline.
        /// </summary>
        private readonly IDisposable _subscription;

        /// <summary>
        /// The customization target representing the selection status of exactly one chart object.
        /// </summary>
        private readonly IStaticCustomizationTarget _target;

        /// <summary>
        /// Backing field for <see cref="Triggered"/>.
        /// </summary>
        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _closed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartObjectSelectionEmptyTrigger"/> class.
        /// </summary>
        /// <param name="target">The customization target whose selection status determines whether the environment should remain open.</param>
        /// <param name="selectionPipeline">The evaluation pipeline on which to depend.</param>
        public ChartObjectSelectionEmptyTrigger(IStaticCustomizationTarget target, ISelectionPipeline selectionPipeline)
        {
            _target = target ?? throw new ArgumentNullException(nameof(target));
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));

            // The current selection is evaluated synchronously during construction. A close raised
            // for it reaches no handler, because Triggered cannot be subscribed yet.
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
            // Unlike ChartObjectDynamicSelectionTrigger, gantt selections are handled here as
            // well, so a gantt target can keep the environment open.
            if (pageObjectSelectionResult is ChartObjectSelectionResult chartObjectSelection)
            {
                return new Maybe<ISyntaxPackageResult>(chartObjectSelection.ChartObjectResult.Package);
            }

            if (pageObjectSelectionResult is ChartLegendObjectSelectionResult chartLegendObjectSelection)
            {
                return new Maybe<ISyntaxPackageResult>(chartLegendObjectSelection.ChartLegendObjectResult.Package);
            }

            if (pageObjectSelectionResult is GanttObjectSelectionResult ganttObjectSelection)
            {
                return new Maybe<ISyntaxPackageResult>(ganttObjectSelection.GanttObjectResult.Package);
            }

            return Maybe<ISyntaxPackageResult>.Empty;
        }

        /// <summary>
        /// Gets the sequence of selected syntax node paths for this customization target.
        /// </summary>
        /// <param name="p">The selection result to get the selection for.</param>
        /// <returns>The sequence of selected node paths.</returns>
        private Maybe<IEnumerable<ISyntaxNodePath>> GetSelectionSelectedNodes(IPageObjectSelectionResult p)
        {
            var selector = _target.GetSelector();

            // When a legend is selected and the target is a series, the target's own selector is
            // swapped for a legend selector on the same series key. Other target types keep their
            // own selector on a legend.
            if (p is ChartLegendObjectSelectionResult && _target is SeriesCustomizationTarget ct)
            {
                selector = new LegendSeriesSelector(ct.SeriesKey);
            }

            // The result stays Empty when the selection has no package or FindBySelector gives
            // Empty. Otherwise only the matching nodes that the selection marks as selected are
            // kept.
            return GetSelectionPackage(p)
                .PipeMaybe(x => x.FindBySelector(selector))
                .PipeMaybe(x => x.Where(path => SelectionSystem.NodeSelectionResolver.IsNodeSelected(p, path)));
        }

        /// <summary>
        /// Gets a value indicating whether no chart objects are currently selected.
        /// </summary>
        /// <param name="chartObjectSelections">The sequence to check for elements.</param>
        /// <returns>True if the target chart object is no longer selected, false otherwise.</returns>
        private bool NoSelectedChartObjectExists(Maybe<IEnumerable<ISyntaxNodePath>> chartObjectSelections)
        {
            // An Empty value means nothing could be determined, and it does not close. Only a
            // known result with zero selected matches closes. For example, a non-chart selection
            // gives Empty and stays open, while a chart selection where the target has no selected
            // node gives a count of 0 and closes.
            return chartObjectSelections.HasValue && chartObjectSelections.Value.Count() == 0;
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
            var maybeChartObjectSelections = result.PageObjectSelections
                                                   .MaybeExclusive()
                                                   .PipeMaybe(GetSelectionSelectedNodes);

            if (NoSelectedChartObjectExists(maybeChartObjectSelections))
            {
                // Raised again for every later result that still has no selected target node.
                _closed.Raise(this, new EnvironmentEventArgs(false));
            }
        }
    }
}
