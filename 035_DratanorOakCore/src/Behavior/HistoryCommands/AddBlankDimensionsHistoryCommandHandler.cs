/*
 * Adds one blank row or column to a page object's table. A fresh data dimension key is created and
 * inserted into the data service behind the page object. A new structure holding the same key is
 * then computed from the command's snapshot. That structure is applied through the set-structure
 * handler, using the same context for both steps.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddBlankDimensionsHistoryCommandHandler : IHistoryCommandHandler<AddBlankDimensionsCommand>
    {
        public void Execute(AddBlankDimensionsCommand command, IHistoryCommandContext ctx)
        {
            // Calculate new structure
            // Update DataService for PageObject
            //   Add DimensionKeys to DataService

            DataDimensionKey dataKey = DataDimensionKey.CreateUnique();
            // The single new key goes in as a one-element array, placed according to the command's
            // direction.
            var insertProcess = new InsertDataKeysToDataServiceProcess(ImmutableArray.Create(dataKey), command.Direction);
            var changeProcess = new ChangeDataServiceBasedOnPageObjectKey(command.PageObjectKey, insertProcess);
            // This data service change runs first. The same dataKey is then written into the
            // structure, which ties the new row or column to the inserted key.
            ctx.Run(changeProcess);

            Structure newStructure = CalculateNewStructure(command.Structure, dataKey, command.Direction);

            var setStructureCommand = new SetPageObjectStructureHistoryCommand(command.PageObjectKey, newStructure);
            var setStructureHandler = new SetPageObjectStructureHistoryCommandHandler();
            // The handler is called directly with the same context, so its change runs as part of
            // this command rather than being dispatched on its own.
            setStructureHandler.Execute(setStructureCommand, ctx);
        }

        private static Structure CalculateNewStructure(Structure.Snapshot snapshot, DataDimensionKey dataKey, DimensionDirection direction)
        {
            // Column and Row are the only directions that produce a structure.
            if (direction == DimensionDirection.Column)
                return snapshot.AddBlankColumn(dataKey);
            if (direction == DimensionDirection.Row)
                return snapshot.AddBlankRow(dataKey);
            // This throw happens after the key has already been inserted into the data service.
            throw new NotSupportedException($"Unsupported direction: {direction}");
        }
    }
}
