/*
 * Hides a chosen set of rows or columns in a table page object. Execute looks up the table's
 * current computed result and derives a new structure from its snapshot with those dimensions
 * hidden. It then works out where the selection should land once they are gone. Both the selection
 * change and the new structure are computed from the same old snapshot, and the selection process
 * is run before the structure is replaced.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Selections.Services;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;
using JetBrains.Annotations;
using Dratanor.Oak.Core.Behavior.Commands;

namespace Dratanor.Oak.Core.Commands;

[PublicAPI]
[TrackMetric("1460241a-8126-4b17-b3b4-109804784e42")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Restructure)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<HideDimensionsCommand, ICommandContext>))]
public sealed class HideDimensionsCommandHandler : ICommandHandler<HideDimensionsCommand, ICommandContext>
{
    /// <summary>
    /// Supplies the computed table result, whose structure snapshot is the starting point for every
    /// change.
    /// </summary>
    private readonly IResultInspector _resultInspector;

    public HideDimensionsCommandHandler(IResultInspector ResultInspector)
    {
        this._resultInspector = ResultInspector;
    }

    private static Structure CalculateNewStructure(
        Structure.Snapshot snapshot,
        ImmutableHashSet<StructureDimensionKey> selectedDimensions,
        DimensionDirection direction)
    {
        // Only Column and Row are handled; any other direction value reaches the throw below.
        if (direction == DimensionDirection.Column)
        {
            return snapshot.HideColumns(selectedDimensions);
        }

        if (direction == DimensionDirection.Row)
        {
            return snapshot.HideRows(selectedDimensions);
        }

        throw new NotSupportedException($"Unsupported direction: {direction}");
    }

    public void Execute(HideDimensionsCommand command, ICommandContext ctx)
    {
        var selectedDimensions = command.Dimensions;
        // An empty set returns before the lookup, so nothing runs and no exception is raised even
        // if the table key is unknown.
        if (selectedDimensions.Count == 0)
        {
            return;
        }

        var result = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);
        // Unlike the early return above, a missing table result is an error rather than a silent
        // no-op.
        if (result == null)
        {
            throw new InvalidOperationException("Could not find result for PageObjectKey");
        }

        var snapshot = result.Structure;
        var newStructure = CalculateNewStructure(snapshot, selectedDimensions, command.Direction);
        // Needs both the new and the old structure to map the current selection away from the
        // dimensions being hidden.
        var selections =
            SelectionTransition.FromDimensionRemoval(newStructure, snapshot, selectedDimensions, command.Direction);
        var selectionProcess = SelectionTransition.CreateSelectOnlyDimensionsProcess(
            command.TableObjectKey, selections, command.Direction);

        ctx.Run(selectionProcess);
        ctx.Run(new SetTableStructureProcess(command.TableObjectKey, newStructure));
    }
}
