/*
 * Grows a worksheet range rightwards or downwards over the block of data next to it, and converts
 * ranges to zero-based RangeDefinitions and sheet-qualified addresses. Each expand method tests
 * the column (or row) just past the current edge, limited to the origin's rows (or columns), and
 * also reads the one after it to decide whether to stop, step on or jump to a cell's RowEndCell or
 * ColumnEndCell. Both finish by trimming trailing empty columns or rows, never shrinking below the
 * origin.
 */
using System;
using System.Linq;
using Dratanor.Excel.Augmentation;
using CoreRangeDefinition = Dratanor.Office.RangeDefinition;

namespace Dratanor.Excel.Augmentation
{
	public static class RangeExtensions
	{
		public static IRange ExpandToFirstEmptyColumn(this IRange origin)
		{
			var worksheet = origin.Worksheet;
			var originDefinition = origin.ToRangeDefinition();
			var currentRangeDefinition = originDefinition;
			while (true)
			{
				currentRangeDefinition = currentRangeDefinition.GetLastColumn().Offset(1, 0);
				var currentColumnRange = worksheet.GetRange(currentRangeDefinition);
				// Values is indexed [column, row], so [0, x] is row x, counted from the origin's
				// top, of the single column under test.
				var currentFilledRowIndices = Enumerable.Range(0, originDefinition.RowCount)
					.Where(x => !CellValueCollection.IsNullOrEmpty(currentColumnRange.Values[0, x])).ToHashSet();
				var emptyEndColumn = currentRangeDefinition.StartColumn;
				// An empty column ends the data just before it; for origin A1:B3 with column C
				// empty this gives columns 0..1 before trimming.
				if (currentFilledRowIndices.Count is 0)
				{
					var filledRegion =
						new RangeDefinition(originDefinition.StartColumn, originDefinition.StartRow, emptyEndColumn - 1, originDefinition.EndRow);
					return filledRegion.ExcludeEmptyEndColumns(originDefinition, worksheet);
				}

				var columnRightOfCurrentColumn = currentRangeDefinition.Offset(1, 0);
				var columnRightOfCurrentGetRange = worksheet.GetRange(columnRightOfCurrentColumn);
				var nonEmptyCellsRightOfCurrentColumn = Enumerable.Range(0, originDefinition.RowCount)
					.Where(x => !CellValueCollection.IsNullOrEmpty(columnRightOfCurrentGetRange.Values[0, x])).ToHashSet();
				// The tested column has data but the next one is empty, so the data ends at the
				// tested column: origin A1:B3, C1 filled, D empty gives A1:C3 before trimming.
				if (nonEmptyCellsRightOfCurrentColumn.Count is 0)
				{
					var filledRegion = new RangeDefinition(originDefinition.StartColumn, originDefinition.StartRow, emptyEndColumn,
						originDefinition.EndRow);
					return filledRegion.ExcludeEmptyEndColumns(originDefinition, worksheet);
				}

				// With no row filled in both columns the scan moves onto the right-hand column, so
				// the next pass tests the column after it.
				var collisions = currentFilledRowIndices.Where(x => nonEmptyCellsRightOfCurrentColumn.Contains(x)).ToHashSet();
				if (collisions.Count is 0)
				{
					currentRangeDefinition = columnRightOfCurrentColumn;
					continue;
				}

				// On a shared row, the RowEndCell of that row's cell in the tested column sets a
				// new right edge, and the next pass starts one column past it; which shared row is
				// used follows the set's enumeration order.
				var firstCollisionIndex = collisions.First();
				var emptyEndColumnCell = worksheet.GetCell(emptyEndColumn, originDefinition.StartRow + firstCollisionIndex).RowEndCell;
				currentRangeDefinition = new RangeDefinition(originDefinition.StartColumn, originDefinition.StartRow,
					emptyEndColumnCell.ColumnIndex, originDefinition.EndRow);
			}
		}

		/// <summary>
		/// Mirrors ExpandToFirstEmptyColumn with rows and columns swapped: Values[x, 0] reads
		/// column x of the single row under test, and a shared column jumps to ColumnEndCell's
		/// RowIndex.
		/// </summary>
		public static IRange ExpandToFirstEmptyRow(this IRange origin)
		{
			var worksheet = origin.Worksheet;
			var originDefinition = origin.ToRangeDefinition();
			var currentRangeDefinition = originDefinition;
			while (true)
			{
				currentRangeDefinition = currentRangeDefinition.GetLastRow().Offset(0, 1);
				var currentRowRange = worksheet.GetRange(currentRangeDefinition);
				var currentFilledColumnIndices = Enumerable.Range(0, originDefinition.ColumnCount)
					.Where(x => !CellValueCollection.IsNullOrEmpty(currentRowRange.Values[x, 0])).ToHashSet();
				var emptyEndRow = currentRangeDefinition.StartRow;
				if (currentFilledColumnIndices.Count is 0)
				{
					var filledRegion = new RangeDefinition(
						originDefinition.StartColumn, originDefinition.StartRow, 
						originDefinition.EndColumn, emptyEndRow - 1);
					return filledRegion.ExcludeEmptyEndRows(originDefinition, worksheet);
				}

				var rowBelowCurrentRow = currentRangeDefinition.Offset(0, 1);
				var rowBelowCurrentGetRange = worksheet.GetRange(rowBelowCurrentRow);
				var nonEmptyCellsBelowCurrentRow = Enumerable.Range(0, originDefinition.ColumnCount)
					.Where(x => !CellValueCollection.IsNullOrEmpty(rowBelowCurrentGetRange.Values[x, 0])).ToHashSet();
				if (nonEmptyCellsBelowCurrentRow.Count is 0)
				{
					var filledRegion = new RangeDefinition(originDefinition.StartColumn, originDefinition.StartRow, originDefinition.EndColumn, 
						emptyEndRow);
					return filledRegion.ExcludeEmptyEndRows(originDefinition, worksheet);
				}

				var collisions = currentFilledColumnIndices.Where(x => nonEmptyCellsBelowCurrentRow.Contains(x)).ToHashSet();
				if (collisions.Count is 0)
				{
					currentRangeDefinition = rowBelowCurrentRow;
					continue;
				}

				var firstCollisionIndex = collisions.First();
				var emptyEndRowCell = worksheet.GetCell(originDefinition.StartColumn + firstCollisionIndex, emptyEndRow).ColumnEndCell;
				currentRangeDefinition = new RangeDefinition(originDefinition.StartColumn, originDefinition.StartRow, originDefinition.EndColumn,
					emptyEndRowCell.RowIndex);
			}
		}

