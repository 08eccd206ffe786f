/*
 * Decides whether the "reset all series" action may run. It is true only when exactly one page
 * object is selected, that object is a chart, and its structure has series, categories, or a
 * scatter plot with a size factor set. Each selection pipeline emission triggers a fresh check of
 * the pipeline's LastResult.
 */
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class ChartObjectSelectionCanResetAllSeriesEvaluator(ISelectionPipeline selectionPipeline) : IChartObjectSelectionCanResetAllSeriesEvaluator
{
    private readonly ISelectionPipeline _selectionPipeline = selectionPipeline;
    /// <summary>
    /// StartWith gives subscribers a value at once, before any selection change; the emitted values
    /// themselves are discarded in favour of LastResult.
    /// </summary>
    public IObservable<bool> CanExecute => _selectionPipeline
        .Select(_ => Unit.Default)
        .StartWith(Unit.Default)
        .Select(_ => _selectionPipeline.LastResult)
        .Select(GetSelectionChanged)
        .DistinctUntilChanged();

    private static bool CanResetPlotDefinition(IPlotDefinition plotDefinition) 
        => plotDefinition is ScatterPlotDefinition scatter && CanResetScatter(scatter);
    
    private static bool CanResetScatter(ScatterPlotDefinition pd)
        => pd.SizeFactor.HasValue;
    /// <summary>
    /// Any single condition is enough; for example, a chart with zero series but one category still
    /// returns true.
    /// </summary>
    private static bool GetCanReset(ChartStructure structure)
    {
        if (structure.Series.Length > 0)
            return true;
        if (!structure.Categories.Categories.IsEmpty)
            return true;

        if (CanResetPlotDefinition(structure.PlotDefinition))
            return true;

        return false;
    }

    private bool GetSelectionChanged (PageSelectionResult pageSelectionResult)
    {
        if (pageSelectionResult.PageObjectSelections.Length != 1)
            return false;
        if (pageSelectionResult.PageObjectSelections[0] is not ChartObjectSelectionResult chartObjectSelectionResult)
            return false;
        
        return GetCanReset(chartObjectSelectionResult.ChartObjectResult.ChartObject.Structure);
    }
}
