using System;
using System.Linq;

namespace Dratanor.Data.Infrastructure;

public static class EmbeddedDataExtensions
{
	/// <summary>
	/// Converts any data to EmbeddedData.
	/// For EmbeddedData input, returns the data unchanged.
	/// For IDenseDataStorageProvider input, embeds its dense storage at the top-left corner.
	/// For other IReadableData input, converts to dense storage and embeds at the top-left corner.
	/// </summary>
	/// <param name="data">The data to embed.</param>
	/// <returns>An EmbeddedData instance representing the data.</returns>
	public static EmbeddedData ToEmbeddedData(this IData data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(nameof(data));
		}

		// If already EmbeddedData, return as-is
		if (data is EmbeddedData embeddedData)
		{
			return embeddedData;
		}

		// If it's dense storage, use it directly
		if (data is IDenseDataStorageProvider denseProvider)
		{
			// Existing dense storage is reused without copying cells, anchored at column 1, row 1.
			return new EmbeddedData(denseProvider.DenseDataStorage, 1, 1);
		}

		// For other IReadableData implementations, convert to dense storage
		if (data is not IReadableData readableData)
		{
			throw new InvalidOperationException("Cannot embed non-readable data");
		}

		// Convert to dense storage first
		DenseDataStorage denseStorage = readableData.ToDenseDataStorage();
		return new EmbeddedData(denseStorage, 1, 1);
	}

	/// <summary>
	/// Converts EmbeddedData to RawData&lt;ContentCell&gt;.
	/// Each cell is placed at its column and row index.
	/// </summary>
	/// <param name="embeddedData">The embedded data to convert.</param>
	/// <returns>A RawData instance containing the dimensions and cells arranged by column and row index.</returns>
	public static RawData<ContentCell> ToRawData(this EmbeddedData embeddedData)
	{
		RawData<ContentCell>.Builder builder = RawData<ContentCell>.CreateBuilder(
			embeddedData.Columns.Length,
			embeddedData.Rows.Length
		);

		// Place cells at their column and row positions
		foreach (var input in
			embeddedData
				.Columns
				.SelectMany((column, ci) =>
					embeddedData
						.Rows
						.Select((row, ri) => (ci, ri, new CellDataKey(column.Key, row.Key))
						)
				)
			)
		{
			int ci = input.ci;
			int ri = input.ri;
			CellDataKey key = input.Item3;
			builder[ci, ri] = embeddedData.GetCell(key);
		}

		return builder.ToImmutable(embeddedData.Columns, embeddedData.Rows);
	}
}
