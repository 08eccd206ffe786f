/*
 * Duplicates table rows in place. The handler looks up the table's current computed result, finds
 * the data row behind each listed structure key, and inserts a copy of each next to it with a
 * fresh structure key. It then changes the selection to the new rows and replaces the table
 * structure, running both as processes on the command context.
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
/// InsertionPoints are existing row structure keys; each is copied next to itself according to
/// Ordering, as DuplicateColumnsCommand does for columns.
/// </summary>
public sealed record DuplicateRowsCommand(
    ImmutableArray<StructureDimensionKey> InsertionPoints,
    PageObjectKey TableObjectKey,
    Ordering Ordering);

[RequiredLicenseCapability(LicenseCapability.Duplication)]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DuplicateRowsCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class DuplicateRowsCommandHandler(
    IUniqueKeyGenerator<StructureDimensionKey> uniqueKeyGenerator,
    IResultInspector resultInspector) : ICommandHandler<DuplicateRowsCommand, ICommandContext>
{
    public void Execute(DuplicateRowsCommand command, ICommandContext ctx)
    {
        var insertionPoints = command.InsertionPoints;

        // An empty list ends the command before the result lookup, so nothing runs and the
        // selection stays as it was.
        if (insertionPoints.Length == 0)
        {
            return;
        }

        var tableObjectResult = resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey)
            ?? throw new InvalidOperationException("Could not find result for PageObjectKey");

        var structure = tableObjectResult.Structure;
        // First throws InvalidOperationException when an insertion point is not a row of the
        // current structure, so every listed key must exist.
        var rowsToDuplicate = insertionPoints.Select(x => structure.Rows.First(r => r.StructureKey == x).DataKey).ToImmutableArray();
        var result = structure.InsertRows(insertionPoints, rowsToDuplicate, command.Ordering, _ => uniqueKeyGenerator.GetNext(), x => x);
        // The selection is derived from the new structure against the old one, computed while the
        // old structure is still the current one.
        var selection = SelectionTransition.FromDifference(result, structure, DimensionDirection.Row);

        ctx.Run(SelectionTransition.CreateSelectOnlyDimensionsProcess(command.TableObjectKey, selection, DimensionDirection.Row));
        ctx.Run(new SetTableStructureProcess(command.TableObjectKey, result));
    }
}
