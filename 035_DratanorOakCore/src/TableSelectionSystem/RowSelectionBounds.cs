/*
 * A selection of whole rows between two row indices, spanning columns 0 to ColumnCount - 1, with
 * an input cell. Min and Max normalise the range, so the start row may lie after the end row.
 * Instances are immutable; WithInput returns a copy with another input cell.
 */
using System;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.TableSelectionSystem
{
	public struct RowSelectionBounds : ISelectionBounds, IEquatable<RowSelectionBounds>, IEquatable<ISelectionBounds>
	{
		/// <summary>
		/// By default the input is column 0 of the start row.
		/// </summary>
		public RowSelectionBounds(
			int startRow,
			int endRow,
			int columnCount
		) : this(startRow, endRow, columnCount, new Cell(0, startRow))
		{
		}
		public RowSelectionBounds(
			int startRow,
			int endRow,
			int columnCount,
			Cell input
		)
		{
			StartRow = startRow;
			EndRow = endRow;
			ColumnCount = columnCount;
			Input = input;
		}
		public int ColumnCount { get; }
		public int EndRow { get; }
		public Cell Input { get; }
		public int MaxCol => ColumnCount - 1;
		public int MaxRow => Math.Max(StartRow, EndRow);
		public int MinCol => 0;
		public int MinRow => Math.Min(StartRow, EndRow);
		public int StartRow { get; }

		/// <summary>
		/// index is ignored: every column counts as fully selected only when the selected row count
		/// equals rowCount. For example, rows 2 to 5 make a count of 4.
		/// </summary>
		public bool ContainsEntireColumn(int index, int rowCount) => MaxRow - MinRow + 1 == rowCount;
		/// <summary>
		/// columnCount is ignored: a row is fully selected whenever its index lies in the row
		/// range.
		/// </summary>
		public bool ContainsEntireRow(int index, int columnCount) => index <= MaxRow && index >= MinRow;


		/// <summary>
		/// Only the row is checked, because every column is selected.
		/// </summary>
		public bool Contains(Cell cell) => cell.RowIndex <= MaxRow && cell.RowIndex >= MinRow;
		public bool Equals(ISelectionBounds other) => other is RowSelectionBounds bounds && Equals(bounds);
		/// <summary>
		/// Input takes part in equality, so the same rows with different input cells are not equal.
		/// </summary>
		public bool Equals(RowSelectionBounds other) => StartRow == other.StartRow && EndRow == other.EndRow && ColumnCount == other.ColumnCount && Input == other.Input;
		public override bool Equals(object obj) => obj is RowSelectionBounds bounds && Equals(bounds);
		public override int GetHashCode() => HashCode.Combine(StartRow, EndRow, ColumnCount, Input);
		public ISelectionBounds WithInput(Cell input) => new RowSelectionBounds(StartRow, EndRow, ColumnCount, input);
	}
}
