/*
 * Rebinds one series in one plot definition of a project to a different data dimension key. The
 * whole project is walked with ProjectVisitorModule.VisitPlotDefinition. Only the plot definition
 * with the matching key is rebuilt, with the matching series given the new data key, and all other
 * plot definitions are returned as they are.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class UpdateSeriesDataKeyProcess : IProcess<Project, Project>
{
    private readonly DataDimensionKey _dataDimensionKey;
    private readonly PlotDefinitionKey _plotDefinitionKey;
    private readonly SeriesKey _seriesKey;

    public UpdateSeriesDataKeyProcess(PlotDefinitionKey plotDefinitionKey, SeriesKey seriesKey,
        DataDimensionKey dataDimensionKey)
    {
        _plotDefinitionKey = plotDefinitionKey;
        _seriesKey = seriesKey;
        _dataDimensionKey = dataDimensionKey;
    }

    public Project Resolve(Project project)
    {
        // The callback returns each plot definition either unchanged or rebuilt, and the project
        // returned by the visitor becomes the result.
        project = ProjectVisitorModule.VisitPlotDefinition(project, plotDefinition =>
        {
            if (plotDefinition.Key != _plotDefinitionKey)
                return plotDefinition;

            var items = plotDefinition.Series.Items;
            // The search is linear and stops at the first series with the key, so if several
            // series share it, only the first is changed. For example, with keys A, B, B and a
            // target of B, only the item at index 1 is updated.
            for (var i = 0; i < items.Length; i++)
                if (items[i].Key == _seriesKey)
                {
                    items = items.SetItem(i, items[i].WithDataKey(_dataDimensionKey));
                    break;
                }

            // The series and the plot are rebuilt even when no series matched. In that case the
            // plot is reconstructed from the same items.
            var series = plotDefinition.Series.WithItems(items);
            return plotDefinition.WithSeries(series);
        });

        return project;
    }
}
