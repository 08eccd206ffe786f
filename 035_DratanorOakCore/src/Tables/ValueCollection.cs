using System.Collections;

namespace Dratanor.Oak.Core.Tables;

/// <summary>
/// Defines a collection of structure values
/// x = column index
/// y = row index
/// </summary>
public class ValueCollection(int columns, int rows) : IEnumerable<object>
{
	/// <summary>
	/// Every cell starts as null until set; indexing is [column, row].
	/// </summary>
	readonly object[,] _values =new object[columns, rows];

	public int Columns { get; } = columns;

	public int Rows { get; } = rows;

	public object this[int x, int y]
	{
		get => _values[x, y];
		set => _values[x, y] = value;
	}

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	public IEnumerator<object> GetEnumerator()
	{
		// Values come column by column: for 2 columns and 3 rows the order is
		// (0,0),(0,1),(0,2),(1,0)…
		for (var x = 0; x < Columns; x++)
		{
			for (var y = 0; y < Rows; y++)
			{
				yield return this[x, y];
			}
		}
	}
}
