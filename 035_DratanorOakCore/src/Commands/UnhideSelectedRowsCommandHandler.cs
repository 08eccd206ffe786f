using Dratanor.Oak.Core.Behavior;
using Dratanor.Library;
using System;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Processes.Selection;using System.Collections.Immutable;using Dratanor.Oak.Core.Processes.StructureProcesses;using System.Linq;using Dratanor.Oak.Core.Tables;


namespace Dratanor.Oak.Core.Commands
{
	/// <summary>
	/// Unhides the hidden rows around the selected rows of a table: the rows next to
	/// the selection, the gaps between selected rows and the rows beyond the first or
	/// last visible row when that row is selected.
	/// </summary>
	[CanUnhideSelectedRows]
	
	public sealed class UnhideSelectedRowsCommandHandler : ICommandHandler<UnhideSelectedRowsCommand, ICommandContext>
    {
		private readonly ISelectionPipeline _selectionPipeline;

		public UnhideSelectedRowsCommandHandler(ISelectionPipeline selectionPipeline)
		{
			_selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
		}

		/// <summary>
		/// Returns the hidden rows above the first visible row, but only when that row is selected.
		/// A table with no visible rows yields every row.
		/// </summary>
		private static ImmutableHashSet<StructureDimensionKey> GetRowKeysAboveFirstRow(ImmutableArray<StructureDimensionResult> rows, CellSelectionTable selectionTable)
		{
			var builder = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
			var firstVisibleRow = rows.FirstOrDefault(x => x.IsVisible);
			if(firstVisibleRow == null)
			{
				//If no visible rows at all, unhide all of them
				builder.UnionWith(rows.Select(x => x.StructureKey));
				return builder.ToImmutable();
			}

			bool isTheSelectionAtTheTop = selectionTable.IsRowSelected(firstVisibleRow.StructureKey);
			var atLeastOneRowAbove = firstVisibleRow.Index > 0;if(isTheSelectionAtTheTop && atLeastOneRowAbove)
			{
				// Every row before the first visible one is hidden, so the whole run above is
				// unhidden, not just one row.
				builder.UnionWith(rows.Where(x => x.Index < firstVisibleRow.Index).Select(x => x.StructureKey));
			}

			return builder.ToImmutable();
		}private static ImmutableHashSet<StructureDimensionKey> GetRowKeysBelowLastRow(ImmutableArray<StructureDimensionResult> rows, CellSelectionTable selectionTable)
		{
			// This mirrors the rows-above case. The run after the last visible row is unhidden
			// only when that row is selected, and no visible rows yields every row.
			var builder = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
			var lastVisibleRow = rows.LastOrDefault(x => x.IsVisible);
			if (lastVisibleRow == null)
			{
				//If no visible rows at all, unhide all of them
				builder.UnionWith(rows.Select(x => x.StructureKey));
				return builder.ToImmutable();
			}

			bool isTheSelectionAtTheBottom = selectionTable.IsRowSelected(lastVisibleRow.StructureKey);
			// A visible row was found, so rows is not empty and Max cannot throw.
			var atLeastOneRowBelow = rows.Max(x => x.Index) > lastVisibleRow.Index;

			if (isTheSelectionAtTheBottom && atLeastOneRowBelow)
			{
				builder.UnionWith(rows.Where(x => x.Index > lastVisibleRow.Index).Select(x => x.StructureKey));
			}

			return builder.ToImmutable();
		}/// <summary>
		/// Collects the rows that lie between two consecutive selected rows when every
		/// row in that gap is hidden.
		/// </summary>
		private static ImmutableHashSet<StructureDimensionKey> GetRowKeysCenter(ImmutableArray<StructureDimensionResult> rows, CellSelectionTable selectionTable)
		{
			var builder = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();

		// Rows that have a selected cell define the anchors.
		var selectedVisibleRows = rows.Where(x => selectionTable.IsRowSelected(x.StructureKey)).ToArray();

		// Pairs are consecutive in rows order, so a single selected row gives no pair. A gap
		// holding any visible row is left hidden.
		for (int i = 0; i < selectedVisibleRows.Length - 1; i++)
		{
			StructureDimensionResult topRow    = selectedVisibleRows[i];
			StructureDimensionResult bottomRow = selectedVisibleRows[i + 1];

			// Directly adjacent rows have no gap between them.
			if (topRow.Index + 1 == bottomRow.Index)
				continue;

			// The gap between the two rows must consist entirely of hidden rows.
			var gapRows = rows.Where(x => x.Index > topRow.Index && x.Index < bottomRow.Index).ToArray();

			if (gapRows.All(x => !x.IsVisible))
				builder.UnionWith(gapRows.Select(x => x.StructureKey));
		}

		return builder.ToImmutable();
	}private static ImmutableHashSet<StructureDimensionKey> GetRowKeysAdjacentToSelection(ImmutableArray<StructureDimensionResult> rows, CellSelectionTable selectionTable)
		{
			// This selects hidden rows that are directly adjacent to a row with selected cells
			var list = rows.ToList();
			// This holds list positions of the selected rows, not keys. Only the one row on each
			// side is taken, not a whole hidden run.
			var rowKeysAdjacentToSelectedRows = list
				.Select((row, idx) => new { row, idx })
				.Where(x => selectionTable.IsRowSelected(x.row.StructureKey))
				.Select(x => x.idx)
				.ToList();

			var builder = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
			foreach (var index in rowKeysAdjacentToSelectedRows)
			{
				if (index > 0)
				{
					var potentiallyHiddenRow = list[index - 1];
					if (!potentiallyHiddenRow.IsVisible)
					{
						builder.Add(potentiallyHiddenRow.StructureKey);
					}
				}
				if (index < list.Count - 1)
				{
					var potentiallyHiddenRow = list[index + 1];
					if (!potentiallyHiddenRow.IsVisible)
					{
						builder.Add(potentiallyHiddenRow.StructureKey);
					}
				}
			}
			return builder.ToImmutable();
		}

		public void Execute(UnhideSelectedRowsCommand command, ICommandContext ctx)
        {
            var pageObjectSelectionResults = _selectionPipeline.LastResult.PageObjectSelections;

            // Only handle exactly one selected table object
            if (pageObjectSelectionResults.Length != 1)
                return;

            if (pageObjectSelectionResults[0] is not TableObjectSelectionResult tableResult)
                return;

			var selectionTable = tableResult.SelectionTable;
			// Returning here also stops a table with no visible rows and no selection from being
			// fully unhidden by the rows-above and rows-below rules.
			if (!selectionTable.SelectedRowKeys.Any())
				return;

			var rows = tableResult.TableObjectResult.Structure.AllRows;

			// The four sets can overlap and the union removes duplicates. For example, with rows 0
			// to 4, rows 1 and 3 hidden and only row 2 selected, the result is {1, 3}.
			ImmutableHashSet<StructureDimensionKey> rowKeysToIgnore =
				GetRowKeysBelowLastRow(rows, selectionTable)
				.Union(GetRowKeysAboveFirstRow(rows, selectionTable))
				.Union(GetRowKeysCenter(rows, selectionTable))
				.Union(GetRowKeysAdjacentToSelection(rows, selectionTable))
				;

			// With nothing to unhide, no process runs and the structure stays as it is.
			if (!rowKeysToIgnore.Any())
				return;

			Structure newStructure = tableResult.TableObjectResult.Structure.UnhideRows(rowKeysToIgnore);
			ctx.Run(new SetTableStructureProcess(tableResult.PageObjectKey, newStructure));
		}
    }
}
