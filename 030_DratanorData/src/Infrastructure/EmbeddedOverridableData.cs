/*
 * Holds a grid whose cells live in an embedded store sized by its column and row definitions, with
 * a sparse overlay for cells whose keys fall outside those dimensions. Every operation leaves this
 * instance unchanged and returns a new one, or returns this instance when the underlying stores
 * hand back their own references. Reads look at the overlay first and use the embedded store only
 * for keys inside its dimensions. Writes inside the dimensions go to the embedded store and drop
 * any overlay copy. ExpandWith grows the dimensions from another source and moves matching overlay
 * cells into the embedded store through TryMigrateCell.
 */
namespace Dratanor.Data.Infrastructure;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;

public sealed class EmbeddedOverridableData : IReadWritableData, IEditableData, IEquatable<EmbeddedOverridableData>
{
    /// <summary>
    /// Empty is marked migrated and UnmigratedEmpty is not; apart from that flag the two are the
    /// same.
    /// </summary>
    public static EmbeddedOverridableData Empty { get; } = new EmbeddedOverridableData(EmbeddedData.Empty, SparseDataStorage.Empty, true);
    public static EmbeddedOverridableData UnmigratedEmpty { get; } = new EmbeddedOverridableData(EmbeddedData.Empty, SparseDataStorage.Empty, false);

    private readonly EmbeddedData _embeddedData;
    private readonly SparseDataStorage _overlayData;
    /// <summary>
    /// Only the private constructor accepts this flag, and the public constructors pass true. Every
    /// method that builds a new instance through them therefore yields a migrated result, and
    /// WithMigrated depends on this.
    /// </summary>
    private readonly bool _isMigrated;

    /// <summary>
    /// Builds a grid with fresh keys from DataDimensionKey.CreateUnique and no overlay entries. For
    /// example, CreateEmpty(2, 3) gives 2 columns and 3 rows. A negative count makes
    /// Enumerable.Range throw ArgumentOutOfRangeException.
    /// </summary>
    public static EmbeddedOverridableData CreateEmpty(int columnCount, int rowCount)
    {
        var columns = Enumerable
            .Range(0, columnCount)
            .Select(_ => DataDimensionKey.CreateUnique())
            .ToImmutableArray();

        var rows = Enumerable
            .Range(0, rowCount)
            .Select(_ => DataDimensionKey.CreateUnique())
            .ToImmutableArray();

        // Both appends start from Empty, so the result is marked migrated.
        return Empty.WithAppendedColumns(columns).WithAppendedRows(rows);
    }

    public EmbeddedOverridableData(EmbeddedData embeddedData)
        : this(embeddedData, SparseDataStorage.Empty, true) { }

    public EmbeddedOverridableData(EmbeddedData embeddedData, SparseDataStorage overlayData)
        : this(embeddedData, overlayData, true) { }

    /// <summary>
    /// The only constructor that can set the migration flag; the static defaults and the serializer
    /// use it.
    /// </summary>
    private EmbeddedOverridableData(EmbeddedData embeddedData, SparseDataStorage overlayData, bool isMigrated)
    {
        _isMigrated = isMigrated;
        _embeddedData = embeddedData;
        _overlayData = overlayData;
    }

    public ImmutableArray<DataDimensionDefinition> Columns => _embeddedData.Columns;
    public ImmutableArray<DataDimensionDefinition> Rows => _embeddedData.Rows;


    /// <summary>
    /// Counts overlay entries only. A SetCell on a key inside the embedded dimensions writes to the
    /// embedded store and is not counted here or by IsCellEdited.
    /// </summary>
    public int EditCount => _overlayData.Count;

    public bool IsCellEdited(CellDataKey key) => _overlayData.Contains(key);
    public bool IsEdited() => _overlayData.Count > 0;

    /// <summary>
    /// True only when both stores are empty.
    /// </summary>
    public bool IsEmpty => _embeddedData.IsEmpty && _overlayData.IsEmpty;

    public bool IsMigrated => _isMigrated;

    public IEnumerator<KeyValuePair<CellDataKey, ContentCell>> GetOverlayDataEnumerator() => _overlayData.GetEnumerator();

