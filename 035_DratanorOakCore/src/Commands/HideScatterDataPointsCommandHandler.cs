/*
 * Hides the data points of chosen series in a chart page object. Execute wraps the chart's current
 * result in a tabular view and asks it to hide the given series, which yields new tabular indices.
 * It passes those indices, the chart data converted to external sheets, and the tabular view to a
 * chart-tabular process. That process is then run inside a page-object change aimed at the chart.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Commands;

[PublicAPI]
[TrackMetric("{DB143E49-451C-433D-B4A0-7F26742FD5FE}")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.EditData)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<HideScatterDataPointsCommand, ICommandContext>))]
public sealed class HideScatterDataPointsCommandHandler : ICommandHandler<HideScatterDataPointsCommand, ICommandContext>
{
    private readonly IResultInspector _resultInspector;
    private readonly IDataBroker _dataBroker;

    public HideScatterDataPointsCommandHandler(IResultInspector ResultInspector, IDataBroker DataBroker)
    {
        _resultInspector = ResultInspector;
        _dataBroker = DataBroker;
    }

    public void Execute(HideScatterDataPointsCommand command, ICommandContext ctx)
    {
        var result = _resultInspector.FindPageObjectResult<ChartObjectResult>(command.PageObjectKey);

        // A missing chart result, for example when the key names no chart, ends the command
        // quietly with nothing run.
        if (result is null)
        {
            return;
        }

        var chartObjectTabular = new ChartObjectTabular(result);
        // The tabular view is built from the result and then passed on below, so its state after
        // hiding travels with the indices.
        var newTabularIndices = chartObjectTabular.HideSeries(command.SeriesKeys);
        var externalSheets = result.DataService.Data.ToExternalSheets();
        var setChartTabularProcess =
            new Processes.TabularProcesses.SetChartTabularProcess(
                _dataBroker, newTabularIndices, externalSheets, chartObjectTabular, true);

        // The target key is taken from the found result's chart object rather than from the
        // command.
        ctx.Run(new ChangePageObjectProcess<ChartObject>(result.ChartObject.Key, setChartTabularProcess));
    }
}
