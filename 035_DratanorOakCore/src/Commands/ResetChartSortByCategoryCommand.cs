/*
 * Clears both the series and the category sorting of the chart currently selected and writes the
 * result back with recalculation. Execute reads the latest selection result and builds a
 * ChartObjectTabular from the chart's result. It sets both sorting definitions to null. It then
 * hands the new and old tabular data to a SetChartTabularProcess, which runs against the chart
 * object's key through a ChangePageObjectProcess.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.WebApi.Models;
using Dratanor.Data.Infrastructure.Tabular;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Carries no data: the target chart comes from the selection pipeline at execution time, not from
/// the command.
/// </summary>
public sealed record ResetChartSortByCategoryCommand();

[VisualizeProgress]
[TrackMetric("6ef5d9bc-bead-4675-a2f4-810de8cae3ae")]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
[CanResetSortedSelectedChart]
[AutoRegister(LifestyleType.Scoped)]
public sealed class ResetChartSortByCategoryCommandHandler :
    ICommandHandler<ResetChartSortByCategoryCommand, ICommandContext>
{
    private ISelectionPipeline selectionPipeline;
    private IDataBroker dataBroker;

    public ResetChartSortByCategoryCommandHandler(
        ISelectionPipeline SelectionPipeline,
        IDataBroker DataBroker)
    {
        selectionPipeline = SelectionPipeline;
        dataBroker = DataBroker;
    }

    public void Execute(ResetChartSortByCategoryCommand command, ICommandContext ctx)
    {
        // Only chart selections count here; when ExclusiveOrDefault yields null, the handler
        // returns without running any process.
        var selection = selectionPipeline.LastResult.PageObjectSelections.OfType<ChartObjectSelectionResult>().ExclusiveOrDefault();
        if (selection is null)
            return;

        var chartObjectResult = selection.ChartObjectResult;

        var chartTabular = new ChartObjectTabular(chartObjectResult);
        var chartTabularWithSortReset = chartTabular
                .WithSeriesSortingDefinition(null)
                .WithCategoriesSortingDefinition(null);

        // Apply changes
        var externalSheets = chartObjectResult.DataService.Data.ToExternalSheets();
        // The untouched tabular is passed as PreviousData alongside the reset copy, so the process
        // receives both the old and the new state.
        var chartTabularProcess = new SetChartTabularProcess(
            DataBroker: dataBroker,
            Data: chartTabularWithSortReset,
            ExternalSheets: externalSheets,
            PreviousData: chartTabular, // Used for flattening internal tables
            ShouldRecalculate: true
        );

        var process = new ChangePageObjectProcess<ChartObject>(
            chartObjectResult.ChartObject.Key,
            chartTabularProcess);


        ctx.Run(process);
    }
}
