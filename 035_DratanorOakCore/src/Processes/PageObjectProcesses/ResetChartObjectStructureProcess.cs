/*
 * Clears a chart's structure back to an empty state. Categories, series and excluded series are
 * emptied and the plot definition is reset. The result is piped into the input's WithStructure to
 * build the new chart.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class ResetChartObjectStructureProcess : IProcess<ChartObject, ChartObject>
{
    /// <summary>
    /// Only scatter plots have anything reset, namely their size factor, which is set to null.
    /// Every other plot definition is returned as it is.
    /// </summary>
    private static IPlotDefinition ResetPlotDefinition(IPlotDefinition plotDefinition)
    {
        return plotDefinition switch
        {
            ScatterPlotDefinition scatterPlotDefinition => ResetScatterPlotDefinition(scatterPlotDefinition),
            _ => plotDefinition
        };
    }

    private static ScatterPlotDefinition ResetScatterPlotDefinition(ScatterPlotDefinition plotDefinition)
    {
        return plotDefinition.WithSizeFactor(null);
    }

    public ChartObject Resolve(ChartObject input)
    {
        return input.Structure
            .WithCategories(ChartCategoryStructure.Empty)
            .WithSeries(ImmutableArray<ChartSeriesDefinition>.Empty)
            .WithExcludeSeries(ImmutableHashSet<SeriesKey>.Empty)
            .WithPlotDefinition(ResetPlotDefinition(input.Structure.PlotDefinition))
            .Pipe(input.WithStructure);
    }
}
