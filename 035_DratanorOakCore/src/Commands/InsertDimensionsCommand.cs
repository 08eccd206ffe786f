/*
 * Inserts rows or columns into a table object next to given structure dimensions, selects what was
 * added and writes the changed table back. The handler looks up the table's current result and
 * wraps it in a tabular view. It asks that view for a copy with inserted rows or columns, using
 * keys from the injected generator. The populated new structure is compared with the old one to
 * build a selection. That selection process runs first, then a page-object change applies the new
 * table through the data broker.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.WebApi.Models;
using Ordering = Dratanor.Oak.Core.Tables.Dimensions.Ordering;

namespace Dratanor.Oak.Core.Commands;

public sealed record InsertDimensionsCommand(
    ImmutableArray<StructureDimensionKey> InsertionPoints,
    PageObjectKey TableObjectKey,
    Ordering Ordering,
    DimensionDirection Direction);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<InsertDimensionsCommand, ICommandContext>), false,
    "CommandHandlers", null)]
[VisualizeProgress]
[TrackMetric("0991ac14-b0b2-4c70-9890-bbc9d470c7a3")]
[RequiredLicenseCapability(LicenseCapability.Create)]
public sealed class InsertDimensionsCommandHandler(
    IUniqueKeyGenerator<DataDimensionKey> UniqueKeyGenerator,
    IResultInspector ResultInspector,
    IDataBroker DataBroker)
    : ICommandHandler<InsertDimensionsCommand, ICommandContext>
{
    /// <summary>
    /// Passed to the insert calls as the length mapper: an Auto length becomes 1 star and any other
    /// length is returned unchanged.
    /// </summary>
    private static GridLength ToStartWhenAuto(GridLength gridLength) =>
        gridLength.IsAuto ? new GridLength(1d, GridUnitType.Star) : gridLength;

    public void Execute(InsertDimensionsCommand command, ICommandContext ctx)
    {
        var insertionPoints = command.InsertionPoints;
        // An empty insertion list is a no-op, so no lookup happens and no process runs.
        if (insertionPoints.Length == 0) return;

        // A missing table result throws, unlike an empty insertion list, which returns quietly.
        var tableObjectResult = ResultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey)
                                ?? throw new InvalidOperationException("Could not find result for PageObjectKey");

        // Only Ordering.After yields true; every other Ordering value passes false to the insert
        // call.
        var insertPositions = command.Ordering == Ordering.After;
        var ct = new TableObjectTabular(tableObjectResult);

        // Any direction other than Row or Column throws NotSupportedException before anything
        // runs.
        var afterTable = command.Direction switch
        {
            DimensionDirection.Row => ct.WithInsertedRows(command.InsertionPoints, insertPositions,
                UniqueKeyGenerator, null, ToStartWhenAuto),
            DimensionDirection.Column => ct.WithInsertedColumns(command.InsertionPoints, insertPositions,
                UniqueKeyGenerator, null, ToStartWhenAuto),
            _ => throw new NotSupportedException($"Unsupported direction: {command.Direction}")
        };

        var newStructure = afterTable.Populate(tableObjectResult.TableObject).Structure;

        // Selections come from the difference between the new and the current structure along the
        // given direction.
        var selections =
            SelectionTransition.FromDifference((Structure)newStructure, tableObjectResult.Structure, command.Direction);

        var setResult = SelectionTransition.CreateSelectOnlyDimensionsProcess(command.TableObjectKey, selections,
            command.Direction);

        // External sheets are read from the current data before either process runs.
        var externalSheets = tableObjectResult.DataService.Data.ToExternalSheets();

        ctx.Run(setResult);

        // The pre-insert view ct is passed along with the new table.
        var setTable = new SetTableTabularProcess(DataBroker, afterTable, externalSheets, ct, false);
        ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, setTable));
    }
}
