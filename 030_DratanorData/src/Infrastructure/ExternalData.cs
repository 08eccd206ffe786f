/*
 * Pairs a dense cell store with a timestamp and reports every dimension as external. A write
 * returns a new instance stamped with the current UTC time, unless the store returns itself
 * unchanged. ClearAllFormulas keeps the old timestamp. Equals compares timestamp, dimensions and
 * store, while IsDataEqual compares stored content under a ContentConfig. The nested serializer
 * reads the store from its own slot or converts an older DenseDataStorageV1 slot into it.
 */
namespace Dratanor.Data.Infrastructure;

using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.Migrators;
using Dratanor.Serialization.Composites;

public sealed class ExternalData : IReadWritableData, ITimestampData, IDenseDataStorageProvider, IDataEquatable<ExternalData, ContentConfig>, IEquatable<ExternalData>
{
    /// <summary>
    /// Uses DateTime.MinValue as its timestamp.
    /// </summary>
    public static ExternalData Empty { get; } = new ExternalData(DenseDataStorage.Empty, DateTime.MinValue);

    private readonly DenseDataStorage _storage;

    public DateTime Timestamp { get; }

    public ExternalData(DenseDataStorage storage, DateTime timestamp)
    {
        _storage = storage ?? throw new ArgumentNullException(nameof(storage));
        Timestamp = timestamp;
    }

    DenseDataStorage IDenseDataStorageProvider.DenseDataStorage => _storage;

    public ImmutableArray<DataDimensionDefinition> Columns => _storage.Columns;
    public ImmutableArray<DataDimensionDefinition> Rows => _storage.Rows;

    public bool Equals(ExternalData? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;

        if (!Timestamp.Equals(other.Timestamp)) return false;

        // Compare dimensions
        if (!Columns.SequenceEqual(other.Columns)) return false;
        if (!Rows.SequenceEqual(other.Rows)) return false;

        // Compare data using value equality
        if (!_storage.Equals(other._storage)) return false;

        return true;
    }

    public override bool Equals([NotNullWhen(true)] object? obj) => obj is ExternalData other && Equals(other);

    public ContentCell GetCell(CellDataKey key) => _storage.GetCell(key);

    public DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey)
    {
        return DataOrigin.External;
    }

    /// <summary>
    /// Hashes the timestamp only. Equals requires equal timestamps, so equal instances still hash
    /// alike.
    /// </summary>
    public override int GetHashCode()
    {
        return Timestamp.GetHashCode();
    }

    public DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey)
    {
        return DataOrigin.External;
    }

    /// <summary>
    /// Ignores the timestamp and compares only stored content under the given config.
    /// </summary>
    public bool IsDataEqual(ExternalData? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;

        if (!_storage.IsDataEqual(other._storage, config)) return false;

        return true;
    }

    /// <summary>
    /// Unlike the overload above, this one uses ContentConfig.All and also requires matching
    /// timestamps.
    /// </summary>
    public bool IsDataEqual(IData? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not ExternalData o) return false;

        if (!o._storage.IsDataEqual(_storage, ContentConfig.All)) return false;
        if (!o.Timestamp.Equals(Timestamp)) return false;

        return true;
    }

    /// <summary>
    /// A clear is a write of ContentCell.Empty, so it also gets a fresh timestamp when the store
    /// changes.
    /// </summary>
    public IWritableData ClearCell(CellDataKey key) => SetCell(key, ContentCell.Empty);

    public IWritableData SetCell(CellDataKey key, ContentCell cell)
    {
        var newStorage = _storage.SetCell(key, cell);
        if (ReferenceEquals(newStorage, _storage)) return this;
        // Any real change stamps the new instance with the current UTC time.
        return new ExternalData(newStorage, DateTime.UtcNow);
    }

    public ExternalData ClearAllFormulas()
    {
        var newStorage = _storage.ClearAllFormulas();
        // Always builds a new instance, even if the store did not change, and keeps the existing
        // timestamp.
        return new ExternalData(newStorage, Timestamp);
    }

    public sealed class Serializer : CompositeSerializer<ExternalData>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMigration<DenseDataStorageV1>(0);
            RegisterMember<DateTime>(1, "Timestamp");
            RegisterMember<DenseDataStorage>(2, "_storage");
        }

        /// <summary>
        /// A present member 2 wins. Otherwise member 0 is converted through
        /// DenseDataStorageMigrator and written into member 2. When neither member is present, the
        /// method throws InvalidOperationException.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            if (message.IsExplicitlySet(2))
                return;

            if (!message.IsExplicitlySet(0))
                throw new InvalidOperationException("Could not migrate DenseDataStorage. No old value found.");

            var denseDataStorageV1 = message.GetMemberValue<DenseDataStorageV1>(0);
            var storage = DenseDataStorageMigrator.Migrate(denseDataStorageV1);
            message.OverwriteValue(2, storage);
        }
    }
}