    IWritableData IWritableData.ClearCell(CellDataKey key) => ClearCell(key);
    IWritableData IWritableData.SetCell(CellDataKey key, ContentCell cell) => SetCell(key, cell);

    /// <summary>
    /// Keeps the embedded store and drops all overlay entries; the result is marked migrated.
    /// </summary>
    public EmbeddedOverridableData ClearOverlayData() => new EmbeddedOverridableData(_embeddedData, SparseDataStorage.Empty);

    public EmbeddedOverridableData ClearCell(CellDataKey key)
    {
        // The key may live in either store, so both are cleared.
        var newOverlay = _overlayData.ClearCell(key);
        var newEmbedded = _embeddedData.ClearCell(key);

        // If nothing actually changed, keep this instance.
        if (ReferenceEquals(newOverlay, _overlayData) && ReferenceEquals(newEmbedded, _embeddedData))
            return this;

        return new EmbeddedOverridableData(newEmbedded, newOverlay);
    }

    public EmbeddedOverridableData SetCell(CellDataKey key, ContentCell cell)
    {
        // If the cell is in the embedded data, set it there
        if (HasEmbeddedCell(key))
        {
            var newEmbeddedData = _embeddedData.SetCell(key, cell);
            // The overlay copy is removed because TryGetCell reads the overlay first, and a
            // leftover overlay value would hide the new embedded value.
            return new EmbeddedOverridableData(newEmbeddedData, _overlayData.ClearCell(key));
        }

        // Otherwise, set it in the overlay
        var newOverlayData = _overlayData.SetCell(key, cell);
        return new EmbeddedOverridableData(_embeddedData, newOverlayData);
    }

    /// <summary>
    /// Reads the overlay only, so a value held in the embedded store gives null here.
    /// </summary>
    public ContentCell? GetCrossCuttingCell(CellDataKey key)
    {
        return _overlayData.GetCell(key);
    }

    public ContentCell GetCell(CellDataKey key)
    {
        // Falls back to ContentCell.Empty when neither store holds the key.
        return TryGetCell(key) ?? ContentCell.Empty;
    }

    public ContentCell? TryGetCell(CellDataKey key)
    {
        // Check the overlay data first
        var overlayCell = _overlayData.GetCell(key);
        if (overlayCell is not null)
            return overlayCell;

        // Check if the cell is in the embedded data
        if (!HasEmbeddedCell(key))
            return null;

        // If we have embedded data, and the cell is covered by the embedded data structure (index/header),
        // get it directly from there so we don't need to extract if not existing.
        overlayCell = _embeddedData.GetCell(key);

        // Keys outside the embedded dimensions never reach the embedded store; for them the method
        // returns null at the check above.
        return overlayCell;
    }

    /// <summary>
    /// Both the column key and the row key must appear in the current definitions. This is a linear
    /// scan of both arrays on every call.
    /// </summary>
    private bool HasEmbeddedCell(CellDataKey key)
    {
        return Columns.Any(x => x.Key == key.ColumnKey) && Rows.Any(x => x.Key == key.RowKey);
    }

    /// <summary>
    /// Returns Embedded for any key, including keys that are not in the dimensions.
    /// GetRowDataOrigin below does the same.
    /// </summary>
    public DataOrigin GetColumnDataOrigin(DataDimensionKey dataDimensionKey)
    {
        return DataOrigin.Embedded;
    }

    public DataOrigin GetRowDataOrigin(DataDimensionKey dataDimensionKey)
    {
        return DataOrigin.Embedded;
    }

