/*
 * Resets the row sort of the table object currently selected and writes the table back with
 * recalculation. Execute goes on only when MaybeExclusive and As yield a table selection with
 * selected column keys. It derives a row-sort-reset copy of that selection's TableObjectTabular.
 * It passes the new and previous tabular data, with the selection's external sheets, to a
 * SetTableTabularProcess, which runs on the selection's page object key through
 * ChangePageObjectProcess.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Analytics;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Empty record; the target table comes from the selection pipeline when the handler executes.
/// </summary>
public sealed record ResetRowSortForSelectedTableObjectCommand;

[VisualizeProgress]
[TrackMetric("a633bcd3-54da-4fac-ae08-5d6197737ff9")]
[AutoRegister(LifestyleType.Scoped)]
public sealed class ResetRowSortForSelectedTableObjectCommandHandler :
    ICommandHandler<ResetRowSortForSelectedTableObjectCommand, ICommandContext>
{
    ISelectionPipeline selectionPipeline;
    IDataBroker dataBroker;
    public ResetRowSortForSelectedTableObjectCommandHandler(
        ISelectionPipeline SelectionPipeline,
        IDataBroker DataBroker)
    {
        selectionPipeline = SelectionPipeline;
        dataBroker = DataBroker;
    }

    public void Execute(ResetRowSortForSelectedTableObjectCommand command, ICommandContext ctx)
    {
        var selection =
            selectionPipeline.LastResult.PageObjectSelections.MaybeExclusive()
            .As<TableObjectSelectionResult>();

        if (!selection.HasValue) return;

        // The row sort reset depends on a column selection; with no selected column keys, the
        // handler returns and nothing is changed.
        if (selection.Value.SelectionTable.SelectedColumnKeys.Any() != true) return;

        var tableTabular = new TableObjectTabular(selection.Value.TableObjectResult);
        var customizedTableTabular = tableTabular
            .WithRowSortReset(); 
        var pageObjectKey = selection.Value.PageObjectKey;
        var externalSheets = selection.Value.TableObjectResult.DataService.Data.ToExternalSheets();

        // Apply changes
        var tableTabularProcess = new SetTableTabularProcess(
            DataBroker: dataBroker,
            Data: customizedTableTabular,
            ExternalSheets: externalSheets,
            PreviousData: tableTabular, // Used for flattening internal tables, and finding the update scope
            ShouldRecalculate: true);

        var process = new ChangePageObjectProcess<TableObject>(
            pageObjectKey,
            tableTabularProcess);
        ctx.Run(process);
    }
}
