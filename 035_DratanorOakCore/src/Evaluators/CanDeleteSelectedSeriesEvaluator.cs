/*
 * Reports whether the current selection holds plot series that can be deleted, and re-evaluates on
 * each selection pipeline emission and once at subscription. The page object selections go through
 * ExclusiveOrDefault. GetPlotSelectionResult then takes the plot result from a chart or table
 * selection, and IsDeletable judges that result's series selection.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

using Dratanor.Foundation;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Evaluators
{
    public sealed class CanDeleteSelectedSeriesEvaluator : ICanDeleteSelectedSeriesEvaluator
    {
        private readonly ISelectionPipeline _selectionPipeline;

        public CanDeleteSelectedSeriesEvaluator(ISelectionPipeline selectionPipeline)
        {
            _selectionPipeline = selectionPipeline;
        }

        public IObservable<bool> CanExecute =>
            _selectionPipeline.Select(x => Unit.Default)
                              .StartWith(Unit.Default)
                              .Select(_ => _selectionPipeline.LastResult)
                              .Select(x => x.PageObjectSelections)
                              .Select(CheckCanExecute)
                              .DistinctUntilChanged();

        /// <summary>
        /// Each ?. step stops at null and leaves canExecute null. The final 'is true' turns that
        /// null into false.
        /// </summary>
        private bool CheckCanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
        {
            var plotSelectionResult = pageObjectSelections
                .ExclusiveOrDefault()?
                .Pipe(GetPlotSelectionResult);

            var canExecute = plotSelectionResult?
                .PlotSelection
                .SeriesSelection?
                .Pipe(IsDeletable);

            return canExecute is true;
        }

        /// <summary>
        /// Recursive: single and multi series selections count, and a composite counts only if all
        /// its parts do. An empty composite counts as deletable, because All is true on an empty
        /// sequence. Any other kind does not count.
        /// </summary>
        private bool IsDeletable(ISeriesSelection seriesSelection)
        {
            return seriesSelection is SingleSeriesSelection or MultiSeriesSelection ||
                   seriesSelection is CompositeSeriesSelection compositeSeriesSelection && compositeSeriesSelection.Selections.All(IsDeletable);
        }

        /// <summary>
        /// Only chart and table selections carry a plot result; any other page object yields null.
        /// </summary>
        public PlotSelectionResult? GetPlotSelectionResult(IPageObjectSelectionResult pageObjectSelectionResult)
        {
            if (pageObjectSelectionResult is ChartObjectSelectionResult chartSelectionResult)
            {
                return chartSelectionResult.PlotSelectionResult;
            }

            if (pageObjectSelectionResult is TableObjectSelectionResult tableSelectionResult)
            {
                return tableSelectionResult.PlotSelectionResult;
            }

            return null;
        }
    }
}