    /// <summary>
    /// Hashes only the column and row definitions, which Equals also compares, so equal instances
    /// hash alike. Instances that differ only in cell contents share a hash.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.AddRange(Columns);
        hash.AddRange(Rows);
        return hash.ToHashCode();
    }

    public override bool Equals([NotNullWhen(true)] object? obj) => obj is EmbeddedOverridableData other && Equals(other);
    /// <summary>
    /// Checks dimension order first, then both stores with their own Equals, then the migration
    /// flag.
    /// </summary>
    public bool Equals(EmbeddedOverridableData? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;

        // Compare dimensions
        if (!Columns.SequenceEqual(other.Columns)) return false;
        if (!Rows.SequenceEqual(other.Rows)) return false;

        // Compare data using value equality
        if (!_embeddedData.Equals(other._embeddedData)) return false;
        if (!_overlayData.Equals(other._overlayData)) return false;

        // Compare migration state
        if (!_isMigrated.Equals(other._isMigrated)) return false;

        return true;
    }

    /// <summary>
    /// Unlike Equals, this skips the direct dimension comparison and delegates to each store's
    /// IsDataEqual, but it still compares the migration flag. It returns false for any other IData
    /// type.
    /// </summary>
    public bool IsDataEqual(IData? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not EmbeddedOverridableData o) return false;

        // Compare data using value equality
        if (!_embeddedData.IsDataEqual(o._embeddedData)) return false;
        if (!_overlayData.IsDataEqual(o._overlayData)) return false;

        // Compare migration state
        if (!_isMigrated.Equals(o._isMigrated)) return false;

        return true;
    }

    /// <summary>
    /// Reorders the embedded store to match the TabularKey order of the tabular rows and columns.
    /// The overlay is passed through unchanged, and the result is marked migrated.
    /// </summary>
    public EmbeddedOverridableData SortBy(ITabularData tabular)
    {
        var newRowOrder = tabular.Rows.Select(x => x.TabularKey).ToImmutableArray();
        var newColumnOrder = tabular.Columns.Select(x => x.TabularKey).ToImmutableArray();

        var newEmbeddedData = _embeddedData.WithColumnOrder(newColumnOrder).WithRowOrder(newRowOrder);

        return new EmbeddedOverridableData(newEmbeddedData, _overlayData);
    }

    /// <summary>
    /// Appends the other source's columns and rows that are not defined here and not excluded, then
    /// fills cells in the new dimensions. An overlay value for such a cell wins and is moved into
    /// the embedded store; otherwise the cell is copied from other. Example: here columns {A} and
    /// rows {r1}, other columns {A,B} and rows {r1,r2}, overlay holds (B,r1). B and r2 are
    /// appended. (B,r1) moves from the overlay, and (B,r2) and (A,r2) come from other. Cells in
    /// existing dimensions are not touched.
    /// </summary>
    public EmbeddedOverridableData ExpandWith(IReadableData other, Func<DataDimensionKey, bool>? isRowExcluded = null, Func<DataDimensionKey, bool>? isColumnExcluded = null)
    {
        var localColumnKeys = Columns.Select(x => x.Key).ToImmutableHashSet();
        var localRowKeys = Rows.Select(x => x.Key).ToImmutableHashSet();

        // Identify new dimensions
        var columnsToAdd = ImmutableArray.CreateBuilder<DataDimensionDefinition>();
        foreach (var col in other.Columns)
        {
            if (!localColumnKeys.Contains(col.Key))
            {
                // A null predicate, or one that returns false, keeps the column.
                if (isColumnExcluded?.Invoke(col.Key) != true)
                {
                    columnsToAdd.Add(col);
                }
            }
        }

        var rowsToAdd = ImmutableArray.CreateBuilder<DataDimensionDefinition>();
        foreach (var row in other.Rows)
        {
            if (!localRowKeys.Contains(row.Key))
            {
                if (isRowExcluded?.Invoke(row.Key) != true)
                {
                    rowsToAdd.Add(row);
                }
            }
        }

        var colsArray = columnsToAdd.ToImmutable();
        var rowsArray = rowsToAdd.ToImmutable();

        if (colsArray.Length == 0 && rowsArray.Length == 0)
        {
            // Nothing new to add, so the migration flag and both stores stay as they are.
            return this;
        }

        // Expand EmbeddedData (appends empty/new dimensions)
        var newEmbedded = _embeddedData;
        // Both appends finish before any cell is filled, so the column loop also walks the new
        // rows and the row loop walks the new columns.
        if (colsArray.Length > 0)
        {
            newEmbedded = newEmbedded.WithAppendedColumns(colsArray);
        }
        if (rowsArray.Length > 0)
        {
            newEmbedded = newEmbedded.WithAppendedRows(rowsArray);
        }

        // Expand OverlayData (handles overrides and non-embedded data)
        var newOverlay = _overlayData;

        // Copies from other are limited to keys that other actually defines.
        var otherColumnKeys = other.Columns.Select(x => x.Key).ToImmutableHashSet();
        var otherRowKeys = other.Rows.Select(x => x.Key).ToImmutableHashSet();

        // Track which cells have been migrated from overlay to embedded
        var overriddenCells = new HashSet<CellDataKey>();

        // Fill data for new columns
        foreach (var newColKeyDef in colsArray)
        {
            var newColKey = newColKeyDef.Key;

            // Check existing overlay data for this column (cross-cutting or out-of-bounds)
            foreach (var rowKeyDef in newEmbedded.Rows)
            {
                var key = new CellDataKey(newColKey, rowKeyDef.Key);
                if (overriddenCells.Contains(key)) continue;
                // The key set used above records only cells moved out of the overlay. Once moved,
                // a key is gone from the overlay, so without that record the row loop would
                // overwrite the moved value with other's cell.
                if (TryMigrateCell(ref newEmbedded, ref newOverlay, overriddenCells, key)) continue;

                // When other lacks this row and the overlay has no value, the cell stays as the
                // append left it.
                if (otherRowKeys.Contains(rowKeyDef.Key))
                {
                    var externalCell = other.GetCell(key);
                    newEmbedded = newEmbedded.SetCell(key, externalCell);
                }
            }
        }

        // Fill data for new rows
        foreach (var newRowKeyDef in rowsArray)
        {
            var newRowKey = newRowKeyDef.Key;

            // Check existing overlay data for this row (cross-cutting or out-of-bounds)
            foreach (var colKeyDef in newEmbedded.Columns) // Use ALL columns (including new ones)
            {
                // Cells that sit in both a new column and a new row were already visited by the
                // column loop. The moved ones are skipped, and the copied ones are copied again
                // with the same value from other.
                var key = new CellDataKey(colKeyDef.Key, newRowKey);

                // If we just added this cell via new columns loop, skip
                if (overriddenCells.Contains(key)) continue;
                if (TryMigrateCell(ref newEmbedded, ref newOverlay, overriddenCells, key)) continue;

                // If the column is in other.Columns, pull from other
                if (otherColumnKeys.Contains(colKeyDef.Key))
                {
                    var externalCell = other.GetCell(key);
                    newEmbedded = newEmbedded.SetCell(key, externalCell);
                }
            }
        }

        return new EmbeddedOverridableData(newEmbedded, newOverlay);
    }

    /// <summary>
    /// Moves one overlay cell into the embedded store, updating both ref arguments and recording
    /// the key. It returns false and changes nothing when the overlay has no cell for the key.
    /// </summary>
    internal static bool TryMigrateCell(ref EmbeddedData newEmbedded, ref SparseDataStorage newOverlay, HashSet<CellDataKey> overridenCells, CellDataKey cellKey)
    {
        var overlayCell = newOverlay.GetCell(cellKey);
        if (overlayCell is null)
        {
            return false;
        }

        overridenCells.Add(cellKey);
        newEmbedded = newEmbedded.SetCell(cellKey, overlayCell);
        newOverlay = newOverlay.ClearCell(cellKey);

        return true;
    }

    #region Dimension Structural Operations

    /// <summary>
    /// Inserting and appending change only the embedded store, and the overlay is kept as is. The
    /// same holds for the three methods that follow.
    /// </summary>
    public EmbeddedOverridableData WithInsertedColumns(ImmutableArray<DataDimensionKey> insertPoints, bool isAfter, ImmutableArray<DataDimensionKey> dataKeys)
    {
        var newEmbedded = _embeddedData.WithInsertedColumns(insertPoints, isAfter, dataKeys);
        if (ReferenceEquals(newEmbedded, _embeddedData)) return this;

        return new EmbeddedOverridableData(newEmbedded, _overlayData);
    }

    public EmbeddedOverridableData WithInsertedRows(ImmutableArray<DataDimensionKey> insertPoints, bool isAfter, ImmutableArray<DataDimensionKey> dataKeys)
    {
        var newEmbedded = _embeddedData.WithInsertedRows(insertPoints, isAfter, dataKeys);
        if (ReferenceEquals(newEmbedded, _embeddedData)) return this;

        return new EmbeddedOverridableData(newEmbedded, _overlayData);
    }

    public EmbeddedOverridableData WithAppendedColumns(ImmutableArray<DataDimensionKey> dataKeys)
    {
        var newEmbedded = _embeddedData.WithAppendedColumns(dataKeys);
        if (ReferenceEquals(newEmbedded, _embeddedData)) return this;

        return new EmbeddedOverridableData(newEmbedded, _overlayData);
    }

    public EmbeddedOverridableData WithAppendedRows(ImmutableArray<DataDimensionKey> dataKeys)
    {
        var newEmbedded = _embeddedData.WithAppendedRows(dataKeys);
        if (ReferenceEquals(newEmbedded, _embeddedData)) return this;

        return new EmbeddedOverridableData(newEmbedded, _overlayData);
    }

    /// <summary>
    /// Removal runs on both stores so that overlay entries for the removed dimension go as well.
    /// The plural and row variants below follow the same pattern.
    /// </summary>
    public EmbeddedOverridableData WithRemovedColumn(DataDimensionKey key)
    {
        var newEmbedded = _embeddedData.WithRemovedColumn(key);
        var newOverlay = _overlayData.WithRemovedColumn(key);

        if (ReferenceEquals(_embeddedData, newEmbedded) && ReferenceEquals(_overlayData, newOverlay)) return this;

        return new EmbeddedOverridableData(newEmbedded, newOverlay);
    }

    public EmbeddedOverridableData WithRemovedColumns(ImmutableArray<DataDimensionKey> keys)
    {
        var newEmbedded = _embeddedData.WithRemovedColumns(keys);
        var newOverlay = _overlayData.WithRemovedColumns(keys);

        if (ReferenceEquals(_embeddedData, newEmbedded) && ReferenceEquals(_overlayData, newOverlay)) return this;

        return new EmbeddedOverridableData(newEmbedded, newOverlay);
    }

    public EmbeddedOverridableData WithRemovedRow(DataDimensionKey key)
    {
        var newEmbedded = _embeddedData.WithRemovedRow(key);
        var newOverlay = _overlayData.WithRemovedRow(key);

        if (ReferenceEquals(_embeddedData, newEmbedded) && ReferenceEquals(_overlayData, newOverlay)) return this;

        return new EmbeddedOverridableData(newEmbedded, newOverlay);
    }

    public EmbeddedOverridableData WithRemovedRows(ImmutableArray<DataDimensionKey> keys)
    {
        var newEmbedded = _embeddedData.WithRemovedRows(keys);
        var newOverlay = _overlayData.WithRemovedRows(keys);

        if (ReferenceEquals(_embeddedData, newEmbedded) && ReferenceEquals(_overlayData, newOverlay)) return this;

        return new EmbeddedOverridableData(newEmbedded, newOverlay);
    }

    /// <summary>
    /// Rebuilding through the two-argument constructor is what sets the flag to true.
    /// </summary>
    public EmbeddedOverridableData WithMigrated()
    {
        if (_isMigrated) return this;

        return new EmbeddedOverridableData(_embeddedData, _overlayData);
    }

    #endregion

    #region Serialization

    /// <summary>
    /// Members 0 and 1 must be present; member 2, the migration flag, is optional.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<EmbeddedOverridableData>
    {
        protected override void Configure()
        {
            RegisterMember<EmbeddedData>(0, "_embeddedData", InitMode.Required);
            RegisterMember<SparseDataStorage>(1, "_overlayData", InitMode.Required);
            RegisterMember<bool>(2, "_isMigrated");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // A message without member 2 gets false, so that data loads as unmigrated until
            // WithMigrated is called.
            message.SetMigrationDefaultValue(2, false);
        }

        protected override EmbeddedOverridableData ConstructType(IMessage message)
        {
            var embeddedData = message.GetMemberValue<EmbeddedData>(0);
            var overlayData = message.GetMemberValue<SparseDataStorage>(1);
            var isMigrated = message.GetMemberValue<bool>(2);
            // Uses the private constructor so the stored flag is kept rather than forced to true.
            return new EmbeddedOverridableData(embeddedData, overlayData, isMigrated);
        }
    }

    #endregion
}
