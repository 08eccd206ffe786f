/*
 * Publishes whether the current selection holds series that can be deleted, as a command's
 * can-execute state. The constructor subscribes to the selection pipeline, starting with its last
 * result. Each value's page-object selections go through CanExecute, DistinctUntilChanged drops
 * repeats, and SetCanExecute stores the answer and raises CanExecuteChanged. Dispose ends the
 * subscription.
 */
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Behavior.Evaluators
{
    public sealed class CanDeleteSelectedSeriesEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IDisposable _subscription;
        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;

        private bool _canExecute;

        public CanDeleteSelectedSeriesEvaluator(ISelectionPipeline selectionPipeline)
        {
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));

            _subscription = _selectionPipeline
                .StartWith(_selectionPipeline.LastResult)
                .Select(x => x.PageObjectSelections)
                .Select(CanExecute)
                .DistinctUntilChanged()
                .Subscribe(SetCanExecute);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        /// <summary>
        /// Narrows the selections with MaybeExclusive, then maps them to a chart or table plot
        /// selection, then to its series selection, and tests that. A missing value at any step
        /// ends as false through the final HasValue &amp;&amp; Value check.
        /// </summary>
        private bool CanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
        {
            return pageObjectSelections
                .MaybeExclusive()
                .PipeMaybe(GetPlotSelectionResult)
                .PipeMaybe(x => x.PlotSelection.SeriesSelection)
                .PipeNullable(IsDeletable)
                .Pipe(x => x.HasValue && x.Value);
        }

        /// <summary>
        /// Works recursively. Single and multi series selections are deletable, a composite is
        /// deletable only if every nested selection is, and any other type is not. For example, a
        /// composite of a single selection and a composite holding a multi selection yields true. A
        /// composite with no selections also yields true, because All is true on an empty sequence.
        /// </summary>
        private bool IsDeletable(ISeriesSelection seriesSelection)
        {
            if (seriesSelection is SingleSeriesSelection)
            {
                return true;
            }

            if (seriesSelection is MultiSeriesSelection)
            {
                return true;
            }

            if (seriesSelection is CompositeSeriesSelection text)
            {
                return text.Selections.All(IsDeletable);
            }


            return false;
        }

        private void OnCanExecuteChanged()
        {
            _canExecuteChanged.Raise(this, EventArgs.Empty);
        }

        private void SetCanExecute(bool canExecute)
        {
            _canExecute = canExecute;
            OnCanExecuteChanged();
        }

        public bool CanExecute()
        {
            return _canExecute;
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        /// <summary>
        /// Only chart and table object selections carry a plot selection here; every other
        /// page-object selection gives an empty result, which leads CanExecute to false.
        /// </summary>
        public Maybe<PlotSelectionResult> GetPlotSelectionResult(IPageObjectSelectionResult pageObjectSelectionResult)
        {
            if (pageObjectSelectionResult is ChartObjectSelectionResult chartObjectSelectionResult)
            {
                return chartObjectSelectionResult.PlotSelectionResult;
            }

            if (pageObjectSelectionResult is TableObjectSelectionResult tableObjectSelectionResult)
            {
                return tableObjectSelectionResult.PlotSelectionResult;
            }

            return Maybe<PlotSelectionResult>.Empty;
        }
    }
}
