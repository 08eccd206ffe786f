/*
 * Unhides hidden columns next to or between the selected columns of the one table that is
 * currently selected. The handler reads the selection pipeline's last result. It stops unless
 * exactly one page object is selected, that object is a table, and at least one column is
 * selected. It then unions four key sets: hidden columns after the last visible one, before the
 * first visible one, in all-hidden gaps between selected columns, and directly beside a selected
 * column. A non-empty union leads to one structure replacement process, and the selection is not
 * changed.
 */
namespace Dratanor.Oak.Core.Commands
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Immutable;
	using System.Linq;
	using Dratanor.Foundation;
	using Dratanor.Oak.Core.DocumentModel;
	using Dratanor.Oak.Core.Processes.Selection;
	using Dratanor.Oak.Core.Behavior;
	using Dratanor.Oak.Core.Processes.StructureProcesses;
	using Dratanor.Oak.Core.Processes;
	using Dratanor.Oak.Core.Tables;
	using Dratanor.WebApi.Models;
	using Dratanor.Oak.Core.Behavior.Processes;

	/// <exception cref="ArgumentNullException">
	/// Thrown if any required reference fields are null.
	/// </exception>
	[CanUnhideSelectedColumns]
	[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<UnhideSelectedColumnsCommand, ICommandContext>), false, "CommandHandlers")]
	public sealed class UnhideSelectedColumnsCommandHandler : ICommandHandler<UnhideSelectedColumnsCommand, ICommandContext>
	{
		private readonly ISelectionPipeline _selectionPipeline;

		public UnhideSelectedColumnsCommandHandler(ISelectionPipeline selectionPipeline)
		{
			_selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
		}

		public void Execute(UnhideSelectedColumnsCommand command, ICommandContext ctx)
		{
			ImmutableArray<IPageObjectSelectionResult> pageObjectSelections = _selectionPipeline.LastResult.PageObjectSelections;
			// Zero or several selected page objects make the command a no-op.
			if (pageObjectSelections.Length != 1)
			{
				return;
			}

			if (pageObjectSelections[0] is not TableObjectSelectionResult selection)
			{
				return;
			}

			CellSelectionTable selectionTable = selection.SelectionTable;
			if (!selectionTable.SelectedColumnKeys.Any())
			{
				return;
			}

			ImmutableArray<StructureDimensionResult> columns = selection.TableObjectResult.Structure.AllColumns;
			// The four sets can overlap, and set union keeps each key once.
			ImmutableHashSet<StructureDimensionKey> columnKeysToUnhide = GetColumnKeysBeyondLastColumn(columns, selectionTable)
				.Union(GetColumnKeysBeforeFirstColumn(columns, selectionTable))
				.Union(GetColumnKeysCenter(columns, selectionTable))
				.Union(GetColumnKeysAdjacentToSelection(columns, selectionTable));

			if (!columnKeysToUnhide.Any())
			{
				return;
			}

			Structure newStructure = selection.TableObjectResult.Structure.UnhideColumns(columnKeysToUnhide);
			ctx.Run(new SetTableStructureProcess(selection.PageObjectKey, newStructure));
		}

		private static ImmutableHashSet<StructureDimensionKey> GetColumnKeysBeforeFirstColumn(ImmutableArray<StructureDimensionResult> columns, CellSelectionTable selectionTable)
		{
			ImmutableHashSet<StructureDimensionKey>.Builder columnKeysToUnhide = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
			// Example: columns 0 and 1 hidden, column 2 visible and selected returns the keys of 0
			// and 1; if column 2 is not selected, nothing is returned.
			StructureDimensionResult? firstVisibleColumn = columns.FirstOrDefault(x => x.IsVisible);
			if (firstVisibleColumn == null)
			{
				// With no visible column at all, every column key is returned regardless of what
				// is selected.
				columnKeysToUnhide.UnionWith(columns.Select(x => x.StructureKey));
			}
			else if (selectionTable.IsColumnSelected(firstVisibleColumn.StructureKey) && firstVisibleColumn.Index > 0)
			{
				columnKeysToUnhide.UnionWith(columns.Where(x => x.Index < firstVisibleColumn.Index).Select(x => x.StructureKey));
			}

			return columnKeysToUnhide.ToImmutable();
		}

		private static ImmutableHashSet<StructureDimensionKey> GetColumnKeysBeyondLastColumn(ImmutableArray<StructureDimensionResult> columns, CellSelectionTable selectionTable)
		{
			ImmutableHashSet<StructureDimensionKey>.Builder columnKeysToUnhide = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
			StructureDimensionResult? lastVisibleColumn = columns.LastOrDefault(x => x.IsVisible);
			if (lastVisibleColumn == null)
			{
				columnKeysToUnhide.UnionWith(columns.Select(x => x.StructureKey));
			}
			else if (selectionTable.IsColumnSelected(lastVisibleColumn.StructureKey) && columns.Max(x => x.Index) > lastVisibleColumn.Index)
			{
				// Every column after the last visible one is hidden. They are returned only when
				// that column is selected and some higher index exists.
				columnKeysToUnhide.UnionWith(columns.Where(x => x.Index > lastVisibleColumn.Index).Select(x => x.StructureKey));
			}

			return columnKeysToUnhide.ToImmutable();
		}

		private static ImmutableHashSet<StructureDimensionKey> GetColumnKeysCenter(ImmutableArray<StructureDimensionResult> columns, CellSelectionTable table)
		{
			ImmutableHashSet<StructureDimensionKey>.Builder columnKeysToUnhide = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();

			// Selected columns keep the order of the columns array, and neighbouring pairs are
			// compared by their Index values.
			StructureDimensionResult[] selectedColumns = columns.Where(x => table.IsColumnSelected(x.StructureKey)).ToArray();
			for (int i = 0; i < selectedColumns.Length - 1; i++)
			{
				StructureDimensionResult leftColumn = selectedColumns[i];
				StructureDimensionResult rightColumn = selectedColumns[i + 1];
				if (leftColumn.Index + 1 == rightColumn.Index)
				{
					continue;
				}

				IEnumerable<StructureDimensionResult> columnsBetween = columns.Where(x => x.Index > leftColumn.Index && x.Index < rightColumn.Index);
				// A gap is unhidden only when every column in it is hidden. With columns 1 and 4
				// selected and 2 and 3 hidden, both are returned. If column 3 is visible, nothing
				// is returned for that gap.
				if (columnsBetween.All(x => !x.IsVisible))
				{
					columnKeysToUnhide.UnionWith(columnsBetween.Select(x => x.StructureKey));
				}
			}

			return columnKeysToUnhide.ToImmutable();
		}

		/// <summary>
		/// Returns column keys for hidden columns that are immediately adjacent (left or right)
		/// to any selected column.
		/// </summary>
		private static ImmutableHashSet<StructureDimensionKey> GetColumnKeysAdjacentToSelection(ImmutableArray<StructureDimensionResult> columns, CellSelectionTable selectionTable)
		{
			List<StructureDimensionResult> allColumns = columns.ToList();
			// Unlike the other helpers, this one works with positions in the list, not the Index
			// property, to find neighbours.
			List<int> selectedIndices = allColumns
				.Select((col, idx) => new { col, idx })
				.Where(x => selectionTable.IsColumnSelected(x.col.StructureKey))
				.Select(x => x.idx)
				.ToList();

			ImmutableHashSet<StructureDimensionKey>.Builder builder = ImmutableHashSet.CreateBuilder<StructureDimensionKey>();
			foreach (int selectedIdx in selectedIndices)
			{
				// Only the single nearest neighbour on each side is added. For a selected column
				// at position 3 with positions 1 and 2 hidden, only position 2 is added.
				if (selectedIdx > 0 && !allColumns[selectedIdx - 1].IsVisible)
				{
					builder.Add(allColumns[selectedIdx - 1].StructureKey);
				}

				if (selectedIdx < allColumns.Count - 1 && !allColumns[selectedIdx + 1].IsVisible)
				{
					builder.Add(allColumns[selectedIdx + 1].StructureKey);
				}
			}

			return builder.ToImmutable();
		}
	}
}
