/*
 * Sorts a table by one dimension, in either the row or the column direction. The command holds a
 * structure snapshot, the key of the dimension to sort by and an ascending or descending choice.
 * The handler asks the snapshot for a sorted structure and passes it to SetTableStructureProcess,
 * which writes it to the page object with the command's key.
 */
using Dratanor.Analytics;
using System;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SortByDimensionCommand
    {
        /// <summary>
        /// The constructor takes sortingDirection before dimensionDirection; both are enums, so
        /// swapping them at a call site is only caught if their types differ.
        /// </summary>
        public SortByDimensionCommand(PageObjectKey pageObjectKey, Structure.Snapshot structure, DataDimensionKey sortDimensionKey, SortingDirection sortingDirection, DimensionDirection dimensionDirection)
        {
            PageObjectKey = pageObjectKey;
            // Only the snapshot is null-checked; the keys and directions are stored as given.
            Structure = structure ?? throw new ArgumentNullException(nameof(structure));
            SortDimensionKey = sortDimensionKey;
            DimensionDirection = dimensionDirection;
            SortingDirection = sortingDirection;
        }

        public DimensionDirection DimensionDirection { get; }
        public PageObjectKey PageObjectKey   { get; }
        public DataDimensionKey SortDimensionKey   { get; }
        public SortingDirection SortingDirection   { get; }
        public Structure.Snapshot Structure { get; }
    }

    /// <summary>
    /// Handles the execution of a <see cref="SortByDimensionCommand"/>.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("5650420e-bd03-4890-99fe-9d82f7f39c57")]
    public sealed class SortByDimensionCommandHandler : ICommandHandler<SortByDimensionCommand, ICommandContext>
    {
        public void Execute(SortByDimensionCommand command, ICommandContext ctx)
        {
            var oldStructure = command.Structure;
            var sortDimensionKey = command.SortDimensionKey;
            var sortingDirection = command.SortingDirection;
            // Column sorts by columns; any other DimensionDirection value, Row included, sorts by
            // rows with the same key and direction.
            var structure =
                command.DimensionDirection == DimensionDirection.Column ?
                oldStructure.SortByColumns(sortDimensionKey, sortingDirection) :
                oldStructure.SortByRows(sortDimensionKey, sortingDirection);

            // The sorted structure comes from the command's snapshot, so it reflects the structure
            // as captured when the command was created.
            ctx.Run(new SetTableStructureProcess(command.PageObjectKey, structure));
        }
    }
}
