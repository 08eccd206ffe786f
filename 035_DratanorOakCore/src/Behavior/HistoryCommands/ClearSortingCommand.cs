/*
 * Clears either the row or the column sorting of a table. The command carries a structure
 * snapshot, and the handler derives a structure without that sorting from it.
 * SetTableStructureProcess then writes the result to the page object with the command's key.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class ClearSortingCommand
    {
        public ClearSortingCommand(PageObjectKey pageObjectKey, Structure.Snapshot structure, DimensionDirection direction)
        {
            PageObjectKey = pageObjectKey;
            // A null snapshot is rejected here, so Execute can call methods on Structure without a
            // null check.
            Structure = structure ?? throw new ArgumentNullException(nameof(structure));
            Direction = direction;
        }

        public DimensionDirection Direction { get; }
        public PageObjectKey PageObjectKey   { get; }
        public Structure.Snapshot Structure { get; }
    }

    /// <summary>
    /// Handles the execution of a <see cref="ClearSortingCommand"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("65d55ef9-1e21-4276-9983-7787801f5849")]
    public sealed class ClearSortingCommandHandler : ICommandHandler<ClearSortingCommand, ICommandContext>
    {
        public void Execute(ClearSortingCommand command, ICommandContext ctx)
        {
            var pageObjectKey = command.PageObjectKey;
            var oldStructure = command.Structure;
            // Only Column selects column sorting; every other DimensionDirection value, Row
            // included, falls to ClearSortingByRows.
            var structure =
                command.Direction == DimensionDirection.Column ?
                oldStructure.ClearSortingByColumns() :
                oldStructure.ClearSortingByRows();

            // The structure is built from the snapshot in the command, not from the page object's
            // state at the time it runs.
            ctx.Run(new SetTableStructureProcess(pageObjectKey, structure));
        }
    }
}
