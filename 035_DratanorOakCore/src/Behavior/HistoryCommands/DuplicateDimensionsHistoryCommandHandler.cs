/*
 * Duplicates table rows or columns. The command's insertion points become new dimensions, inserted
 * into a snapshot of the structure with freshly created keys. Dimensions whose keys were absent
 * before are then found, and the table's selection is replaced with exactly those. After that, the
 * new structure is stored through the set-structure handler. Rows and columns follow the same
 * path, branched on the command's direction, and any other direction throws NotSupportedException.
 * An empty set of insertion points returns without running anything.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DuplicateDimensionsHistoryCommandHandler : IHistoryCommandHandler<DuplicateDimensionsCommand>
	{
		/// <summary>
		/// Finds inserted dimensions by key difference: keys in the updated row or column structure
		/// minus keys in the old snapshot, kept in the updated structure's order. For example, old
		/// keys A, B and updated keys A, X, B, Y give selections for X and then Y.
		/// </summary>
		private ImmutableList<DimensionSelection> CalculateNewSelections(Structure newStructure, Structure.Snapshot oldStructure, DimensionDirection direction)
		{
			ImmutableList<DimensionSelection> CalculateNewSelections(DimensionStructure updated, ImmutableList<StructureDimensionDefinition> old)
			{
				var insertedKeys = new System.Collections.Generic.HashSet<StructureDimensionKey>(updated.Dimensions.Select(c => c.StructureKey));
				insertedKeys.ExceptWith(old.Select(c => c.StructureKey));
				return
					updated
					.Dimensions
					.Where(d => insertedKeys.Contains(d.StructureKey))
					.Select(d => new DimensionSelection(d.StructureKey))
					.ToImmutableList();
			}

			switch (direction)
			{
				case DimensionDirection.Row:
					return CalculateNewSelections(newStructure.RowStructure, oldStructure.Rows);
				case DimensionDirection.Column:
					return CalculateNewSelections(newStructure.ColumnStructure, oldStructure.Columns);
				default:
					throw new System.NotSupportedException($"Unrecognized direction: {direction}");
			}
		}

		private static Structure CalculateNewStructure(Structure.Snapshot snapshot,
			ImmutableArray<StructureDimensionDefinition> insertionPoints,
			ImmutableArray<DataDimensionKey> dataKeys,
			Ordering ordering,
			DimensionDirection direction)
		{
			switch (direction)
			{
				case DimensionDirection.Column:
					// Every inserted dimension gets a newly created unique key, which is what lets
					// the key difference in CalculateNewSelections tell new dimensions from
					// existing ones.
					return snapshot.InsertColumns(insertionPoints, dataKeys, ordering, _ => StructureDimensionKey.CreateUnique());
				case DimensionDirection.Row:
					return snapshot.InsertRows(insertionPoints, dataKeys, ordering, _ => StructureDimensionKey.CreateUnique());
				default:
					throw new System.NotSupportedException($"Unsupported direction: {direction}");
			}
		}

		private static ISelectionProcess CreateSelectionProcess(DimensionDirection direction, Oak.Core.DocumentModel.PageObjectKey pageObjectKey, ImmutableList<DimensionSelection> selections)
		{
			switch (direction)
			{
				case DimensionDirection.Column:
					return new Oak.Core.Processes.Selection.SelectOnlyColumnsProcess(pageObjectKey, selections);
				case DimensionDirection.Row:
					return new Oak.Core.Processes.Selection.SelectOnlyRowsProcess(pageObjectKey, selections);
				default:
					throw new System.NotSupportedException($"Unrecognized direction: {direction}");
			}
		}

		public void Execute(DuplicateDimensionsCommand command, IHistoryCommandContext ctx)
		{
			if (command == null)
			{
				throw new System.ArgumentNullException(nameof(command));
			}

			if (ctx == null)
			{
				throw new System.ArgumentNullException(nameof(ctx));
			}

			var insertionPoints = command.InsertionPoints();
			// No insertion points means no structure change, no selection change and nothing
			// recorded on the context.
			if (insertionPoints.Length == 0)
			{
				return;
			}

			// Each insertion point contributes its own data key, so the two arrays line up index
			// by index.
			var dataKeys = insertionPoints.Select(p => p.DataKey).ToImmutableArray();
			var oldStructure = command.Structure;
			var newStructure = CalculateNewStructure(oldStructure, insertionPoints, dataKeys, command.Ordering, command.Direction);
			var newSelections = CalculateNewSelections(newStructure, oldStructure, command.Direction);

			var c = new SetPageObjectStructureHistoryCommand(command.TableObjectKey, newStructure);
			var commandHandler = new SetPageObjectStructureHistoryCommandHandler();
			var selectionProcess = CreateSelectionProcess(command.Direction, command.TableObjectKey, newSelections);
			// The selection process runs before the structure command on the same context, so the
			// selection already names the new keys when the new structure is set.
			ctx.Run(selectionProcess);
			commandHandler.Execute(c, ctx);
		}
	}
}
