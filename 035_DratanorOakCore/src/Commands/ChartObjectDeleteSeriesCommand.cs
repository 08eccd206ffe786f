/*
 * Removes chosen series from a chart on a page: the handler looks up the chart's current result,
 * builds a tabular view of it without those series, and runs a process that writes that tabular
 * back to the chart through the command context.
 */
using System.Collections.Immutable;

using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.WebApi.Models;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Names the chart by its page object key and the series to delete as a set, so each key appears
/// once.
/// </summary>
public sealed record ChartObjectDeleteSeriesCommand(PageObjectKey PageObjectKey, ImmutableHashSet<SeriesKey> SeriesKeys);

[VisualizeProgress, TrackMetric("e0fece59-ce3b-4cf2-b55f-28f68a771d60"), RequiredLicenseCapability(LicenseCapability.Edit), AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ChartObjectDeleteSeriesCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class ChartObjectDeleteSeriesCommandHandler : ICommandHandler<ChartObjectDeleteSeriesCommand, ICommandContext>
{
    private IResultInspector inspector;
    private IDataBroker dataBroker;

    public ChartObjectDeleteSeriesCommandHandler(IResultInspector ResultInspector, IDataBroker DataBroker)
    {
        inspector = ResultInspector;
        dataBroker = DataBroker;
    }

    public void Execute(ChartObjectDeleteSeriesCommand command, ICommandContext ctx)
    {
        var ChartObjectResult = inspector.FindPageObjectResult<ChartObjectResult>(command.PageObjectKey);
        // With no chart result for the key, the command ends without running any process.
        if (ChartObjectResult == null)
            return;

        var tabular = new ChartObjectTabular(ChartObjectResult);
        // The tabular from before the removal is kept and passed to the process alongside the new
        // one.
        var newTabular = tabular.WithRemovedSeries(command.SeriesKeys);
        var externalSheets = ChartObjectResult.DataService.Data.ToExternalSheets();
        var process = new SetChartTabularProcess(dataBroker, newTabular, externalSheets, tabular, true);
        // The tabular process is wrapped in a page object change for this chart key and run
        // through the context.
        ctx.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey, process));
    }
}
