/*
 * Deletes the columns currently selected in a table page object. The handler reads the table's
 * entry in the last selection result and its computed result, and stops silently if either is
 * missing or no column is selected. It works out which structure keys can be removed, builds a new
 * tabular without them, and moves the selection to the columns that remain. It then replaces the
 * table's tabular through a page-object change process that recalculates.
 */
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to delete selected columns of a table object.
/// </summary>
/// <param name="TableObjectKey">The key of the table object to delete columns from.</param>
public sealed record DeleteSelectedColumnsCommand(PageObjectKey TableObjectKey);

/// <summary>
/// Command handler to delete selected columns of a table object.
/// </summary>
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Restructure)]
[CanDeleteSelectedColumns]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DeleteSelectedColumnsCommand, ICommandContext>))]
public sealed class DeleteSelectedColumnsCommandHandler(
    IResultInspector ResultInspector,
    ISelectionPipeline SelectionPipeline,
    IDataBroker DataBroker
) : ICommandHandler<DeleteSelectedColumnsCommand, ICommandContext>
{
    /// <summary>
    /// A structure key can be deleted only if at least one column carrying it is selected and no
    /// column carrying it is unselected.
    /// </summary>
    private static ImmutableArray<StructureDimensionKey> GetDeletableDataDimensions(CellSelectionTable cellSelectionTable)
    {
        // Each column is paired with its selection state so both key sets below come from a single
        // pass over the same columns.
        var selectionState = cellSelectionTable.CellTableResult.Structure.Columns
            .Select(x => new
            {
                x.StructureKey,
                IsSelected = cellSelectionTable.IsColumnSelected(x.StructureKey),
            });

        var selectedKeys = selectionState
            .Where(x => x.IsSelected)
            .Select(x => x.StructureKey)
            .Distinct();

        var unselectedKeys = selectionState
            .Where(x => !x.IsSelected)
            .Select(x => x.StructureKey)
            .Distinct();

        // Example: key A on columns 1 and 2 with only column 1 selected lands in both sets, so
        // Except drops it and A is kept.
        return selectedKeys
            .Except(unselectedKeys)
            .ToImmutableArray();
    }

    /// <inheritdoc />
    public void Execute(DeleteSelectedColumnsCommand command, ICommandContext ctx)
    {
        var result = SelectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(command.TableObjectKey);
        if (result is null)
        {
            return;
        }

        var cellSelectionTable = result.SelectionTable;

        var selectedColumnKeys = cellSelectionTable.SelectedColumnKeysSet;
        // With nothing selected there is nothing to delete, so the command does nothing.
        if (selectedColumnKeys.Count == 0)
        {
            return;
        }

        var tableResult = ResultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);
        if (tableResult is null)
        {
            return;
        }

        // This can be empty even when columns are selected, as when every selected key is also on
        // an unselected column.
        var deletableKeys = GetDeletableDataDimensions(cellSelectionTable);

        var oldTableTabular = new TableObjectTabular(tableResult);
        var newTableTabular = oldTableTabular.WithRemovedColumns(deletableKeys);

        // Applying the reduced tabular to the current table object gives the structure after
        // removal, which the selection transition needs.
        var table = (Tables.Structure)newTableTabular.Populate(tableResult.TableObject).Structure;

        var oldStructure = result.TableObjectResult.Structure;
        // The selection move is computed from the selected column keys, not from the deletable
        // keys.
        var selections = SelectionTransition.FromDimensionRemoval(table, oldStructure, selectedColumnKeys, DimensionDirection.Column);
        var process = SelectionTransition.CreateSelectOnlyDimensionsProcess(command.TableObjectKey, selections, DimensionDirection.Column);

        // The other sheets are read from the current data before any process runs.
        var otherSheets = tableResult.DataService.Data.ToExternalSheets();
        ctx.Run(process);

        var changeTableProcess = new SetTableTabularProcess(
            DataBroker,
            newTableTabular,
            otherSheets,
            oldTableTabular,
            ShouldRecalculate: true
        );

        // The tabular swap runs inside a change of the table page object.
        ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, changeTableProcess));
    }
}
