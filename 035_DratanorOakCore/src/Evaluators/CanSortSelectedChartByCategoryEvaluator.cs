/*
 * Emits whether the selected chart can be sorted by category, re-evaluated from the pipeline's
 * last result on subscription and on each emission. Only the chart's first plot definition is
 * checked. It must be one of a fixed set of plot types and must not use a date category axis.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Evaluators;

public sealed class CanSortSelectedChartByCategoryEvaluator : ICanSortSelectedChartByCategoryEvaluator
{
    #region Constructors

    public CanSortSelectedChartByCategoryEvaluator(ISelectionPipeline selectionPipeline)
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

    private bool CanSort(ChartObjectResult chartObjectResult)
    {
        // Only the first plot definition decides, and a chart with none cannot be sorted.
        var plotDefinition = chartObjectResult.PlotDefinitions.Select(x => x.PlotDefinition).FirstOrDefault();

        if (plotDefinition is null)
        {
            return false;
        }

        var plotDefinitionSupportsSorting = plotDefinition is DumbbellPlotDefinition or ClusteredBarWithLinePlotDefinition or StackedBarWithLinePlotDefinition or Mekko100PlotDefinition or MekkoPlotDefinition or PiePlotDefinition or StackedAreaPlotDefinition or WaterfallPlotDefinition or WaterfallFlexPlotDefinition;
        // Starts true so that plot definitions without a category axis pass this test and depend
        // on the type check alone.
        var categoryAxisSupportsSorting = true;

        if (plotDefinition is IPlotDefinitionWithCategoryAxis plotDefinitionWithCategoryAxis)
        {
            // A date category axis blocks sorting even for a supported plot type, so a waterfall
            // plot on dates gives false.
            categoryAxisSupportsSorting = plotDefinitionWithCategoryAxis.CategoryAxis is not DateCategoryAxisSettings;
        }

        return plotDefinitionSupportsSorting && categoryAxisSupportsSorting;
    }

    private bool CheckCanExecute(ImmutableArray<IPageObjectSelectionResult> pageObjectSelectionResults)
    {
        return pageObjectSelectionResults.OfType<ChartObjectSelectionResult>()
            .ExclusiveOrDefault()
            .Pipe(x => x is not null && CanSort(x.ChartObjectResult));
    }

    #endregion

    #region Fields

    private readonly ISelectionPipeline _selectionPipeline;

    #endregion
}
