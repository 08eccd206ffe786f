/*
 * Immutable sparse map from cell keys (a column key plus a row key) to cell content. Each change
 * method returns a new instance, or the same instance when nothing would change, so callers can
 * spot no-op edits by reference and the ReferenceEquals shortcuts in Equals and IsDataEqual
 * succeed more often. Equals compares cells with their own Equals, while IsDataEqual compares them
 * with ContentConfig.All.
 */
using System.Collections;
using System.Collections.Immutable;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

[Stability(Stability.Stable)]
public sealed class SparseDataStorage : IDataEquatable<SparseDataStorage>, IEnumerable<KeyValuePair<CellDataKey, ContentCell>>
{
    public static readonly SparseDataStorage Empty = new(ImmutableDictionary<CellDataKey, ContentCell>.Empty);

    /// <summary>
    /// Merges two storages, and on a key present in both the right cell wins; left {A: 1, B: 2} and
    /// right {B: 3} give {A: 1, B: 3}.
    /// </summary>
    public static SparseDataStorage Combine(SparseDataStorage left, SparseDataStorage right) =>
        new(left._cells.SetItems(right._cells));

    private readonly ImmutableDictionary<CellDataKey, ContentCell> _cells;

    public SparseDataStorage(ImmutableDictionary<CellDataKey, ContentCell> cells)
    {
        _cells = cells;
    }

    public int Count => _cells.Count;

    public bool IsEmpty => _cells.IsEmpty;

    /// <summary>
    /// Returning this for an absent key avoids allocating an identical copy.
    /// </summary>
    public SparseDataStorage ClearCell(CellDataKey key)
    {
        if (!_cells.ContainsKey(key))
        {
            return this;
        }

        return new SparseDataStorage(_cells.Remove(key));
    }

    public bool Contains(CellDataKey key) => _cells.ContainsKey(key);

    public bool Equals(SparseDataStorage? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return other is not null && _cells.IsSequenceEqual(other._cells);
    }

    public override bool Equals(object? obj) => obj is SparseDataStorage instance && Equals(instance);

    /// <summary>
    /// For an absent key this yields the default of ContentCell rather than throwing.
    /// </summary>
    public ContentCell GetCell(CellDataKey key) => _cells.GetValueOrDefault(key);

    /// <summary>
    /// Only the cell count feeds the hash, which stays consistent with Equals because equal
    /// storages always hold the same number of cells.
    /// </summary>
    public override int GetHashCode() => _cells.Count;

    public bool IsDataEqual(SparseDataStorage? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // Cell values are matched by key, so insertion order does not matter.
        return other._cells.IsSequenceDataEqual(_cells, ContentConfig.All);
    }

    /// <summary>
    ///     Return a new instance with all keys not present in keepKeys removed.
    /// </summary>
    public SparseDataStorage PruneToMatch(HashSet<DataDimensionKey> keysToKeep)
    {
        static ImmutableDictionary<CellDataKey, ContentCell> PruneKeys(
            ImmutableDictionary<CellDataKey, ContentCell> input,
            HashSet<DataDimensionKey> toKeep)
        {
            ImmutableDictionary<CellDataKey, ContentCell>.Builder builder = ImmutableDictionary.CreateBuilder<CellDataKey, ContentCell>();
            foreach (KeyValuePair<CellDataKey, ContentCell> entry in input)
            {
                CellDataKey key = entry.Key;

                // A cell survives only if both its column key and its row key are kept; with keys
                // {C1, R1}, cell (C1, R2) is dropped.
                if (toKeep.Contains(key.ColumnKey) && toKeep.Contains(key.RowKey))
                {
                    builder.Add(key, entry.Value);
                }
            }

            return builder.ToImmutable();
        }

        static bool HasOnlyExistingKeys(
            ImmutableDictionary<CellDataKey, ContentCell> input,
            HashSet<DataDimensionKey> toKeep)
        {
            foreach (CellDataKey key in input.Keys)
            {
                if (!toKeep.Contains(key.ColumnKey) ||
                    !toKeep.Contains(key.RowKey))
                {
                    return false;
                }
            }

            return true;
        }

        // These checks return this whenever no entry would be dropped, so pruning allocates only
        // when at least one cell lies outside the kept keys.
        if (_cells.IsEmpty)
        {
            return this;
        }

        if (HasOnlyExistingKeys(_cells, keysToKeep))
        {
            return this;
        }

        return new SparseDataStorage(PruneKeys(_cells, keysToKeep));
    }

    internal SparseDataStorage SetCell(CellDataKey key, ContentCell value)
    {
        if (value is null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // Writing a cell whose content is data-equal under ContentConfig.All to the stored one
        // keeps this instance.
        if (_cells.TryGetValue(key, out ContentCell current) && current.IsDataEqual(value, ContentConfig.All))
        {
            return this;
        }

        return new SparseDataStorage(_cells.SetItem(key, value));
    }

    internal SparseDataStorage WithRemovedColumn(DataDimensionKey key)
    {
        // Filtering and then comparing counts shows whether anything was removed; an unchanged
        // count means no cell used that column, so this is returned. The row and multi-key
        // variants below follow the same pattern.
        ImmutableDictionary<CellDataKey, ContentCell> entries = _cells.Where(x => x.Key.ColumnKey != key).ToImmutableDictionary();
        if (entries.Count == _cells.Count)
        {
            return this;
        }

        return new SparseDataStorage(entries);
    }

    internal SparseDataStorage WithRemovedColumns(ImmutableArray<DataDimensionKey> keys)
    {
        ImmutableDictionary<CellDataKey, ContentCell> entries = _cells.Where(x => !keys.Contains(x.Key.ColumnKey)).ToImmutableDictionary();
        if (entries.Count == _cells.Count)
        {
            return this;
        }

        return new SparseDataStorage(entries);
    }

    internal SparseDataStorage WithRemovedRow(DataDimensionKey key)
    {
        ImmutableDictionary<CellDataKey, ContentCell> entries = _cells.Where(x => x.Key.RowKey != key).ToImmutableDictionary();
        if (entries.Count == _cells.Count)
        {
            return this;
        }

        return new SparseDataStorage(entries);
    }

    internal SparseDataStorage WithRemovedRows(ImmutableArray<DataDimensionKey> keys)
    {
        ImmutableDictionary<CellDataKey, ContentCell> entries = _cells.Where(x => !keys.Contains(x.Key.RowKey)).ToImmutableDictionary();
        if (entries.Count == _cells.Count)
        {
            return this;
        }

        return new SparseDataStorage(entries);
    }

    public IEnumerator<KeyValuePair<CellDataKey, ContentCell>> GetEnumerator()
    {
        return ((IEnumerable<KeyValuePair<CellDataKey, ContentCell>>)_cells).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public sealed class Serializer : CompositeSerializer<SparseDataStorage>
    {
        protected override void Configure()
        {
            // Only the _cells dictionary is registered, as member 0; with SkipConstructor set,
            // reading an instance does not go through the constructor.
            SkipConstructor = true;
            RegisterMember<ImmutableDictionary<CellDataKey, ContentCell>>(0, "_cells");
        }
    }
}
