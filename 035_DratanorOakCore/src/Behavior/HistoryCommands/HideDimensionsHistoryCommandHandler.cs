/*
 * Hides the selected row or column dimensions of a table and then reselects what now sits in their
 * positions. Execute returns early when nothing is selected, builds the reduced structure from the
 * command's snapshot, and computes the new selections. It then runs
 * SetPageObjectStructureHistoryCommandHandler to store the structure. Only after that does it run
 * the direction-specific select-only process, so the selection lands on the updated table.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Behavior.Commands;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class HideDimensionsHistoryCommandHandler : IHistoryCommandHandler<HideDimensionsCommand>
	{
		/// <summary>
		/// Selections are matched by position. Each hidden dimension's index in the old row or
		/// column list picks the dimension at that same index in the updated structure. Example:
		/// hiding the second of three columns gives index 1, and the updated structure's column at
		/// index 1 becomes selected.
		/// </summary>
		private ImmutableList<DimensionSelection> CalculateNewSelections(Structure newStructure, Structure.Snapshot oldStructure, ImmutableArray<StructureDimensionDefinition> selectedDimensions, DimensionDirection direction)
		{
			ImmutableList<DimensionSelection> CalculateNewSelections(DimensionStructure updated, ImmutableList<StructureDimensionDefinition> old)
			{
				// With no dimensions left in that direction, the result is an empty selection
				// list.
				if (updated.Dimensions.Count == 0)
					return ImmutableList<DimensionSelection>.Empty;

				var indices = CalculateIndices(old, selectedDimensions);

				var selections = new List<DimensionSelection>(indices.Length);

				foreach (int index in indices)
				{
					// Indices at or past the end are skipped. Example: hiding the last of three
					// rows gives index 2, which a two-row result lacks.
					if (index < updated.Dimensions.Count)
					{
						var newSelection = new DimensionSelection(updated.Dimensions[index].StructureKey);

						selections.Add(newSelection);
					}
				}

				return selections.ToImmutableList();
			}

			int[] CalculateIndices(ImmutableList<StructureDimensionDefinition> source, ImmutableArray<StructureDimensionDefinition> search)
			{
				int[] indices = new int[search.Length];

				for (int i = 0; i < search.Length; i++)
				{
					indices[i] = source.IndexOf(search[i]);
				}

				return indices;
			}

			switch (direction)
			{
				case DimensionDirection.Row:
					return CalculateNewSelections(newStructure.RowStructure, oldStructure.Rows);
				case DimensionDirection.Column:
					return CalculateNewSelections(newStructure.ColumnStructure, oldStructure.Columns);
				default:
					throw new NotSupportedException(
						$"Unrecognized direction: {direction}");
			}
		}

		/// <summary>
		/// Row and Column are the only directions handled here; any other value throws.
		/// </summary>
		private static Structure CalculateNewStructure(Structure.Snapshot snapshot,
			ImmutableArray<StructureDimensionDefinition> selectedDimensions, DimensionDirection direction)
		{
			switch (direction)
			{
				case DimensionDirection.Row:
					return snapshot.HideRows(selectedDimensions);
				case DimensionDirection.Column:
					return snapshot.HideColumns(selectedDimensions);
				default:
					throw new NotSupportedException($"Unsupported direction: {direction}");
			}
		}

		private static ISelectionProcess CreateSelectionProcess(DimensionDirection direction,
			PageObjectKey pageObjectKey, ImmutableList<DimensionSelection> selections)
		{
			switch (direction)
			{
				case DimensionDirection.Row:
					return new SelectOnlyRowsProcess(pageObjectKey, selections);
				case DimensionDirection.Column:
					return new SelectOnlyColumnsProcess(pageObjectKey, selections);
				default:
					throw new NotSupportedException(
						$"Unrecognized direction: {direction}");
			}
		}

		public void Execute(HideDimensionsCommand command, IHistoryCommandContext ctx)
		{
			if (command == null)
				throw new ArgumentNullException(nameof(command));

			ImmutableArray<StructureDimensionDefinition> selectedHeaders = command.SelectedDimensions();
			// An empty selection leaves the structure and the selection unchanged.
			if (selectedHeaders.Length == 0)
				return;

			var oldStructure = command.Structure;

			Structure newStructure = CalculateNewStructure(oldStructure, selectedHeaders, command.Direction);

			// set new structure
			var c = new SetPageObjectStructureHistoryCommand(command.TableObjectKey, newStructure);
			SetPageObjectStructureHistoryCommandHandler invoker = new SetPageObjectStructureHistoryCommandHandler();

			// calculate new selections
			ImmutableList<DimensionSelection> newSelections = CalculateNewSelections(newStructure, oldStructure, selectedHeaders, command.Direction);

			var selectionProcess = CreateSelectionProcess(command.Direction, command.TableObjectKey, newSelections);

			// The structure is stored before the selection process runs, in the same context.
			invoker.Execute(c, ctx);
			ctx.Run(selectionProcess);
		}
	}
}
