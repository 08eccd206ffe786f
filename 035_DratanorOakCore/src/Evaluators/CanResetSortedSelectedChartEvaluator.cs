/*
 * Emits whether the selection resolves to a chart whose categories or series carry a sorting
 * definition. The answer is recomputed from the pipeline's last result on subscription and on
 * every pipeline emission.
 */
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class CanResetSortedSelectedChartEvaluator : ICanResetSortedSelectedChartEvaluator
{
    #region Constructors

    public CanResetSortedSelectedChartEvaluator(ISelectionPipeline selectionPipeline)
    {
        _selectionPipeline = selectionPipeline;
    }

    #endregion

    #region Properties

    public IObservable<bool> CanExecute => _selectionPipeline
        .Select(_ => Unit.Default)
        .StartWith(Unit.Default)
        .Select(_ => _selectionPipeline.LastResult)
        .Select(x => x.PageObjectSelections)
        .Select(CheckCanExecute)
        .DistinctUntilChanged();

    #endregion

    #region Methods

    private bool CheckCanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelectionResults)
    {
        // Only chart selection results are considered, and when ExclusiveOrDefault yields null the
        // answer is false. Otherwise a sorting definition on either the categories or the plot's
        // series is enough to allow a reset.
        return pageObjectSelectionResults.OfType<ChartObjectSelectionResult>()
            .ExclusiveOrDefault()
            .Pipe(x => x is not null && (x.ChartObjectResult.ChartObject.Structure.Categories.SortingDefinition is not null || x.ChartObjectResult.ChartObject.Structure.PlotDefinition.Series.SortingDefinition is not null));
    }

    #endregion

    #region Fields

    private readonly ISelectionPipeline _selectionPipeline;

    #endregion
}
