/*
 * Rectangle containment tests and circular movement of the input cell within a selection.
 * MoveInput maps the input cell to a flat index inside the selection rectangle, steps it by one,
 * wraps it with Modulo over the cell count, and maps it back. Up and Down walk down each column
 * and then on to the next column. Left and Right walk along each row and then on to the next row.
 */
using System;
using Dratanor.Oak.Core.Tables;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.TableSelectionSystem
{
	public static class SelectionBoundsExtensions
	{
		/// <summary>
		/// Inverts ToFlatIndex for the same direction and the same lengths.
		/// </summary>
		private static (int colIndex, int rowIndex) FromFlatIndex(
			int index,
			OffsetDirection direction,
			int minCol,
			int minRow,
			int colLength,
			int rowLength
		)
		{
			// Vertical moves use column-major order, so the row index comes from the remainder.
			if (direction == OffsetDirection.Up || direction == OffsetDirection.Down)
				return (minCol + (index / rowLength), minRow + (index % rowLength));
			else
				return (minCol + (index % colLength), minRow + (index / colLength));
		}
	
		private static Cell MoveCircular(
			Cell cell,
			OffsetDirection direction,
			int minCol,
			int minRow,
			int colLength,
			int rowLength
		)
		{
			int colIndex = cell.ColumnIndex;
			int rowIndex = cell.RowIndex;
			int flatIndex = ToFlatIndex(colIndex, rowIndex, direction, minCol, minRow, colLength, rowLength);
			switch (direction)
			{
				case OffsetDirection.Up: flatIndex--; break;
				case OffsetDirection.Down: flatIndex++; break;
				case OffsetDirection.Left: flatIndex--; break;
				case OffsetDirection.Right: flatIndex++; break;
				// A direction other than the four handled ones throws before any move.
				default: throw new InvalidOperationException("Invalid direction");
			}
			// For example, with columns 2 to 3 and rows 0 to 2, moving Down from (3,2) gives flat
			// index (1*3+2)+1 = 6. That wraps to 0, which is cell (2,0).
			flatIndex = flatIndex.Modulo(colLength * rowLength);
			(colIndex, rowIndex) = FromFlatIndex(flatIndex, direction, minCol, minRow, colLength, rowLength);


			return new Cell(colIndex, rowIndex);
		}

		private static int ToFlatIndex(
			int colIndex,
			int rowIndex,
			OffsetDirection direction,
			int minCol,
			int minRow,
			int colLength,
			int rowLength
		)
		{
			// The flat index is relative to minCol and minRow, so it runs from 0 to
			// colLength*rowLength - 1.
			if (direction == OffsetDirection.Up || direction == OffsetDirection.Down)
				return (colIndex - minCol) * rowLength + (rowIndex - minRow);
			else
				return (rowIndex - minRow) * colLength + (colIndex - minCol);
		}

		public static bool IsSubset(this ISelectionBounds self, ISelectionBounds other) => IsSuperset(other, self);

		/// <summary>
		/// Only the Min/Max rectangles are compared. The input cell and the bounds type are
		/// ignored, and a rectangle counts as a superset of an identical one.
		/// </summary>
		public static bool IsSuperset(this ISelectionBounds self, ISelectionBounds other)
		{
			return
				other.MinCol >= self.MinCol &&
				other.MaxCol <= self.MaxCol &&
				other.MinRow >= self.MinRow &&
				other.MaxRow <= self.MaxRow;
		}

		public static ISelectionBounds MoveInput(this ISelectionBounds self, OffsetDirection direction)
		{
			// The lengths are inclusive spans. For example, MinCol 2 and MaxCol 3 give a length of
			// 2.
			var movedInput = MoveCircular(self.Input, direction, self.MinCol, self.MinRow, self.MaxCol - self.MinCol + 1, self.MaxRow - self.MinRow + 1);
			return self.WithInput(movedInput);
		}
	}
}
