/*
 * Inserts new rows or columns into a table page object as one history step. Execute reads the
 * insertion points from the command and creates one fresh data key per point. It builds the new
 * structure from the command's snapshot and finds the new dimensions by comparing structure keys
 * before and after. It then gets an updated data service for the table through two query handlers.
 * Finally it runs three steps on the context in order: select only the new dimensions, replace the
 * data service, and set the page object's new structure.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Commands;
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;

    using Behavior.Commands;
    using Behavior.Processes;
    using Behavior.Queries;

    using SelectionSystem;
    using Processes;
    using Dratanor.Oak.Core.Processes.Selection;

    using Tables;

    using DataDimensionKey = Dratanor.Data.Infrastructure.DataDimensionKey;

    public sealed class InsertDimensionsHistoryCommandHandler : IHistoryCommandHandler<InsertDimensionsCommand>
    {
        /// <summary>
        /// Dispatches on direction to the snapshot's column or row insertion. Execute builds
        /// dataKeys with one key per insertion point, so both arrays have the same length. Any
        /// direction other than Column or Row throws NotSupportedException.
        /// </summary>
        private static Structure CalculateNewStructure(
            Structure.Snapshot snapshot,
            ImmutableArray<StructureDimensionDefinition> insertionPoints,
            ImmutableArray<DataDimensionKey> dataKeys,
            Ordering ordering,
            DimensionDirection direction)
        {
            switch (direction)
            {
                case DimensionDirection.Column:
                    return snapshot.InsertColumns(insertionPoints, dataKeys, ordering);
                case DimensionDirection.Row:
                    return snapshot.InsertRows(insertionPoints, dataKeys, ordering);
                default:
                    throw new NotSupportedException($"Unsupported direction: {direction}");
            }
        }

        private ImmutableList<DimensionSelection> CalculateNewSelections(
            Structure newStructure,
            Structure.Snapshot oldStructure,
            DimensionDirection direction)
        {
            // Finds the inserted dimensions as the set difference of structure keys: the keys
            // after insertion minus the keys before it.
            ImmutableList<DimensionSelection> CalculateNewSelections(
                DimensionStructure updated,
                ImmutableList<StructureDimensionDefinition> old)
            {
                var insertedKeys = new HashSet<StructureDimensionKey>(updated.Dimensions.Select(c => c.StructureKey));
                insertedKeys.ExceptWith(old.Select(c => c.StructureKey));

                // Iterating updated.Dimensions instead of the hash set keeps the result in the new
                // structure's order. Example: old keys A, B and updated keys A, X, B, Y give
                // selections X then Y.
                return updated
                    .Dimensions
                    .Where(d => insertedKeys.Contains(d.StructureKey))
                    .Select(d => new DimensionSelection(d.StructureKey))
                    .ToImmutableList();
            }

            // Row must be compared with the snapshot's Rows and Column with its Columns. If the
            // pairing were crossed, dimensions that already existed would be counted as inserted.
            switch (direction)
            {
                case DimensionDirection.Row: return CalculateNewSelections(newStructure.RowStructure, oldStructure.Rows);
                case DimensionDirection.Column: return CalculateNewSelections(newStructure.ColumnStructure, oldStructure.Columns);
                default: throw new NotSupportedException($"Unrecognized direction: {direction}");
            }
        }

        /// <summary>
        /// Builds the process that replaces the current selection with the given dimensions of the
        /// table. Rows and columns use separate process types.
        /// </summary>
        private static ISelectionProcess CreateSelectionProcess(DimensionDirection direction, PageObjectKey pageObjectKey, ImmutableList<DimensionSelection> selections)
        {
            switch (direction)
            {
                case DimensionDirection.Row: return new SelectOnlyRowsProcess(pageObjectKey, selections);
                case DimensionDirection.Column: return new SelectOnlyColumnsProcess(pageObjectKey, selections);
                default: throw new NotSupportedException($"Unrecognized direction: {direction}");
            }
        }

        public void Execute(InsertDimensionsCommand command, IHistoryCommandContext ctx)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (ctx == null)
            {
                throw new ArgumentNullException(nameof(ctx));
            }

            ImmutableArray<StructureDimensionDefinition> insertions = command.InsertionPoints();

            if (insertions.Length == 0)
            {
                // Nothing to insert, don't do anything
                return;
            }

            // One unique data key is created per insertion point. The keys are not derived from
            // the inserted dimensions; only their count and order follow insertions.
            ImmutableArray<DataDimensionKey> dataKeys = insertions.Select(_ => DataDimensionKey.CreateUnique()).ToImmutableArray();
            Structure.Snapshot oldStructure = command.Structure;
            // The new structure is computed here but applied only at the end, by the
            // SetPageObjectStructure command.
            Structure newStructure = CalculateNewStructure(oldStructure, insertions, dataKeys, command.Ordering, command.Direction);
            ImmutableList<DimensionSelection> newSelections = CalculateNewSelections(newStructure, oldStructure, command.Direction);
            // The table's current data service comes from the command's project and table key. It
            // is then passed, with the new data keys and direction, to a query whose result is
            // wrapped in a replace command.
            CurrentDataServiceQuery currentDataServiceQuery = new CurrentDataServiceQuery(command.Project, command.TableObjectKey);
            CurrentDataServiceQueryHandler currentDataServiceQueryHandler = new CurrentDataServiceQueryHandler();
            InsertDataKeysToDataServiceQuery insertDataKeysToDataServiceQuery = new InsertDataKeysToDataServiceQuery(currentDataServiceQueryHandler.Handle(currentDataServiceQuery), dataKeys, command.Direction);
            InsertDataKeysToDataServiceQueryHandler insertDataKeysToDataServiceQueryHandler = new InsertDataKeysToDataServiceQueryHandler();
            ReplaceDataServiceCommand replaceDataServiceCommand = new ReplaceDataServiceCommand(insertDataKeysToDataServiceQueryHandler.Handle(insertDataKeysToDataServiceQuery));
            ReplaceDataServiceHistoryCommandHandler replaceDataServiceHistoryCommandHandler = new ReplaceDataServiceHistoryCommandHandler();
            SetPageObjectStructureHistoryCommand setPageObjectStructureHistoryCommand = new SetPageObjectStructureHistoryCommand(command.TableObjectKey, newStructure);
            SetPageObjectStructureHistoryCommandHandler setPageObjectStructureHistoryCommandHandler = new SetPageObjectStructureHistoryCommandHandler();
            ISelectionProcess selectionProcess = CreateSelectionProcess(command.Direction, command.TableObjectKey, newSelections);

            // The order is fixed: selection first, then the data service replacement, then the new
            // structure, all through the same context.
            ctx.Run(selectionProcess);
            replaceDataServiceHistoryCommandHandler.Execute(replaceDataServiceCommand, ctx);
            setPageObjectStructureHistoryCommandHandler.Execute(setPageObjectStructureHistoryCommand, ctx);
        }
    }
}
