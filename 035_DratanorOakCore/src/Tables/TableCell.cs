using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Tables;

/// <summary>
/// Defines a data cell.
/// </summary>
/// <param name="columnIndex">
/// The column index.
/// </param>
/// <param name="rowIndex">
/// The row index.
/// </param>
/// <param name="structureKey">
/// The structure key.
/// </param>
public sealed class TableCell(
	int columnIndex,
	int rowIndex,
	CellStructureKey structureKey,
	CellDataKey dataKey)
{
	/// <summary>
	/// Gets the column index.
	/// </summary>
	public int ColumnIndex { get; } = columnIndex;

	/// <summary>
	/// Gets the data key.
	/// </summary>
	public CellDataKey DataKey { get; } = dataKey;

	/// <summary>
	/// Gets the row index.
	/// </summary>
	public int RowIndex { get; } = rowIndex;

	/// <summary>
	/// Gets the structure key.
	/// </summary>
	public CellStructureKey StructureKey { get; } = structureKey;
}
