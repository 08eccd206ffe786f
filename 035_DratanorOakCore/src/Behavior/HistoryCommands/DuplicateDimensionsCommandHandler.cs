using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
using Dratanor.Data.Infrastructure;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	/// <summary>
	/// Handles the Duplicate dimensions command
	/// </summary>
	public sealed class DuplicateDimensionsCommandHandler : ICommandHandler<DuplicateDimensionsCommand, ICommandContext>
	{
		/// <summary>
		/// Calculates new dimension selections.
		/// </summary>
		/// <param name="newStructure">
		/// The new structure.
		/// </param>
		/// <param name="oldStructure">
		/// The old structure.
		/// </param>
		/// <param name="direction">
		/// The direction.
		/// </param>
		/// <returns>
		/// The new selections.
		/// </returns>
		private ImmutableList<DimensionSelection> CalculateNewSelections(Structure newStructure, Structure.Snapshot oldStructure, DimensionDirection direction)
		{
			ImmutableList<DimensionSelection> CalculateNewSelections(DimensionStructure updated, ImmutableList<StructureDimensionDefinition> old)
			{
				// New dimensions are those whose structure keys are absent from the old snapshot;
				// for example, duplicating two rows in a five row table leaves seven keys, and the
				// two new ones are selected.
				var insertedKeys = new HashSet<StructureDimensionKey>(updated.Dimensions.Select(c => c.StructureKey));
				insertedKeys.ExceptWith(old.Select(c => c.StructureKey));
				return updated.Dimensions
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
			}

			throw new NotSupportedException($"Unrecognized direction: {direction}");
		}

		/// <summary>
		/// Calculates the new structure.
		/// </summary>
		/// <param name="snapshot">
		/// The structure.
		/// </param>
		/// <param name="insertionPoints">
		/// The insertion points.
		/// </param>
		/// <param name="dataKeys">
		/// The data keys.
		/// </param>
		/// <param name="ordering">
		/// The ordering.
		/// </param>
		/// <param name="direction">
		/// The direction.
		/// </param>
		/// <returns>
		/// The new structure.
		/// </returns>
		private static Structure CalculateNewStructure(Structure.Snapshot snapshot, ImmutableArray<StructureDimensionDefinition> insertionPoints, ImmutableArray<DataDimensionKey> dataKeys, Ordering ordering, DimensionDirection direction)
		{
			switch (direction)
			{
			case DimensionDirection.Row:
				// Each inserted dimension gets a fresh unique key, which is what lets the new
				// selections be found by key difference.
				return snapshot.InsertRows(insertionPoints, dataKeys, ordering, _ => StructureDimensionKey.CreateUnique());
			case DimensionDirection.Column:
				return snapshot.InsertColumns(insertionPoints, dataKeys, ordering, _ => StructureDimensionKey.CreateUnique());
			}

			throw new NotSupportedException($"Unsupported direction: {direction}");
		}

		/// <summary>
		/// Creates the selection process.
		/// </summary>
		/// <param name="direction">
		/// The direction.
		/// </param>
		/// <param name="pageObjectKey">
		/// The page object key.
		/// </param>
		/// <param name="selections">
		/// The selections.
		/// </param>
		/// <returns>
		/// A selection process.
		/// </returns>
		private static ISelectionProcess CreateSelectionProcess(DimensionDirection direction, PageObjectKey pageObjectKey, ImmutableList<DimensionSelection> selections)
		{
			switch (direction)
			{
			case DimensionDirection.Row:
				return new SelectOnlyRowsProcess(pageObjectKey, selections);
			case DimensionDirection.Column:
				return new SelectOnlyColumnsProcess(pageObjectKey, selections);
			}

			throw new NotSupportedException($"Unrecognized direction: {direction}");
		}

		/// <summary>
		/// Execute the command.
		/// </summary>
		/// <param name="command">
		/// The command.
		/// </param>
		/// <param name="ctx">
		/// The command context.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Thrown when the command or the context is null.
		/// </exception>
		public void Execute(DuplicateDimensionsCommand command, ICommandContext ctx)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			if (ctx == null)
			{
				throw new ArgumentNullException(nameof(ctx));
			}

			var insertionPoints = command.InsertionPoints();
			// With no insertion points, nothing is changed and the current selection is kept.
			if (insertionPoints.Length == 0)
			{
				return;
			}

			// Each copy reuses the data key of its insertion point, so the copy shows the same
			// data as its source.
			var dataKeys = insertionPoints.Select(p => p.DataKey).ToImmutableArray();
			var oldStructure = command.Structure;
			var newStructure = CalculateNewStructure(oldStructure, insertionPoints, dataKeys, command.Ordering, command.Direction);
			var newSelections = CalculateNewSelections(newStructure, oldStructure, command.Direction);
			var setStructureCommand = new SetPageObjectStructureCommand(command.TableObjectKey, newStructure);
			var selectionProcess = CreateSelectionProcess(command.Direction, command.TableObjectKey, newSelections);
			// The selection is set to the new dimensions before the structure command runs, so the
			// selection names keys that do not exist until that command is executed.
			ctx.Run(selectionProcess);
			ctx.Execute(setStructureCommand);
		}
	}
}
