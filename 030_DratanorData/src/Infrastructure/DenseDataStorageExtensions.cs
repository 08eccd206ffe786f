/*
 * Copies any readable data into dense storage by requesting every column and row cell, collecting
 * them into an immutable dictionary and keeping the original column and row definitions.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.Data.Infrastructure;

public static class DenseDataStorageExtensions
{
	public static DenseDataStorage ToDenseDataStorage(this IReadableData data)
	{
		ArgumentNullException.ThrowIfNull(data);

		ImmutableDictionary<CellDataKey, ContentCell> cellDictionary = ConvertToCellDictionary(data);
		return new DenseDataStorage(
			data.Columns,
			data.Rows,
			cellDictionary
		);
	}

	private static ImmutableDictionary<CellDataKey, ContentCell> ConvertToCellDictionary(IReadableData data)
	{
		ImmutableArray<DataDimensionDefinition> columns = data.Columns;
		ImmutableArray<DataDimensionDefinition> rows = data.Rows;
		
		var cellBuilder = ImmutableDictionary.CreateBuilder<CellDataKey, ContentCell>();
		// Columns run outer and rows inner, one entry per pair; 3 columns and 2 rows give 6 cells.
		// Add throws if two columns or two rows share a key.
		for (int columnIndex = 0; columnIndex < columns.Length; columnIndex++)
		{
			DataDimensionKey columnKey = columns[columnIndex].Key;
			for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
			{
				DataDimensionKey rowKey = rows[rowIndex].Key;
				var cellKey = new CellDataKey(columnKey, rowKey);
				ContentCell cell = data.GetCell(cellKey);
				cellBuilder.Add(cellKey, cell);
			}
		}
		return cellBuilder.ToImmutable();
	}
}
