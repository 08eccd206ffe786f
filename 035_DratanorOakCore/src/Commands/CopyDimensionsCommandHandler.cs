/*
 * Duplicates the chosen columns or rows of a table page object. Each dimension named as an
 * insertion point gets a newly generated data key and structure key, and the table is rebuilt with
 * the copies inserted. The source cells are copied into them through CopyColumnData or
 * CopyRowData, and the new dimensions become the only selection. The edited tabular data is then
 * written back to the page object through a change process run on the command context.
 */
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.WebApi.Models;
using System.Collections.Immutable;
using Ordering = Dratanor.Oak.Core.Tables.Dimensions.Ordering;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command handler for copying dimensions in a table object, including their data and associated structure elements,
/// and inserting the copied dimensions into the table at specified points.
/// </summary>
/// <remarks>Supports copying and inserting dimensions either as columns or rows, depending on the specified
/// direction. The handler generates unique keys for copied dimensions and structure snapshots, ensuring no key
/// collisions. All data and selection state for the inserted dimensions are updated accordingly. This handler is
/// typically used as part of a command processing pipeline in table editing scenarios.</remarks>
[TrackMetric("2e36c179-e4bd-42e7-ab91-5c52a387878a")]
[RequiredLicenseCapability(LicenseCapability.Duplication)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<CopyDimensionsCommand, ICommandContext>))]
public sealed class CopyDimensionsCommandHandler : ICommandHandler<CopyDimensionsCommand, ICommandContext>
{
    #region Private Fields

    /// <summary>
    /// Both generators are called once per copied dimension, giving each copy its own generated
    /// data key and structure key.
    /// </summary>
    private IUniqueKeyGenerator<DataDimensionKey> uniqueDataKeyGenerator;
    private IUniqueKeyGenerator<StructureDimensionKey> uniqueStructureKeyGenerator;
    /// <summary>
    /// Used only to look up the table result for the command's page object.
    /// </summary>
    private IResultInspector resultInspector;
    /// <summary>
    /// Passed unchanged to the tabular process that stores the edited data.
    /// </summary>
    private IDataBroker dataBroker;

    #endregion

    public CopyDimensionsCommandHandler(
        IUniqueKeyGenerator<DataDimensionKey> UniqueDataKeyGenerator,
        IUniqueKeyGenerator<StructureDimensionKey> UniqueStructureKeyGenerator,
        IResultInspector ResultInspector,
        IDataBroker DataBroker)
    {
        uniqueDataKeyGenerator = UniqueDataKeyGenerator;
        uniqueStructureKeyGenerator = UniqueStructureKeyGenerator;
        resultInspector = ResultInspector;
        dataBroker = DataBroker;
    }

