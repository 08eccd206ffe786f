/*
 * Resets the column sort of the table object currently selected, then writes the table back with
 * recalculation. Execute takes the latest selection result and goes on only when MaybeExclusive
 * and As yield a table selection that has selected row keys. It derives a column-sort-reset copy
 * of that selection's TableObjectTabular. It passes both copies, with the external sheets, to a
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
/// Has no members; the table to change is taken from the selection pipeline when the handler runs.
/// </summary>
public sealed record ResetColumnSortForSelectedTableObjectCommand;

[VisualizeProgress]
[TrackMetric("b2a76b74-d92f-421d-a49c-bfe09a66ada2")]
[AutoRegister(LifestyleType.Scoped)]
public sealed class ResetColumnSortForSelectedTableObjectCommandHandler :
    ICommandHandler<ResetColumnSortForSelectedTableObjectCommand, ICommandContext>
{
    ISelectionPipeline selectionPipeline;
    IDataBroker dataBroker;
    public ResetColumnSortForSelectedTableObjectCommandHandler(
        ISelectionPipeline SelectionPipeline,
        IDataBroker DataBroker)
    {
        selectionPipeline = SelectionPipeline;
        dataBroker = DataBroker;
    }

    public void Execute(ResetColumnSortForSelectedTableObjectCommand command, ICommandContext ctx)
    {
        var selection = 
            selectionPipeline.LastResult.PageObjectSelections.MaybeExclusive()
            .As<TableObjectSelectionResult>();

        if (!selection.HasValue) return;

        // A column sort reset runs only when rows are selected; with no selected row keys, the
        // handler stops here and changes nothing.
        if (selection.Value.SelectionTable.SelectedRowKeys.Any() != true) return;

        var table = selection.Value.TableObjectResult.Structure;
        var tableData = selection.Value.TableObjectResult.Data;

        var tableTabular = new TableObjectTabular(selection.Value.TableObjectResult);
        var customizedTableTabular = tableTabular
            .WithColumnSortReset()
            ;
        var pageObjectKey = selection.Value.PageObjectKey;
        var externalSheets = selection.Value.TableObjectResult.DataService.Data.ToExternalSheets();

        var tableTabularProcess = new SetTableTabularProcess(
            DataBroker: dataBroker,
            Data: customizedTableTabular,
            ExternalSheets: externalSheets,
            PreviousData: tableTabular, // Used for flattening internal tables, and finding the update scope
            ShouldRecalculate: true);

        var process =
            new ChangePageObjectProcess<TableObject>(
                pageObjectKey,
                tableTabularProcess);

        ctx.Run(process);

    }
}
