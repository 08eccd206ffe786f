/*
 * Layers a sparse edit store over an ExternalData snapshot. A read returns the edited cell when
 * one exists and otherwise the external cell, and writes and clears touch only the edit layer.
 * Dimensions, timestamp and data origin all come from the external side, so edits never add
 * columns or rows. WithExternalData swaps the snapshot and prunes the edit layer against the new
 * snapshot's dimension keys.
 */
namespace Dratanor.Data.Infrastructure;

using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

public sealed class ExternalOverridableData : IData, ITimestampData, IReadWritableData, IEditableData, IEquatable<ExternalOverridableData>
{
    /// <summary>
    /// Sparse edits keyed by cell; they take priority over the external cells in GetCell.
    /// </summary>
    private readonly SparseDataStorage _editLayer;
    private readonly ExternalData _externalData;

    public ExternalOverridableData(ExternalData externalData)
        : this(externalData, SparseDataStorage.Empty) { }

    public ExternalOverridableData(ExternalData externalData, SparseDataStorage editLayer)
    {
        _externalData = externalData;
        _editLayer = editLayer;
    }

    public ExternalData ExternalData => _externalData;
    public SparseDataStorage EditLayer => _editLayer;

    public int EditCount => _editLayer.Count;
    public ImmutableArray<DataDimensionDefinition> Columns => _externalData.Columns;
    public ImmutableArray<DataDimensionDefinition> Rows => _externalData.Rows;

    public DateTime Timestamp => _externalData.Timestamp;


    IWritableData IWritableData.ClearCell(CellDataKey key) => ClearCell(key);

    /// <summary>
    /// Puts column keys and row keys into one set, which is the form PruneToMatch receives in
    /// WithExternalData. It throws ArgumentNullException on null input.
    /// </summary>
    private static HashSet<DataDimensionKey> CreateCombinedKeyHashSet(ExternalData external)
    {
        if (external is null) throw new ArgumentNullException(nameof(external));

        var combinedKeys = new HashSet<DataDimensionKey>();
        AddRange(combinedKeys, external.Columns);
        AddRange(combinedKeys, external.Rows);
        return combinedKeys;
    }

    /// <summary>
    /// Adds each definition's key; the set ignores keys that are already present.
    /// </summary>
    internal static void AddRange(HashSet<DataDimensionKey> source, ImmutableArray<DataDimensionDefinition> list)
    {
        for (var i = 0; i < list.Length; i++)
        {
            source.Add(list[i].Key);
        }
    }

    IWritableData IWritableData.SetCell(CellDataKey key, ContentCell cell) => SetCell(key, cell);

    /// <summary>
    /// Removes only the edit, so the external value for the key shows through again.
    /// </summary>
    public ExternalOverridableData ClearCell(CellDataKey key)
    {
        var newEditLayer = _editLayer.ClearCell(key);

        if (ReferenceEquals(newEditLayer, _editLayer)) return this;

        return new ExternalOverridableData(_externalData, newEditLayer);
    }

    public bool Equals(ExternalOverridableData? other)
    {
        if (ReferenceEquals(this, other)) return true;
        // Equal only when the external snapshots are equal, timestamp included, and the edit
        // layers are equal.
        return other is not null && ExternalData.Equals(other.ExternalData) && _editLayer.Equals(other._editLayer);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as ExternalOverridableData);
    }

    public ContentCell GetCell(CellDataKey key)
    {
        return _editLayer.GetCell(key) ?? _externalData.GetCell(key);
    }

    public DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey)
    {
        return DataOrigin.External;
    }

    /// <summary>
    /// Hashes the external timestamp only, which Equals also requires to match.
    /// </summary>
    public override int GetHashCode()
    {
        return ExternalData.Timestamp.GetHashCode();
    }

    public DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey)
    {
        return DataOrigin.External;
    }

    public bool IsCellEdited(CellDataKey key) => _editLayer.Contains(key);

    /// <summary>
    /// Compares external content under ContentConfig.All, plus the edit layers. It returns false
    /// for any other IData type.
    /// </summary>
    public bool IsDataEqual(IData? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not ExternalOverridableData o) return false;

        return o.ExternalData.IsDataEqual(ExternalData, ContentConfig.All)
            && o._editLayer.IsDataEqual(_editLayer);
    }

    public bool IsEdited() => _editLayer.Count > 0;

    /// <summary>
    /// Every write goes to the edit layer; the external snapshot is never modified.
    /// </summary>
    public ExternalOverridableData SetCell(CellDataKey key, ContentCell cell)
    {
        var newEditLayer = _editLayer.SetCell(key, cell);

        if (ReferenceEquals(newEditLayer, _editLayer)) return this;

        return new ExternalOverridableData(_externalData, newEditLayer);
    }

    /// <summary>
    /// Replaces the underlying external data, pruning any edits that are no longer
    /// backed by the new external data.
    /// </summary>
    public ExternalOverridableData WithExternalData(ExternalData externalData)
    {
        if (externalData is null) throw new ArgumentNullException(nameof(externalData));
        // Passing the same snapshot back keeps every edit and returns this instance.
        if (ReferenceEquals(externalData, _externalData)) return this;

        var combinedKeys = CreateCombinedKeyHashSet(externalData);

        // Drops edits that the new snapshot's keys no longer cover, as checked by PruneToMatch.
        var newEditLayer = _editLayer.PruneToMatch(combinedKeys);

        return new ExternalOverridableData(externalData, newEditLayer);
    }

    #region Serialization

    public sealed class Serializer : CompositeSerializer<ExternalOverridableData>
    {
        protected override void Configure()
        {
            // Only the snapshot and the edit layer are serialized, under members 0 and 1.
            SkipConstructor = true;
            RegisterMember<ExternalData>(0, "_externalData");
            RegisterMember<SparseDataStorage>(1, "_editLayer");
        }
    }

    #endregion
}
