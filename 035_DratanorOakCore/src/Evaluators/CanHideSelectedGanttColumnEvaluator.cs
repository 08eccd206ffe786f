/*
 * Publishes, as an observable bool, whether the current selection is a Gantt object selection
 * whose plot column is not selected. The answer is re-read from the selection pipeline's last
 * result each time the pipeline emits.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class CanHideSelectedGanttColumnEvaluator : ICanHideSelectedGanttColumnEvaluator
{
    #region Constructors

    public CanHideSelectedGanttColumnEvaluator(ISelectionPipeline selectionPipeline)
    {
        _selectionPipeline = selectionPipeline;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Each access builds a new cold sequence. StartWith gives a subscriber the current answer at
    /// once, and the pipeline's own values are discarded in favour of LastResult.
    /// </summary>
    public IObservable<bool> CanExecute => _selectionPipeline
        .Select(_ => Unit.Default)
        .StartWith(Unit.Default)
        .Select(_ => _selectionPipeline.LastResult)
        .Select(x => x.PageObjectSelections)
        .Select(CheckCanExecute)
        .DistinctUntilChanged();

    #endregion

    #region Methods

    private bool CheckCanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelections)
    {
        var pageObjectSelectionResult = pageObjectSelections.ExclusiveOrDefault();
        if (pageObjectSelectionResult is not GanttObjectSelectionResult ganttObjectSelectionResult)
        {
            return false;
        }
        // With the plot column selected the answer is false; any other Gantt selection gives true.
        return !ganttObjectSelectionResult.IsColumnSelected(GanttColumn.PlotColumnKey);
    }

    #endregion

    #region Fields

    private readonly ISelectionPipeline _selectionPipeline;

    #endregion
}