		public static bool IsEmpty(this IRange self) => self.Values.IsEmpty();

		/// <summary>
		/// Gives e.g. "Data!A1:B3" for a sheet named Data and zero-based corners (0,0)-(1,2); the
		/// sheet name is inserted unquoted.
		/// </summary>
		public static string ToAddress(this IRange range) => $"{range.Worksheet.Name}!{range.ToRangeDefinition().ToAddress()}";

		/// <summary>
		/// The core definition is one-based with counts; ColumnIndex 3 with ColumnCount 2 becomes
		/// zero-based inclusive columns 2..3.
		/// </summary>
		public static RangeDefinition ToRangeDefinition(this CoreRangeDefinition coreRangeDefinition)
		{
			var startColumn = coreRangeDefinition.ColumnIndex - 1;
			var endColumn = startColumn + coreRangeDefinition.ColumnCount - 1;
			var startRow = coreRangeDefinition.RowIndex - 1;
			var endRow = startRow + coreRangeDefinition.RowCount - 1;
			return new RangeDefinition(startColumn, startRow, endColumn, endRow);
		}

		/// <summary>
		/// ColumnIndex and RowIndex are used unshifted here, unlike the overload above; each end is
		/// start + count - 1.
		/// </summary>
		public static RangeDefinition ToRangeDefinition(this IRange range)
		{
			var startColumn = range.ColumnIndex;
			var endColumn = range.ColumnIndex + range.Columns.Count - 1;
			var startRow = range.RowIndex;
			var endRow = range.RowIndex + range.Rows.Count - 1;
			return new RangeDefinition(startColumn, startRow, endColumn, endRow);
		}

		/// <summary>
		/// Scans columns from the right (c = 0 is the last) and takes the first c holding a value,
		/// which is the count of trailing empty columns; -1 means all are empty. Example: columns
		/// 0..4 with 3 and 4 empty gives 2, so the end becomes max(4 - 2, origin end).
		/// </summary>
		private static IRange ExcludeEmptyEndColumns(this RangeDefinition expandedRegion, RangeDefinition origin, IWorksheet worksheet)
		{
			var expandedRange = worksheet.GetRange(expandedRegion);
			var values = expandedRange.Values;
			var emptyColumns = Enumerable.Range(0, expandedRegion.ColumnCount).Select(c =>
					(Column: c, IsEmpty: Enumerable.Range(0, values.RowCount)
						.All(r => CellValueCollection.IsNullOrEmpty(values[values.ColumnCount - c - 1, r]))))
				.Where(x => !x.IsEmpty).Select(x => x.Column).DefaultIfEmpty(-1).First();
			if (emptyColumns is 0)
				return expandedRange;
			// An all-empty region falls back to the origin range.
			if (emptyColumns is -1)
				return worksheet.GetRange(origin);
			// Math.Max keeps the result at least as wide as the origin even when the origin's own
			// right columns are empty.
			var endColumn = Math.Max(expandedRegion.EndColumn - emptyColumns, origin.EndColumn);
			var newDefinition = new RangeDefinition(expandedRegion.StartColumn, expandedRegion.StartRow, endColumn, expandedRegion.EndRow);
			return worksheet.GetRange(newDefinition);
		}

		/// <summary>
		/// Same trimming along rows: r = 0 is the bottom row, and the result never ends above
		/// origin.EndRow.
		/// </summary>
		private static IRange ExcludeEmptyEndRows(this RangeDefinition expandedRegion, RangeDefinition origin, IWorksheet worksheet)
		{
			var expandedRange = worksheet.GetRange(expandedRegion);
			var values = expandedRange.Values;
			var emptyRows = Enumerable.Range(0, expandedRegion.RowCount).Select(r =>
					(Row: r, IsEmpty: Enumerable.Range(0, values.ColumnCount)
						.All(c => CellValueCollection.IsNullOrEmpty(values[c, values.RowCount - r - 1]))))
				.Where(x => !x.IsEmpty).Select(x => x.Row).DefaultIfEmpty(-1).First();
			if (emptyRows is 0)
				return expandedRange;
			if (emptyRows is -1)
				return worksheet.GetRange(origin);
			var endRow = Math.Max(expandedRegion.EndRow - emptyRows, origin.EndRow);
			var newDefinition = new RangeDefinition(expandedRegion.StartColumn, expandedRegion.StartRow, expandedRegion.EndColumn, endRow);
			return worksheet.GetRange(newDefinition);
		}
	}
}
