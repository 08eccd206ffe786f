/*
 * Deletes the rows selected in a table page object. The selection is read from the selection
 * pipeline's last result and the table data from the result inspector. The handler finds the row
 * structure keys that are fully selected, builds tabular data without them and maps the old row
 * selection onto the rebuilt structure. It then runs the selection process, followed by a
 * page-object change that applies the new tabular data. It returns without changes when either
 * result is missing or no row is selected.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.WebApi.Models;
using Grunt.Api.Models;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(LicenseCapability.Restructure)]
[CanDeleteSelectedRows]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteSelectedRowsCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class DeleteSelectedRowsCommandHandler(
    IResultInspector ResultInspector,
    ISelectionPipeline SelectionPipeline,
    IDataBroker DataBroker) : ICommandHandler<DeleteSelectedRowsCommand, ICommandContext>
{
    private readonly IResultInspector resultInspector = ResultInspector;
    private readonly ISelectionPipeline selectionPipeline = SelectionPipeline;
    private readonly IDataBroker dataBroker = DataBroker;

    /// <summary>
    /// A key is returned only if every row carrying it is selected, because keys that also appear
    /// on unselected rows are removed by Except. For example, rows A (selected), A (unselected) and
    /// B (selected) give rowSelect {A, B} and normalRows {A}, so only B is returned. The rows query
    /// is deferred, so IsRowSelected is evaluated again by each of the two queries built on it.
    /// </summary>
    private static ImmutableArray<StructureDimensionKey> GetDeletableDataDimensions(
        CellSelectionTable cellSelectionTable)
    {
        var rows = cellSelectionTable.CellTableResult.Structure.Rows.Select(x => (
                StructureKey: x.StructureKey,
                IsRowSelected: cellSelectionTable.IsRowSelected(x.StructureKey))
            );

        var rowSelect = rows
            .Where(x => x.IsRowSelected)
            .Select(x => x.StructureKey)
            .Distinct();

        var normalRows = rows
            .Where(x => !x.IsRowSelected)
            .Select(x => x.StructureKey)
            .Distinct();

        var resultRows = rowSelect.Except(normalRows);

        return resultRows.ToImmutableArray();
    }

    public void Execute(DeleteSelectedRowsCommand command, ICommandContext ctx)
    {
        // Get the selection table
        var tableObjectResult = this.selectionPipeline.LastResult
            .FindPageObjectResult<TableObjectSelectionResult>(command.TableObjectKey);

        // The command's table has no entry in the selection result, so there is nothing to delete.
        if (tableObjectResult == null)
            return;

        var selectionTable = tableObjectResult.SelectionTable;
        var selectedRowsSet = selectionTable.SelectedRowKeysSet;

        // An empty selection leaves the table untouched.
        if (selectedRowsSet.Count == 0)
            return;

        // Find the table object result for processing
        var tableWithData = this.resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);
        // The data-bearing result comes from the result inspector, separately from the selection
        // result, and both must exist before anything changes.
        if (tableWithData == null)
            return;

        // Get the structure keys of selected rows
        var deletedDataDimensionKeys = GetDeletableDataDimensions(selectionTable);

        // New tabular data with the rows or columns removed.
        var originalTabularData = new TableObjectTabular(tableWithData);
        // The original tabular data is kept because it is passed to SetTableTabularProcess
        // together with the reduced data.
        var normalTabularData = originalTabularData.WithRemovedRows(deletedDataDimensionKeys);

        // New structure based on the new tabular data. All of the removed rows are converted to regular rows.
        var updatedStructure = (Structure)normalTabularData.Populate(tableWithData.TableObject).Structure;

        // The pre-deletion structure is the reference against which the selected row keys are
        // interpreted when they are mapped onto the updated structure.
        var originalStructure = tableObjectResult.TableObjectResult.Structure;

        // Calculate the new selections based on the changed structure and the selection relative to the original structure.
        var updatedSelections = SelectionTransition
            .FromDimensionRemoval(updatedStructure, originalStructure, selectedRowsSet, DimensionDirection.Row);

        // The resulting process selects only the row dimensions carried over into the updated
        // structure.
        var selectionProcess = SelectionTransition
            .CreateSelectOnlyDimensionsProcess(command.TableObjectKey, updatedSelections, DimensionDirection.Row);

        // copy the data in the original tabular
        var externalSheets = tableWithData.DataService.Data.ToExternalSheets();

        // We wrap a selection process around the call to SetTableTabularProcess
        ctx.Run(selectionProcess);
        // The external sheets are copied from the data service before either process runs, so they
        // reflect the data as it was before the deletion.
        var setTableTabularProcess = new SetTableTabularProcess(this.dataBroker, normalTabularData, externalSheets, originalTabularData, true);
        ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, setTableTabularProcess));
    }
}
