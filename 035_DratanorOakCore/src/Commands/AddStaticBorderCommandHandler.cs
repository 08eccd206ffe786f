/*
 * Applies a static border style to chosen edges of table cells and stores the result as the
 * table's border customization. Execute finds the table result and uses the border utility helpers
 * to expand the command's target into per-cell edge sets. It folds each cell into the current
 * customization and runs a change process only when the fold produced a new object. Skipped cells
 * keep the original instance, so reference equality serves as the no-change test.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using static Dratanor.Oak.Core.Tables.Structure;
using static Dratanor.Oak.Core.Commands.BorderUtility;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("dbd682d0-3c9f-411f-907a-cc0f39f96d8b")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddStaticBorderCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class AddStaticBorderCommandHandler : ICommandHandler<AddStaticBorderCommand, ICommandContext>
{
    private readonly IResultInspector _resultInspector;

    public AddStaticBorderCommandHandler(IResultInspector resultInspector)
    {
        _resultInspector = resultInspector;
    }

    /// <summary>
    /// Adds one cell's borders, returning the input instance unchanged when no edges are requested
    /// or the cell has no index in the snapshot.
    /// </summary>
    private static TableBorderCustomization CreateNewBorderCustomization(TableBorderCustomization current, CellStructureKey cell, CellBorderEdges edges, StaticBorderStyle style, Snapshot structure)
    {
        if (edges == CellBorderEdges.None)
        {
            return current;
        }

        CellIndex? index = FindCurrentIndex(cell, structure);

        if (!index.HasValue)
        {
            return current;
        }

        TableBorderCustomizationBuilder builder = current.ToBuilder();

        // Each requested edge is paired with the neighbouring cell across it, found from the same
        // index. That neighbour may be null and is passed on as is. Flags are tested
        // independently, so West plus North sets two borders.
        if (edges.HasFlag(CellBorderEdges.West))
        {
            CellStructureKey? westCell = FindWestCell(cell, index.Value, structure);
            builder.SetWestBorder(cell, westCell, style);
        }

        if (edges.HasFlag(CellBorderEdges.East))
        {
            CellStructureKey? eastCell = FindEastCell(cell, index.Value, structure);
            builder.SetEastBorder(cell, eastCell, style);
        }

        if (edges.HasFlag(CellBorderEdges.North))
        {
            CellStructureKey? northCell = FindNorthCell(cell, index.Value, structure);
            builder.SetNorthBorder(cell, northCell, style);
        }

        if (edges.HasFlag(CellBorderEdges.South))
        {
            CellStructureKey? southCell = FindSouthCell(cell, index.Value, structure);
            builder.SetSouthBorder(cell, southCell, style);
        }

        return builder.Build();
    }

    /// <summary>
    /// Folds the changed cells through the single-cell overload in order, so each builds on the
    /// previous result; an empty sequence returns the current instance.
    /// </summary>
    private static TableBorderCustomization CreateNewBorderCustomization(TableBorderCustomization current, IEnumerable<(CellStructureKey, CellBorderEdges)> changedCells, StaticBorderStyle style, Snapshot structure)
    {
        TableBorderCustomization result = current;

        foreach ((CellStructureKey CellKey, CellBorderEdges Edges) cell in changedCells)
        {
            result = CreateNewBorderCustomization(result, cell.CellKey, cell.Edges, style, structure);
        }

        return result;
    }

    public void Execute(AddStaticBorderCommand command, ICommandContext ctx)
    {
        TableObjectResult? tableObjectResult = _resultInspector.FindPageObjectResult<TableObjectResult>(command.TableObjectKey);

        // No table result for the key ends the command without running any process.
        if (tableObjectResult == null)
        {
            return;
        }

        Snapshot structure = tableObjectResult.Structure;
        // The target and edges are resolved against the table's current structure snapshot, which
        // is also used to locate cells and neighbours.
        IEnumerable<(CellStructureKey CellKey, CellBorderEdges Edges)> processedChanged = ProcessChangedCells(structure, command.CustomizationTarget, command.Edges);
        TableBorderCustomization? currentCustomization = tableObjectResult.TableObject.Style.Border;
        TableBorderCustomization updatedCustomization = CreateNewBorderCustomization(currentCustomization, processedChanged, command.Style, structure);

        // If every cell was skipped the fold returns the same instance, and no process is run.
        if (ReferenceEquals(currentCustomization, updatedCustomization))
        {
            return;
        }

        SetTableObjectStaticBorderProcess process = new SetTableObjectStaticBorderProcess(updatedCustomization);
        ctx.Run(new ChangePageObjectProcess<TableObject>(command.TableObjectKey, process));
    }
}
