/*
 * Duplicates table columns at the given insertion points. Each insertion point is a column
 * structure key whose column's data key is reused for the copy. The columns are inserted into the
 * structure with new keys from the unique key generator. The handler then runs a process that
 * selects only the changed columns, followed by a process that sets the new structure on the
 * table. An empty insertion list does nothing, while a missing table result throws.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.WebApi.Models;
using Grunt.Api.Models;
using Microsoft.Extensions.DependencyInjection;
using Ordering = Dratanor.Oak.Core.Tables.Ordering;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// InsertionPoints both identify the columns to copy and mark where copies go; Ordering is passed
/// to InsertColumns unchanged.
/// </summary>
public sealed record DuplicateColumnsCommand(
    ImmutableArray<StructureDimensionKey> InsertionPoints,
    PageObjectKey TableObjectKey,
    Ordering Ordering);

[RequiredLicenseCapability(LicenseCapability.Duplication)]
[VisualizeProgress]
[TrackMetric("92867697-8da5-4025-b164-3716ef7c916a")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DuplicateColumnsCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class DuplicateColumnsCommandHandler(
    IUniqueKeyGenerator<StructureDimensionKey> uniqueKeyGenerator,
    IResultInspector resultInspector) : ICommandHandler<DuplicateColumnsCommand, ICommandContext>
{
    private readonly IUniqueKeyGenerator<StructureDimensionKey> _uniqueKeyGenerator = uniqueKeyGenerator;
    private readonly IResultInspector _resultInspector = resultInspector;

    public void Execute(DuplicateColumnsCommand command, ICommandContext ctx)
    {
        var insertionPoints = command.InsertionPoints;

        if (insertionPoints.Length == 0)
        {
            return;
        }

        var tableObjectResult = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);

        if (tableObjectResult == null)
        {
            // Unlike empty insertion points, a missing table result is treated as an error.
            throw new InvalidOperationException("Could not find result for PageObjectKey");
        }

        var structure = tableObjectResult.Structure;
        // First throws if an insertion point is not a column of this structure. Repeated insertion
        // points yield repeated data keys, one copy each.
        var columnsToDuplicate = insertionPoints.Select(x => structure.Columns.First(c => c.StructureKey == x).DataKey).ToImmutableArray();
        // Each inserted column's structure key comes from the generator, and the delegate's
        // argument is ignored; the last delegate returns its input unchanged.
        var result = structure.InsertColumns(insertionPoints, columnsToDuplicate, command.Ordering, _ => _uniqueKeyGenerator.GetNext(), x => x);
        // The new column selection is derived by comparing the result structure with the original
        // one along the column direction.
        var selection = SelectionTransition.FromDifference(result, structure, DimensionDirection.Column);
        var selectionProcess = SelectionTransition.CreateSelectOnlyDimensionsProcess(command.TableObjectKey, selection, DimensionDirection.Column);

        ctx.Run(selectionProcess);

        // The structure is applied only after the selection process has run.
        var setTableStructureProcess = new SetTableStructureProcess(command.TableObjectKey, result);

        ctx.Run(setTableStructureProcess);
    }
}
