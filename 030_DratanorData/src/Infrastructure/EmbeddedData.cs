/*
 * Holds a table of cells stored inside the data itself as an immutable value. Every edit returns a
 * new EmbeddedData wrapping a new DenseDataStorage, or returns this same instance when the storage
 * hands back its own reference, meaning nothing changed. Alongside the storage it keeps two
 * counters that name newly added columns "C1", "C2", … and rows "R1", "R2", …. No method here
 * lowers these counters, and they are carried into every copy and serialized with the storage. The
 * nested serializer turns older data saved as DenseDataStorageV1 under member 0 into the current
 * storage under member 3.
 */
using System.Collections.Immutable;
using Dratanor.Data.Dsl;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure.Coordinators;
using Dratanor.Data.Migrators;
using Dratanor.Data.MigrationTypes;
using Dratanor.Foundation;
using Dratanor.Foundation.Extensions.ReactiveX;

namespace Dratanor.Data.Infrastructure;

public sealed class EmbeddedData :
	IReadWritableData,
	IDenseDataStorageProvider,
	IEquatable<EmbeddedData>
{
	public sealed class Serializer : CompositeSerializer<EmbeddedData>
	{
		protected override void Configure()
		{
			SkipConstructor = true;

			// Member 0 holds the legacy storage format and is only read during migration below,
			// never written back as a field.
			RegisterMigration<DenseDataStorageV1>(0);

			RegisterMember<int>(1, nameof(_nextColumnNumber));
			RegisterMember<int>(2, nameof(_nextRowNumber));
			RegisterMember<DenseDataStorage>(3, nameof(_storage));
		}

		protected override void Migrate(IMigrationMessage message)
		{
			base.Migrate(message);

			// Data saved before the counters existed starts naming at 1, the same as Empty.
			message.SetMigrationDefaultValue(1, 1);
			message.SetMigrationDefaultValue(2, 1);

			// When member 3 was saved, no conversion happens. Otherwise the legacy value in member
			// 0 is required, and data with neither member cannot be loaded.
			if (!message.IsExplicitlySet(3))
			{
				if (!message.IsExplicitlySet(0))
					throw new InvalidOperationException("Could not migrate DenseDataStorage. No old value found.");
				var result = DenseDataStorageMigrator.Migrate(message.GetMemberValue<DenseDataStorageV1>(0));
				message.OverwriteValue(3, result);
			}
		}
	}

	/// <summary>
	/// Stores the values as given without validation. The counters decide the names of the next
	/// added columns and rows.
	/// </summary>
	public EmbeddedData(DenseDataStorage Storage, int NextColumnNumber, int NextRowNumber)
	{
		_nextColumnNumber = NextColumnNumber;
		_nextRowNumber = NextRowNumber;
		_storage = Storage;
	}

	/// <summary>
	/// Builds the table through the append methods so naming follows the counters. For example,
	/// columnCount 2 and rowCount 3 yield columns C1 and C2 and rows R1 to R3, each with a fresh
	/// unique key, and the counters end at 3 and 4. Enumerable.Range throws for a negative count.
	/// </summary>
	public static EmbeddedData CreateEmpty(int columnCount, int rowCount)
	{
		var columnKeys = Enumerable
			.Range(0, columnCount)
			.Select(_ => DataDimensionKey.CreateUnique())
			.ToImmutableArray();

		var rowKeys = Enumerable
			.Range(0, rowCount)
			.Select(_ => DataDimensionKey.CreateUnique())
			.ToImmutableArray();

		return Empty
			.WithAppendedColumns(columnKeys)
			.WithAppendedRows(rowKeys);
	}

	/// <summary>
	/// Counters start at 1, so the first appended column is named C1 and the first row R1.
	/// </summary>
	public static readonly EmbeddedData Empty = new(DenseDataStorage.Empty, 1, 1);

	public EmbeddedData(DenseDataStorage storage)
		: this(storage, 1, 1)
	{
	}

	DenseDataStorage IDenseDataStorageProvider.DenseDataStorage => _storage;

	public ImmutableArray<DataDimensionDefinition> Columns => _storage.Columns;

	public ImmutableArray<DataDimensionDefinition> Rows => _storage.Rows;

	public bool IsEmpty => _storage.IsEmpty;

	IWritableData IWritableData.ClearCell(CellDataKey key)
	{
		return ClearCell(key);
	}

	/// <summary>
	/// Keeps each source's key and visibility but discards its name. Instead it calls nameGenerator
	/// once per element, in order. The builder fills eagerly, so every name has been generated by
	/// the time this returns.
	/// </summary>
	static ImmutableArray<DataDimensionDefinition> CreateDimensionsForDataKeys(
		IEnumerable<DataDimensionDefinition> dataDimensions,
		Func<string> nameGenerator)
	{
		var builder = ImmutableArray.CreateBuilder<DataDimensionDefinition>();
		foreach (var DataDimensionSource in dataDimensions)
		{
			var newDefinition = new DataDimensionDefinition(
				DataDimensionSource.Key, 
				nameGenerator(), 
				DataDimensionSource.IsVisible);

			builder.Add(newDefinition);
		}

		return builder.ToImmutable();
	}

	/// <summary>
	/// Same as the overload above, but starts from bare keys, so every new dimension is visible.
	/// </summary>
	static ImmutableArray<DataDimensionDefinition> CreateDimensionsForDataKeys(
		IEnumerable<DataDimensionKey> dataKeys,
		Func<string> nameGenerator)
	{
		var builder = ImmutableArray.CreateBuilder<DataDimensionDefinition>();
		foreach (var DataDimensionKey in dataKeys)
		{
			var newDefinition = new DataDimensionDefinition(DataDimensionKey, nameGenerator(), true);
			builder.Add(newDefinition);
		}

		return builder.ToImmutable();
	}

	IWritableData IWritableData.SetCell(CellDataKey key, ContentCell cell)
	{
		return SetCell(key, cell);
	}

	/// <summary>
	/// Clearing writes ContentCell.Empty, so an already empty cell can return this same instance
	/// through SetCell.
	/// </summary>
	public EmbeddedData ClearCell(CellDataKey key)
	{
		return SetCell(key, ContentCell.Empty);
	}

	/// <summary>
	/// Compares the counters as well as the storage. Two tables with identical cells but different
	/// naming counters are therefore unequal; IsDataEqual ignores the counters.
	/// </summary>
	public bool Equals(EmbeddedData? other)
	{
		if (ReferenceEquals(this, other))
		{
			return true;
		}

		return other is not null 
			&& _nextColumnNumber == other._nextColumnNumber
			&& _nextRowNumber == other._nextRowNumber
			&& _storage.Equals(other._storage);
	}

	public override bool Equals(object obj)
	{
		return obj is EmbeddedData other && Equals(other);
	}

	public ContentCell GetCell(CellDataKey key)
	{
		return _storage.GetCell(key);
	}

	/// <summary>
	/// Every key, including one not in the table, is reported as embedded.
	/// </summary>
	public DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey)
	{
		return DataOrigin.Embedded;
	}

	public override int GetHashCode()
	{
		// Hashes only the counters and the dimension counts, not cell contents. Tables that differ
		// only in their cells share a hash and are told apart by Equals.
		return HashCode.Combine(_nextColumnNumber, _nextRowNumber, _storage.Columns.Length, _storage.Rows.Length);
	}

	public DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey)
	{
		return DataOrigin.Embedded;
	}

	/// <summary>
	/// Content-only comparison under ContentConfig.All that ignores the naming counters. Any other
	/// IData implementation is never data-equal.
	/// </summary>
	public bool IsDataEqual(IData other)
	{
		if (ReferenceEquals(this, other))
		{
			return true;
		}

		if (other is not EmbeddedData embedded)
		{
			return false;
		}

		return embedded._storage.IsDataEqual(_storage, ContentConfig.All);
	}

	public EmbeddedData SetCell(CellDataKey key, ContentCell cell)
	{
		var newStorage = _storage.SetCell(key, cell);
		// Storage returning its own reference signals no change, so callers can detect a no-op
		// edit by reference.
		if (ReferenceEquals(newStorage, _storage))
		{
			return this;
		}

		return new EmbeddedData(newStorage, _nextColumnNumber, _nextRowNumber);
	}

	public EmbeddedData WithAppendedColumns(IEnumerable<DataDimensionDefinition> DataDimensions)
	{
		// The lambda captures nextNumber and increments it per generated name. Starting at 4 with
		// two definitions gives C4 and C5 and leaves nextNumber at 6, which becomes the new
		// counter.
		var nextNumber = _nextColumnNumber;
		var columns = CreateDimensionsForDataKeys(DataDimensions,
			() => $"C{nextNumber++}");

		return new EmbeddedData(_storage.WithAppendedColumns(columns), nextNumber, _nextRowNumber);
	}

	public EmbeddedData WithAppendedRows(IEnumerable<DataDimensionDefinition> dataDimensions)
	{
		var nextNumber = _nextRowNumber;
		var rows = CreateDimensionsForDataKeys(dataDimensions,
			() => $"R{nextNumber++}");

		return new EmbeddedData(_storage.WithAppendedRows(rows), _nextColumnNumber, nextNumber);
	}

	/// <summary>
	/// Same naming as the definition overload. A counter of 1 with three keys gives C1, C2, C3 and
	/// a new counter of 4.
	/// </summary>
	public EmbeddedData WithAppendedColumns(IEnumerable<DataDimensionKey> dataKeys)
	{
		var nextNumber = _nextColumnNumber;
		var columns = CreateDimensionsForDataKeys(dataKeys,
			() => $"C{nextNumber++}");
		return new EmbeddedData(_storage.WithAppendedColumns(columns), nextNumber, _nextRowNumber);
	}

	public EmbeddedData WithAppendedRows(IEnumerable<DataDimensionKey> dataKeys)
	{
		var nextNumber = _nextRowNumber;
		var rows = CreateDimensionsForDataKeys(dataKeys,
			() => $"R{nextNumber++}");
		return new EmbeddedData(_storage.WithAppendedRows(rows), _nextColumnNumber, nextNumber);
	}

	public EmbeddedData WithColumnOrder(ImmutableArray<DataDimensionKey> dataKeys)
	{
		// Reordering keeps both counters, since no names are generated.
		return new EmbeddedData(_storage.WithColumnOrder(dataKeys), _nextColumnNumber, _nextRowNumber);
	}

	public EmbeddedData WithRowOrder(ImmutableArray<DataDimensionKey> dataKeys)
	{
		return new EmbeddedData(_storage.WithRowOrder(dataKeys), _nextColumnNumber, _nextRowNumber);
	}

	public EmbeddedData WithInsertedColumns(
		ImmutableArray<DataDimensionKey> insertPoints,
		bool isAfter,
		ImmutableArray<DataDimensionKey> dataKeys)
	{
		// Names follow the order of dataKeys, not the positions they are inserted at. The counter
		// advances once per key even when several insert points are given.
		var nextNumber = _nextColumnNumber;
		var columns = CreateDimensionsForDataKeys(dataKeys, () => $"C{nextNumber++}");
		var storage = _storage.WithInsertedColumns(insertPoints, isAfter, columns);
		return new EmbeddedData(storage, nextNumber, _nextRowNumber);
	}

	public EmbeddedData WithInsertedRows(
		ImmutableArray<DataDimensionKey> insertPoints,
		bool isAfter,
		ImmutableArray<DataDimensionKey> dataKeys)
	{
		// Row insertion mirrors WithInsertedColumns, advancing only the row counter.
		var nextNumber = _nextRowNumber;
		var rows = CreateDimensionsForDataKeys(dataKeys, () => $"R{nextNumber++}");
		var storage = _storage.WithInsertedRows(insertPoints, isAfter, rows);

		return new EmbeddedData(storage, _nextColumnNumber, nextNumber);
	}

	/// <summary>
	/// Removal leaves the counters unchanged, so a later append never reuses a removed column's
	/// name.
	/// </summary>
	internal EmbeddedData WithRemovedColumn(DataDimensionKey key)
	{
		var newStorage = _storage.WithRemovedColumn(key);
		if (ReferenceEquals(newStorage, _storage))
		{
			return this;
		}

		return new EmbeddedData(newStorage, _nextColumnNumber, _nextRowNumber);
	}

	internal EmbeddedData WithRemovedColumns(ImmutableArray<DataDimensionKey> keys)
	{
		var newStorage = _storage.WithRemovedColumns(keys);
		if (ReferenceEquals(newStorage, _storage))
		{
			return this;
		}

		return new EmbeddedData(newStorage, _nextColumnNumber, _nextRowNumber);
	}

	internal EmbeddedData WithRemovedColumns(ImmutableHashSet<DataDimensionKey> keys)
	{
		var newStorage = _storage.WithRemovedColumns(keys);
		if (ReferenceEquals(newStorage, _storage))
		{
			return this;
		}

		return new EmbeddedData(newStorage, _nextColumnNumber, _nextRowNumber);
	}

	internal EmbeddedData WithRemovedRow(DataDimensionKey key)
	{
		var newStorage = _storage.WithRemovedRow(key);
		if (ReferenceEquals(newStorage, _storage))
		{
			return this;
		}

		return new EmbeddedData(newStorage, _nextColumnNumber, _nextRowNumber);
	}

	/// <summary>
	/// Row removals mirror the column removals: the counters stay as they are, and an unchanged
	/// storage returns this.
	/// </summary>
	internal EmbeddedData WithRemovedRows(ImmutableArray<DataDimensionKey> keys)
	{
		var newStorage = _storage.WithRemovedRows(keys);
		if (ReferenceEquals(newStorage, _storage))
		{
			return this;
		}

		return new EmbeddedData(newStorage, _nextColumnNumber, _nextRowNumber);
	}

	internal EmbeddedData WithRemovedRows(ImmutableHashSet<DataDimensionKey> keys)
	{
		var newStorage = _storage.WithRemovedRows(keys);
		if (ReferenceEquals(newStorage, _storage))
		{
			return this;
		}

		return new EmbeddedData(newStorage, _nextColumnNumber, _nextRowNumber);
	}

	/// <summary>
	/// Numbers used in the next generated names. These are private, readonly and serialized as
	/// members 1 and 2.
	/// </summary>
	private readonly int _nextColumnNumber;
	private readonly int _nextRowNumber;
	private readonly DenseDataStorage _storage;
}
