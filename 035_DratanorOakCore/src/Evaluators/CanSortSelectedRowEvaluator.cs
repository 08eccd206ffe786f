/*
 * Emits whether exactly one table row is selected in a table selection. The answer is recomputed
 * from the selection pipeline's last result on subscription and whenever the pipeline emits.
 */
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class CanSortSelectedRowEvaluator : ICanSortSelectedRowEvaluator
{
    #region Constructors

    public CanSortSelectedRowEvaluator(ISelectionPipeline selectionPipeline)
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
        // If MaybeExclusive or As yields no table result, PipeNullable gives null and ?? turns
        // that into false. Two or more selected rows, or none, also give false.
        return pageObjectSelectionResults.MaybeExclusive().As<TableObjectSelectionResult>()
            .PipeNullable(x => x.SelectionTable.SelectedRowKeysSet.Count == 1) ?? false;
    }

    #endregion

    #region Fields

    private readonly ISelectionPipeline _selectionPipeline;

    #endregion
}
