/*
 * Combines three immutable data layers (external overridable data, embedded data and sparse
 * cross-cutting storage) into one readable and writable table. The constructor concatenates
 * external and embedded columns and rows, then caches, per dimension key, which layer defined it.
 * Cell reads and writes OR the column origin with the row origin: a pure External result goes to
 * the external layer, a pure Embedded result to the embedded layer, and any other value to the
 * cross-cutting storage. Every change returns this when the affected layer hands back the same
 * reference. Otherwise it builds a new CompositeData through the three-argument constructor, which
 * rebuilds the merged dimensions and origin maps.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

public sealed class CompositeData :
    IReadWritableData,
    ITimestampData,
    IEquatable<CompositeData>
{
    /// <summary>
    /// Starts with no embedded dimensions and no cross-cutting cells, so every column and row is
    /// External.
    /// </summary>
    public CompositeData(ExternalOverridableData externalData)
        : this(externalData, EmbeddedData.Empty, SparseDataStorage.Empty)
    {
    }

    public CompositeData(
        ExternalOverridableData externalData,
        EmbeddedData embeddedData,
        SparseDataStorage crossCuttingData)
    {
        // Every derived member below is rebuilt from these three layers, so any instance built
        // from the same layers has the same Columns, Rows and origin maps.
        _externalData = externalData;
        _embeddedData = embeddedData;
        _crossCuttingData = crossCuttingData;

        // External dimensions come first, then embedded ones; a key present in both is only logged
        // here and appears twice in the result.
        Columns = MergeDimensions(_externalData.Columns, _embeddedData.Columns);
        Rows = MergeDimensions(_externalData.Rows, _embeddedData.Rows);

        // cache these two dictionaries since they are frequently used

        _columnOriginMap = CreateOriginMap(_externalData.Columns, _embeddedData.Columns);
        // CreateOriginMap uses Dictionary.Add, so a key in both layers throws ArgumentException
        // here, after MergeDimensions has already logged it.
        _rowOriginMap = CreateOriginMap(_externalData.Rows, _embeddedData.Rows);
    }

    #region IReadableData, IEditableData, ITimestampData

    public ImmutableArray<DataDimensionDefinition> Columns { get; }

    /// <summary>
    /// Edit count and timestamp come from the external layer alone; changes to embedded or
    /// cross-cutting cells do not move them.
    /// </summary>
    public int EditCount => _externalData.EditCount;

    public DateTime Timestamp => _externalData.Timestamp;

    public ImmutableArray<DataDimensionDefinition> Rows { get; }

    /// <summary>
    /// Explicit interface members forward to the public methods that return the concrete
    /// CompositeData type.
    /// </summary>
    IWritableData IWritableData.ClearCell(CellDataKey key) => ClearCell(key);

    /// <summary>
    /// Creates a combined <see cref="HashSet{DataDimensionKey}"/> from the
    /// keys in the specified <see cref="ExternalOverridableData"/> and
    /// <see cref="EmbeddedData"/> dimension collections.
    /// </summary>
    /// <param name="external">The source that provides external dimension keys.</param>
    /// <param name="embedded">The source that provides embedded dimension keys.</param>
    /// <returns>
    /// A new <see cref="HashSet{DataDimensionKey}"/> containing all unique keys
    /// from the columns and rows of both sources.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown when <paramref name="external"/> is <see langword="null"/>.
    /// </exception>
    private static HashSet<DataDimensionKey> CreateCombinedKeyHashSet(ExternalOverridableData external, EmbeddedData embedded)
    {
        ArgumentNullException.ThrowIfNull(external);
        ArgumentNullException.ThrowIfNull(embedded);

        // The union of all column and row keys from both sources; WithExternalData uses it to
        // decide which cross-cutting cells survive.
        HashSet<DataDimensionKey> set = [];
        AddRange(set, external.Columns);
        AddRange(set, external.Rows);
        AddRange(set, embedded.Columns);
        AddRange(set, embedded.Rows);
        return set;
    }

    /// <summary>
    /// HashSet.Add ignores duplicates, so a key in both columns and rows, or in both sources, is
    /// stored once.
    /// </summary>
    internal static void AddRange(HashSet<DataDimensionKey> source, ImmutableArray<DataDimensionDefinition> list)
    {
        for (var i = 0; i < list.Length; i++)
            source.Add(list[i].Key);
    }

    /// <summary>
    /// Builds a lookup from dimension key to the layer that supplies it, for one axis (columns or
    /// rows).
    /// </summary>
    private static Dictionary<DataDimensionKey, DataOrigin> CreateOriginMap(
        ImmutableArray<DataDimensionDefinition> externalDimensions,
        ImmutableArray<DataDimensionDefinition> embeddedDimensions)
    {
        Dictionary<DataDimensionKey, DataOrigin> map = [];

        // This local function hides the static AddRange and captures map; unlike the HashSet
        // version, Dictionary.Add throws on a repeated key.
        void AddRange(ImmutableArray<DataDimensionDefinition> definitions, DataOrigin origin)
        {
            for (var i = 0; i < definitions.Length; i++)
                map.Add(definitions[i].Key, origin);
        }

        AddRange(externalDimensions, DataOrigin.External);
        // Embedded keys are added after external ones, so a duplicate key fails on the embedded
        // pass.
        AddRange(embeddedDimensions, DataOrigin.Embedded);
        return map;
    }

    /// <summary>
    /// Example: first [A, B] and second [B, C] logs B once and returns [A, B, B, C]; order is
    /// preserved and nothing is removed.
    /// </summary>
    private static ImmutableArray<DataDimensionDefinition> MergeDimensions(
        ImmutableArray<DataDimensionDefinition> first,
        ImmutableArray<DataDimensionDefinition> second)
    {
        // get the keys from the external data
        HashSet<DataDimensionKey> derivedKeySet = first.Select(x => x.Key).ToHashSet();

        foreach (DataDimensionDefinition column in second)
        {
            // check to make sure the keys from _embedded are not already defined in _derived
            if (derivedKeySet.Contains(column.Key))
                Logger.Log(new ArgumentException($"DataDimensionKey '{column.Key}' is in both externalData and in the embeddedData"));
        }

        // ImmutableArray.AddRange returns a new array; neither input is modified.
        return first.AddRange(second);
    }

    /// <summary>
    /// Forwards to the public SetCell so interface callers share its routing.
    /// </summary>
    IWritableData IWritableData.SetCell(CellDataKey key, ContentCell cell) => SetCell(key, cell);

    #endregion

    /// <inheritdoc cref="IWritableData.CanRemoveColumn(DataDimensionKey)" />
    public bool CanRemoveColumn(DataDimensionKey key) => _embeddedData.Columns.Any(x => x.Key == key);

    /// <inheritdoc cref="IWritableData.CanRemoveRow(DataDimensionKey)" />
    public bool CanRemoveRow(DataDimensionKey key) => _embeddedData.Rows.Any(x => x.Key == key);

    /// <inheritdoc cref="IWritableData.ClearCell(CellDataKey)"/>
    public CompositeData ClearCell(CellDataKey key)
    {
        // The indexer throws KeyNotFoundException for a key in neither layer, unlike GetCell,
        // which falls back to cross-cutting storage.
        DataOrigin columnOrigin = _columnOriginMap[key.ColumnKey];
        DataOrigin rowOrigin = _rowOriginMap[key.RowKey];
        // External | External stays External and Embedded | Embedded stays Embedded; any other
        // result selects the cross-cutting branch below.
        DataOrigin combinedOrigin = columnOrigin | rowOrigin;

        if (combinedOrigin == DataOrigin.External)
            return ClearExternalCell();

        return combinedOrigin == DataOrigin.Embedded ? ClearEmbeddedCell() : ClearCrossCuttingCell();

        CompositeData ClearExternalCell()
        {
            ExternalOverridableData newExternalData = _externalData.ClearCell(key);
            // Returning this when the layer is unchanged keeps reference identity, so callers can
            // detect a no-op and the origin maps are not rebuilt.
            return ReferenceEquals(newExternalData, _externalData) ? this : new CompositeData(newExternalData, _embeddedData, _crossCuttingData);
        }

        CompositeData ClearCrossCuttingCell()
        {
            SparseDataStorage newCrossCuttingData = _crossCuttingData.ClearCell(key);
            return ReferenceEquals(newCrossCuttingData, _crossCuttingData) ? this : new CompositeData(_externalData, _embeddedData, newCrossCuttingData);
        }

        CompositeData ClearEmbeddedCell()
        {
            EmbeddedData newEmbeddedData = _embeddedData.ClearCell(key);
            return ReferenceEquals(newEmbeddedData, _embeddedData) ? this : new CompositeData(_externalData, newEmbeddedData, _crossCuttingData);
        }
    }

    /// <inheritdoc cref="IWritableData.ClearOverridenCells()"/>
    public CompositeData ClearOverridenCells()
    {
        // Wraps the raw external data in a fresh overridable layer, dropping its overrides while
        // keeping embedded and cross-cutting data; a new instance is always returned.
        return new CompositeData(new ExternalOverridableData(_externalData.ExternalData), _embeddedData, _crossCuttingData);
    }

    /// <inheritdoc cref="IWritableData.ClearAllExceptExternalData(bool)"/>
    public CompositeData ClearAllExceptExternalData(bool clearFormulas)
    {
        // Formulas are removed only from the raw external data, and only when requested.
        ExternalData newExternalData = clearFormulas ? _externalData.ExternalData.ClearAllFormulas() : _externalData.ExternalData;

        // Also discards overrides, all embedded dimensions and all cross-cutting cells, so the
        // result is equivalent to the single-argument constructor.
        return new CompositeData(new ExternalOverridableData(newExternalData), EmbeddedData.Empty, SparseDataStorage.Empty);
    }

    /// <inheritdoc cref="IWritableData.CreateOverrideData()"/>
    public EmbeddedOverridableData CreateOverrideData()
    {
        // The external layer's edits and the cross-cutting cells are merged into one sparse store,
        // which is paired with the embedded data below.
        SparseDataStorage overrideCrossCuttingData = SparseDataStorage.Combine(_externalData.EditLayer, _crossCuttingData);

        return new EmbeddedOverridableData(_embeddedData, overrideCrossCuttingData);
    }

    #region IEquatable<CompositeData>

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <returns>
    /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
    /// </returns>
    /// <param name="other">An object to compare with this object.</param>
    public bool Equals(CompositeData? other)
    {
        // The reference check short-circuits self-comparison before the element-by-element
        // dimension and layer comparisons.
        if (ReferenceEquals(this, other))
            return true;

        return
            other != null &&
            Columns.SequenceEqual(other.Columns) &&
            Rows.SequenceEqual(other.Rows) &&
            _externalData.Equals(other._externalData) &&
            _embeddedData.Equals(other._embeddedData) &&
            _crossCuttingData.Equals(other._crossCuttingData);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <returns>
    /// true if the specified object is equal to the current object; otherwise, false.
    /// </returns>
    /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
    public override bool Equals(object? obj)
    {
        // Any non-CompositeData argument, including null, yields false.
        return obj is CompositeData t && Equals(t);
    }

    #endregion

    /// <inheritdoc cref="IReadableData.GetCell"/>
    public ContentCell GetCell(CellDataKey key)
    {
        // A key unknown to either axis map is not an error here: the cell is read from
        // cross-cutting storage, or ContentCell.Empty if it is absent there.
        if (!_columnOriginMap.TryGetValue(key.ColumnKey, out DataOrigin columnOrigin) ||
            !_rowOriginMap.TryGetValue(key.RowKey, out DataOrigin rowOrigin))
        {
            return _crossCuttingData.GetCell(key) ?? ContentCell.Empty;
        }

        DataOrigin combinedOrigin = columnOrigin | rowOrigin;

        // Only the cross-cutting lookup is null-coalesced; the external and embedded layers return
        // their cell directly.
        return combinedOrigin switch
        {
            DataOrigin.External => _externalData.GetCell(key),
            DataOrigin.Embedded => _embeddedData.GetCell(key),
            _ => _crossCuttingData.GetCell(key) ?? ContentCell.Empty
        };
    }

    /// <inheritdoc cref="IReadableData.GetColumnDataOrigin"/>
    public DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey)
    {
        // Throws KeyNotFoundException for a column key defined by neither layer.
        return _columnOriginMap[dataDimensionKey];
    }

    /// <inheritdoc cref="IReadableData.GetRowDataOrigin"/>
    public DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey)
    {
        // Throws KeyNotFoundException for a row key defined by neither layer.
        return _rowOriginMap[dataDimensionKey];
    }

    /// <inheritdoc cref="IReadWritableData.GetExternalData"/>
    public ExternalData GetExternalData() => _externalData.ExternalData;

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>
    /// A hash code for the current <see cref="T:System.Object"/>.
    /// </returns>
    /// <filterpriority>2</filterpriority>
    public override int GetHashCode()
    {
        // Only the dimension lists are hashed; cell contents are not. Instances equal under Equals
        // always share a hash, while instances that differ only in cells collide.
        HashCode hashCode = new();

        hashCode.AddRange(Columns);
        hashCode.AddRange(Rows);

        return hashCode.ToHashCode();
    }

    /// <inheritdoc cref="IEditableData.IsCellEdited"/>
    public bool IsCellEdited(CellDataKey key)
    {
        // Only cells whose column and row are both External can report an edit; embedded and
        // cross-cutting cells always return false. Unknown keys throw.
        return (_columnOriginMap[key.ColumnKey] | _rowOriginMap[key.RowKey]) is DataOrigin.External
            && _externalData.IsCellEdited(key);
    }

    /// <inheritdoc cref="IDataEquatable{T}.IsDataEqual"/>
    public bool IsDataEqual(IData? other)
    {
        // Unlike Equals, this compares the three layers only through their own IsDataEqual and
        // never compares Columns or Rows directly.
        if (ReferenceEquals(this, other))
            return true;

        if (other is not CompositeData candidate)
            return false;

        return
            candidate._externalData.IsDataEqual(_externalData) &&
            candidate._embeddedData.IsDataEqual(_embeddedData) &&
            candidate._crossCuttingData.IsDataEqual(_crossCuttingData);
    }

    /// <inheritdoc cref="IEditableData.IsEdited"/>
    public bool IsEdited()
    {
        // Reflects only the external layer's edit state.
        return _externalData.IsEdited();
    }

    /// <inheritdoc cref="IWritableData.SetCell(CellDataKey, ContentCell)"/>
    public CompositeData SetCell(CellDataKey key, ContentCell value)
    {
        // Routing matches ClearCell: the combined origin picks the layer, and an unknown column or
        // row key throws.
        DataOrigin columnOrigin = _columnOriginMap[key.ColumnKey];
        DataOrigin rowOrigin = _rowOriginMap[key.RowKey];
        DataOrigin combinedOrigin = columnOrigin | rowOrigin;

        if (combinedOrigin == DataOrigin.External)
            return SetExternalCell();

        return combinedOrigin == DataOrigin.Embedded ? SetEmbeddedCell() : SetCrossCuttingCell();

        CompositeData SetExternalCell()
        {
            ExternalOverridableData newExternalData = _externalData.SetCell(key, value);
            return ReferenceEquals(newExternalData, _externalData) ? this : new CompositeData(newExternalData, _embeddedData, _crossCuttingData);
        }

        CompositeData SetCrossCuttingCell()
        {
            SparseDataStorage newCrossCuttingData = _crossCuttingData.SetCell(key, value);
            return ReferenceEquals(newCrossCuttingData, _crossCuttingData) ? this : new CompositeData(_externalData, _embeddedData, newCrossCuttingData);
        }

        CompositeData SetEmbeddedCell()
        {
            EmbeddedData newEmbeddedData = _embeddedData.SetCell(key, value);
            return ReferenceEquals(newEmbeddedData, _embeddedData) ? this : new CompositeData(_externalData, newEmbeddedData, _crossCuttingData);
        }
    }

    /// <summary>
    /// New columns are always added to the embedded layer, so the cached origin maps mark them
    /// Embedded once the new instance is built.
    /// </summary>
    public CompositeData WithAppendedColumns(ImmutableArray<DataDimensionKey> dataKeys)
    {
        EmbeddedData newEmbeddedData = _embeddedData.WithAppendedColumns(dataKeys);

        if (ReferenceEquals(newEmbeddedData, _embeddedData))
            return this;

        return new CompositeData(_externalData, newEmbeddedData, _crossCuttingData);
    }

    /// <summary>
    /// Same as WithAppendedColumns, but for rows.
    /// </summary>
    public CompositeData WithAppendedRows(ImmutableArray<DataDimensionKey> dataKeys)
    {
        EmbeddedData newEmbeddedData = _embeddedData.WithAppendedRows(dataKeys);

        if (ReferenceEquals(newEmbeddedData, _embeddedData))
            return this;

        return new CompositeData(_externalData, newEmbeddedData, _crossCuttingData);
    }

    /// <summary>
    /// The external layer decides whether anything changed; an identical reference leaves this
    /// instance in place.
    /// </summary>
    public CompositeData WithExternalData(ExternalData externalData)
    {
        ExternalOverridableData newExternalData = _externalData.WithExternalData(externalData);

        if (ReferenceEquals(newExternalData, _externalData))
            return this;

        // the external data may have changed its columns and rows so we need
        // to prune the cross-cutting data to ensure it only contains keys
        // which are valid for the new external data

        HashSet<DataDimensionKey> set = CreateCombinedKeyHashSet(newExternalData, _embeddedData);
        // Cross-cutting cells whose column or row key is no longer in the combined key set are
        // removed, so stale cells cannot outlive their dimensions.
        SparseDataStorage newCrossCuttingData = _crossCuttingData.PruneToMatch(set);

        return new CompositeData(newExternalData, _embeddedData, newCrossCuttingData);
    }

    /// <summary>
    /// The external layer is never touched here; this returns this only when both the embedded and
    /// cross-cutting layers report no change.
    /// </summary>
    public CompositeData WithRemovedColumn(DataDimensionKey key)
    {
        EmbeddedData newEmbeddedData = _embeddedData.WithRemovedColumn(key);
        SparseDataStorage newCrossCuttingData = _crossCuttingData.WithRemovedColumn(key);

        if (ReferenceEquals(_embeddedData, newEmbeddedData) && ReferenceEquals(_crossCuttingData, newCrossCuttingData))
            return this;

        return new CompositeData(_externalData, newEmbeddedData, newCrossCuttingData);
    }

    /// <summary>
    /// Same as WithRemovedColumn for several keys in one pass per layer.
    /// </summary>
    public CompositeData WithRemovedColumns(ImmutableArray<DataDimensionKey> keys)
    {
        EmbeddedData newEmbeddedData = _embeddedData.WithRemovedColumns(keys);
        SparseDataStorage newCrossCuttingData = _crossCuttingData.WithRemovedColumns(keys);

        if (ReferenceEquals(_embeddedData, newEmbeddedData) && ReferenceEquals(_crossCuttingData, newCrossCuttingData))
            return this;

        return new CompositeData(_externalData, newEmbeddedData, newCrossCuttingData);
    }

    /// <summary>
    /// Rows follow the same rule as columns: embedded and cross-cutting layers only, with the
    /// external layer kept as is.
    /// </summary>
    public CompositeData WithRemovedRow(DataDimensionKey key)
    {
        EmbeddedData newEmbeddedData = _embeddedData.WithRemovedRow(key);
        SparseDataStorage newCrossCuttingData = _crossCuttingData.WithRemovedRow(key);

        if (ReferenceEquals(_embeddedData, newEmbeddedData) && ReferenceEquals(_crossCuttingData, newCrossCuttingData))
            return this;

        return new CompositeData(_externalData, newEmbeddedData, newCrossCuttingData);
    }

    /// <summary>
    /// Same as WithRemovedRow for several keys in one pass per layer.
    /// </summary>
    public CompositeData WithRemovedRows(ImmutableArray<DataDimensionKey> keys)
    {
        EmbeddedData newEmbeddedData = _embeddedData.WithRemovedRows(keys);
        SparseDataStorage newCrossCuttingData = _crossCuttingData.WithRemovedRows(keys);

        if (ReferenceEquals(_embeddedData, newEmbeddedData) && ReferenceEquals(_crossCuttingData, newCrossCuttingData))
            return this;

        return new CompositeData(_externalData, newEmbeddedData, newCrossCuttingData);
    }

    #region Serialization

    /// <summary>
    /// Only the three layers are serialized, at member indexes 0 to 2; Columns, Rows and the origin
    /// maps are rebuilt on load.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<CompositeData>
    {
        protected override void Configure()
        {
            RegisterMember<ExternalOverridableData>(0, "_externalData");
            RegisterMember<EmbeddedData>(1, "_embeddedData");
            RegisterMember<SparseDataStorage>(2, "_crossCuttingData");
        }

        protected override CompositeData ConstructType(IMessage message)
        {
            ExternalOverridableData externalData = message.GetMemberValue<ExternalOverridableData>(0);
            EmbeddedData embeddedData = message.GetMemberValue<EmbeddedData>(1);
            SparseDataStorage crossCuttingData = message.GetMemberValue<SparseDataStorage>(2);

            // Going through the constructor recomputes the merged dimensions and origin maps, and
            // repeats its duplicate-key logging and throwing.
            return new CompositeData(externalData, embeddedData, crossCuttingData);
        }
    }

    #endregion

    #region Private members

    /// <summary>
    /// Maps each column key to the layer that defined it; it is rebuilt whenever a new instance is
    /// constructed.
    /// </summary>
    private readonly Dictionary<DataDimensionKey, DataOrigin> _columnOriginMap;

    /// <summary>
    /// Maps each row key to the layer that defined it; it is rebuilt alongside the column map.
    /// </summary>
    private readonly Dictionary<DataDimensionKey, DataOrigin> _rowOriginMap;

    /// <summary>
    /// Holds cells whose column and row origins do not combine to a single layer; GetCell also
    /// reads keys unknown to both origin maps from here.
    /// </summary>
    private readonly SparseDataStorage _crossCuttingData;

    private readonly EmbeddedData _embeddedData;

    /// <summary>
    /// Holds the external data together with its edit layer, and is the only source of EditCount,
    /// Timestamp and edit state.
    /// </summary>
    private readonly ExternalOverridableData _externalData;
    #endregion
}
