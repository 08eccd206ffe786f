namespace Dratanor.Oak.Core.Tables;

/// <summary>
/// The position of one cell of a table by column and row index.
/// </summary>
public readonly record struct Cell(int ColumnIndex, int RowIndex)
{
	/// <summary>
	/// Gets the cell that stands for no cell, as the input of an empty selection.
	/// </summary>
	public static Cell None { get; } = new(-1, -1);
}
