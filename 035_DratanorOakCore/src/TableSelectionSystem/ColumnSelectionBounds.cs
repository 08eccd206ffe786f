/*
 * A selection of whole columns between two column indices, spanning every row from 0 to RowCount -
 * 1, with an input cell. Min and Max normalise the range, so the start column may lie after the
 * end column. Instances are immutable, and WithInput returns a copy with a different input cell.
 */
using System;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.TableSelectionSystem
{
	public struct ColumnSelectionBounds : ISelectionBounds, IEquatable<ColumnSelectionBounds>, IEquatable<ISelectionBounds>
	{
		/// <summary>
		/// By default the input is row 0 of the start column.
		/// </summary>
		public ColumnSelectionBounds(
			int startColumn,
			int endColumn,
			int rowCount
		) : this(startColumn, endColumn, rowCount, new Cell(startColumn, 0))
		{
		}
		public ColumnSelectionBounds(
			int startColumn,
			int endColumn,
			int rowCount,
			Cell input
		)
		{
			StartColumn = startColumn;
			EndColumn = endColumn;
			RowCount = rowCount;
			Input = input;
		}

		public int EndColumn { get; }
		public Cell Input { get; }
		public int MaxCol => Math.Max(StartColumn, EndColumn);
		public int MaxRow => RowCount - 1;
		public int MinCol => Math.Min(StartColumn, EndColumn);
		public int MinRow => 0;
		public int RowCount { get; }
		public int StartColumn { get; }

		/// <summary>
		/// rowCount is ignored: a column counts as fully selected whenever its index lies in the
		/// column range.
		/// </summary>
		public bool ContainsEntireColumn(int index, int rowCount) => index <= MaxCol && index >= MinCol;
		/// <summary>
		/// index is ignored: every row counts as fully selected only when the selected column count
		/// equals columnCount. For example, columns 3 to 0 make a count of 4.
		/// </summary>
		public bool ContainsEntireRow(int index, int columnCount) => MaxCol - MinCol + 1 == columnCount;


		/// <summary>
		/// Only the column is checked, because every row is selected.
		/// </summary>
		public bool Contains(Cell cell) => cell.ColumnIndex <= MaxCol && cell.ColumnIndex >= MinCol;
		/// <summary>
		/// Input takes part in equality, so the same range with different input cells is not equal.
		/// </summary>
		public bool Equals(ColumnSelectionBounds other) => StartColumn == other.StartColumn && EndColumn == other.EndColumn && RowCount == other.RowCount && Input == other.Input;
		public bool Equals(ISelectionBounds other) => other is ColumnSelectionBounds bounds && Equals(bounds);
		public override bool Equals(object obj) => obj is ColumnSelectionBounds bounds && Equals(bounds);
		public override int GetHashCode() => HashCode.Combine(StartColumn, EndColumn, RowCount, Input);
		public ISelectionBounds WithInput(Cell input) => new ColumnSelectionBounds(StartColumn, EndColumn, RowCount, input);

	}
}