    /// <summary>
    /// Does nothing when there are no insertion points or the page object has no table result;
    /// otherwise it runs two processes on the context, first the selection change and then the data
    /// change.
    /// </summary>
    public void Execute(
        CopyDimensionsCommand command,
        ICommandContext ctx)
    {
        var insertionPoints = command.InsertionPoints;

        if (insertionPoints.Length == 0)
        {
            return;
        }

        var result = resultInspector
            .FindPageObjectResult<TableObjectResult>(command.PageObjectKey);

        if (result == null)
        {
            return;
        }

        var direction = command.Direction;
        // sourceTable keeps the unedited table for PreviousData later, while table is reassigned
        // by each editing step.
        var sourceTable = new TableObjectTabular(result);
        var table = sourceTable;

        IEnumerable<StructureDimensionResult> dimensions;

        // Columns and rows are cast to the shared StructureDimensionResult type so the key lookups
        // below work for either direction; any other direction throws before anything is changed.
        switch (direction)
        {
            case DimensionDirection.Column:
                dimensions = table.Columns.Cast<StructureDimensionResult>();
                break;
            case DimensionDirection.Row:
                dimensions = table.Rows.Cast<StructureDimensionResult>();
                break;
            default:
                throw new NotSupportedException($"Unsupported direction: {direction}");
        }

        // unique data keys
        var dataKeys = dimensions
            .Where(x => insertionPoints.Contains(x.StructureKey))
            .Select(x => x.TabularKey)
            .ToImmutableSortedDictionary(x => x, _ => uniqueDataKeyGenerator.GetNext());

        // unique structure keys
        var structureKeyMap = dataKeys
            .ToImmutableDictionary(x => x.Value, _ => uniqueStructureKeyGenerator.GetNext());

        // dataKeys maps each selected source data key to a new one, sorted by source key, and
        // structureKeyMap maps each new data key to a new structure key. For example, if the
        // insertion points name columns B and D and B sorts first, dataKeys is {B→n1, D→n2} and
        // this array is [n1, n2].
        var dataKeyArr = dataKeys.Values.ToImmutableArray();

        var insertBefore = command.Ordering == Ordering.After;

        switch (direction)
        {
            case DimensionDirection.Column:
                // The lambda supplies each inserted dimension's structure key from
                // structureKeyMap, so only keys from dataKeyArr can be looked up here.
                table = table.WithInsertedColumns(insertionPoints, insertBefore, dataKeyArr, x => structureKeyMap[x]);
                break;
            case DimensionDirection.Row:
                table = table.WithInsertedRows(insertionPoints, insertBefore, dataKeyArr, x => structureKeyMap[x]);
                break;
            default:
                throw new NotSupportedException($"Unsupported direction: {direction}");
        }

        // copy data
        switch (direction)
        {
            case DimensionDirection.Column:
                // Copying follows insertion because the target dimensions must already exist in
                // the table to be found by their new keys.
                table = CopyColumnData(dataKeys, table);
                break;
            case DimensionDirection.Row:
                table = CopyRowData(dataKeys, table);
                break;
            default:
                throw new NotSupportedException($"Unsupported direction: {direction}");
        }

        // update selection for inserted dimensions
        var transition = SelectionTransition.FromDifference(
            (Structure)table
                .Populate(result.TableObject)
                .Structure,
            result.Structure,
            direction);

        // The transition is the difference between the edited table's structure, populated into
        // the table object, and the original structure, which leaves the inserted dimensions; the
        // process then selects only those.
        var selectionProc = SelectionTransition.CreateSelectOnlyDimensionsProcess(
            pageObjectKey: command.PageObjectKey,
            selections: transition,
            direction: direction);

        // External sheets are read from the original result's data before either process runs.
        var externalSheets = result
            .DataService
            .Data
            .ToExternalSheets();

        ctx.Run(selectionProc);

        // PreviousData is the unedited table, and this write is made with recalculation turned
        // off.
        var procTabularData = new SetTableTabularProcess(
                DataBroker: dataBroker,
                Data: table,
                ExternalSheets: externalSheets,
                PreviousData: sourceTable, // dont query
                ShouldRecalculate: false);

        // The tabular process is applied through a change process keyed by the command's page
        // object.
        ctx.Run(new ChangePageObjectProcess<TableObject>(
            pageObjectKey: command.PageObjectKey,
            process: procTabularData));
    }

    #region Private

    /// <summary>
    /// For each source-to-copy pair, finds both columns by data key in the already-inserted table
    /// and copies every row's cell from the source column into the copy, skipping a pair if either
    /// column is missing. SetCell returns a new table, so data is reassigned after each write.
    /// </summary>
    private static TableObjectTabular CopyColumnData(
        ImmutableSortedDictionary<DataDimensionKey, DataDimensionKey> dataKeys,
        TableObjectTabular data)
    {
        // copy data
        foreach (var kp in dataKeys)
        {
            var srcIndex = data.Columns.FindIndex(x => x.TabularKey == kp.Key);
            var tgtIndex = data.Columns.FindIndex(x => x.TabularKey == kp.Value);

            if (srcIndex >= 0 && tgtIndex >= 0)
            {
                for (var j = 0; j < data.RowCount; j++)
                {
                    var cell = data.GetCell(j, srcIndex);

                    data = data.SetCell(
                        rowIndex: j,
                        columnIndex: tgtIndex,
                        cell: cell);
                }
            }
        }

        return data;
    }

    /// <summary>
    /// Same as CopyColumnData with rows: each pair copies every column's cell from the source row
    /// into the copy row, and pairs whose rows are not found are skipped.
    /// </summary>
    private static TableObjectTabular CopyRowData(
        ImmutableSortedDictionary<DataDimensionKey, DataDimensionKey> dataKeys,
        TableObjectTabular data)
    {
        // copy data
        foreach (var kp in dataKeys)
        {
            var srcIndex = data.Rows.FindIndex(x => x.TabularKey == kp.Key);
            var tgtIndex = data.Rows.FindIndex(x => x.TabularKey == kp.Value);

            if (srcIndex >= 0 && tgtIndex >= 0)
            {
                for (var j = 0; j < data.ColumnCount; j++)
                {
                    var cell = data.GetCell(srcIndex, j);

                    data = data.SetCell(
                        rowIndex: tgtIndex,
                        columnIndex: j,
                        cell: cell);
                }
            }
        }

        return data;
    }

    #endregion
}
