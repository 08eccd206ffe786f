/*
 * Holds a grid of content cells as an immutable value and writes and reads it in a versioned
 * binary layout. DenseDataStorage keeps an ordered column list, an ordered row list and a cell
 * dictionary keyed by column and row key; each edit method builds a new instance from these, or
 * returns the same instance when it finds nothing to change. The nested Serializer converts a
 * storage through DenseDataSerializationFormatConverter, then writes a version byte and
 * fixed-order sections: dimensions, custom data, numeric data, colors, border styles, fonts, text
 * styles, interior styles, number formats and formulas. Reading walks the same sections, skipping
 * or defaulting those that older versions lack, and defers building the storage inside a
 * DelayedMetaObject. Configure must run before any read or write that needs the resolved
 * dimension, text or number-format serializers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.InteropServices;
using Dratanor.Data.Infrastructure.DataLayers;
using DenseData = Dratanor.Data.Infrastructure.DataLayers.DenseData;
using Dratanor.Elements.Text;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Serialization;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// Cells are keyed by column and row key, not by position, so reordering or inserting dimensions
/// moves cells without touching the cell dictionary. Only cells that were set are stored; reading
/// any other key yields ContentCell.Empty.
/// </summary>
public sealed class DenseDataStorage : IDataEquatable<DenseDataStorage, ContentConfig>, IEquatable<DenseDataStorage>
{
    /// <summary>
    /// Sparse cell map shared between instances: the reorder, append and insert methods pass it on
    /// as is, and only the remove methods build a filtered copy.
    /// </summary>
    readonly ImmutableDictionary<CellDataKey, ContentCell> _cells;

    /// <summary>
    /// Stores the three collections as given, with no check that each cell key names an existing
    /// column and row.
    /// </summary>
    public DenseDataStorage(
        ImmutableArray<DataDimensionDefinition> columns,
        ImmutableArray<DataDimensionDefinition> rows,
        ImmutableDictionary<CellDataKey, ContentCell> cells)
    {
        Columns = columns;
        Rows = rows;
        _cells = cells;
    }

    public ImmutableArray<DataDimensionDefinition> Columns { get; }

    public ImmutableArray<DataDimensionDefinition> Rows { get; }

    /// <summary>
    /// Shared instance with no columns, rows or cells, for which IsEmpty is true.
    /// </summary>
    public static readonly DenseDataStorage Empty = new(
        ImmutableArray<DataDimensionDefinition>.Empty,
        ImmutableArray<DataDimensionDefinition>.Empty,
        ImmutableDictionary.CreateRangeWithOverwrite<CellDataKey, ContentCell>([])
    );

    /// <summary>
    /// True only when all three collections are empty, so a storage with dimensions but no cells,
    /// or cells but no dimensions, is not empty.
    /// </summary>
    public bool IsEmpty => Columns.Length == 0 && Rows.Length == 0 && _cells.IsEmpty;

    /// <summary>
    /// Builds a new order by taking the keys of newOrder first, then every dimension of current not
    /// yet taken, in its original relative order. Example: current [A, B, C, D] with newOrder [C,
    /// A] gives [C, A, B, D]; an empty newOrder returns current's order unchanged.
    /// </summary>
    public static ImmutableArray<DataDimensionDefinition> RearrangeDimensions(
        ImmutableArray<DataDimensionDefinition> current,
        IEnumerable<DataDimensionKey> newOrder)
    {
        var builder = ImmutableArray.CreateBuilder<DataDimensionDefinition>(current.Length);
        // Tracks which keys were placed by newOrder so the second loop can append only the
        // untouched dimensions.
        var hasDone = new HashSet<DataDimensionKey>();
        foreach (var key in newOrder)
        {
            // A key in newOrder that current lacks throws ArgumentException, so the result holds
            // only dimensions that current already had.
            var column =
                current.FirstOrDefault(x => x.Key == key) ??
                throw new ArgumentException($"The key '{key}' was not found in the current list", nameof(newOrder));

            builder.Add(column);
            hasDone.Add(key);
        }

        // Leftover dimensions keep their original relative order after the requested ones.
        foreach (var remainder in current)
        {
            if (!hasDone.Contains(remainder.Key))
            {
                builder.Add(remainder);
            }
        }

        return builder.ToImmutable();
    }

    /// <summary>
    /// Adds the new dimensions at the end; the cell dictionary is unaffected because cells are
    /// keyed by dimension key.
    /// </summary>
    static ImmutableArray<DataDimensionDefinition> AppendDimensions(
        ImmutableArray<DataDimensionDefinition> current,
        ImmutableArray<DataDimensionDefinition> dimensions)
    {
        // An empty insertion is rejected rather than treated as a no-op.
        if (dimensions.Length == 0)
        {
            throw new ArgumentException("Must have at least one data key to insert");
        }

        return current.AddRange(dimensions);
    }

    /// <summary>
    /// Inserts dimensions[i] before or after the dimension keyed insertionPoints[i], so
    /// insertionPoints needs at least as many entries as dimensions. A point whose key is not in
    /// the list makes the dimension go at the end, through IndexOf.
    /// </summary>
    static ImmutableArray<DataDimensionDefinition> InsertDimensions(
        ImmutableArray<DataDimensionDefinition> current,
        ImmutableArray<DataDimensionKey> insertionPoints,
        ImmutableArray<DataDimensionDefinition> dimensions,
        bool insertAfter = false)
    {
        // Empty input throws, matching AppendDimensions.
        if (dimensions.Length == 0)
        {
            throw new ArgumentException("Must have at least one data key to insert");
        }

        // Single-dimension path inserts straight into the immutable array without making a
        // builder.
        if (dimensions.Length == 1)
        {
            var dimension = dimensions[0];
            var point = insertionPoints[0];
            var index = IndexOf(current, point, insertAfter);

            return current.Insert(index, dimension);
        }
        else
        {
            // Works on a builder so each insertion sees the effects of the ones before it.
            var builder = current.ToBuilder();

            for (var i = 0; i < dimensions.Length; i++)
            {
                var dimension = dimensions[i];
                var point = insertionPoints[i];
                // The index is looked up again after each insertion, so later points resolve
                // against the grown list. Example: [A, B] with X and Y both inserted after A: X
                // goes to index 1 giving [A, X, B], then A is still at 0 so Y goes to index 1
                // giving [A, Y, X, B].
                var index = IndexOf(builder.ToImmutable(), point, insertAfter);

                builder.Insert(index, dimension);
            }

            return builder.ToImmutable();
        }
    }

    /// <summary>
    /// Returns the position to insert at for a given anchor key: the anchor's index when inserting
    /// before it, the index plus one when inserting after it. Only the first dimension with a
    /// matching key counts.
    /// </summary>
    internal static int IndexOf(ImmutableArray<DataDimensionDefinition> current, DataDimensionKey key, bool insertAfter)
    {
        for (var i = 0; i < current.Length; i++)
        {
            if (current[i].Key == key)
            {
                // Example: in [A, B, C] with key B this gives 1 before or 2 after.
                return insertAfter ? i + 1 : i;
            }
        }

        // An anchor that is not found yields the list length, which makes Insert append at the
        // end.
        return current.Length;
    }

    /// <summary>
    /// Looks the key up in the sparse map; a missing key gives ContentCell.Empty, so callers cannot
    /// tell an unset cell from one stored as empty.
    /// </summary>
    public ContentCell GetCell(CellDataKey key)
    {
        if (_cells.TryGetValue(key, out var value))
        {
            return value;
        }

        return ContentCell.Empty;
    }

    /// <summary>
    /// Hands out the immutable dictionary itself; callers get no way to change this storage through
    /// it.
    /// </summary>
    public ImmutableDictionary<CellDataKey, ContentCell> GetCells()
    {
        return _cells;
    }

    /// <summary>
    /// Returns a storage with the cell replaced or added. A null value throws ArgumentNullException
    /// before any lookup.
    /// </summary>
    public DenseDataStorage SetCell(CellDataKey key, ContentCell value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // When the stored cell already matches the new one under ContentConfig.All, the same
        // instance is returned, which lets callers detect no change by reference.
        if (_cells.TryGetValue(key, out var oldValue) && oldValue.IsDataEqual(value, ContentConfig.All))
        {
            // The cell values are equal, there is not need to set the cell again
            return this;
        }

        var newCells = _cells.SetItem(key, value);

        return new DenseDataStorage(Columns, Rows, newCells);
    }

    /// <summary>
    /// Builds a fresh dictionary in which every stored cell has its formula set to null through
    /// WithFormula; columns and rows are carried over as they are.
    /// </summary>
    public DenseDataStorage ClearAllFormulas()
    {
        var builder = ImmutableDictionary.CreateBuilder<CellDataKey, ContentCell>();
        var hasChanges = false;

        foreach (var item in _cells)
        {
            builder[item.Key] = item.Value.WithFormula(null);
            hasChanges = true;
        }

        // With no stored cells the loop adds nothing, and the same instance is returned.
        if (!hasChanges)
        {
            return this;
        }

        return new DenseDataStorage(Columns, Rows, builder.ToImmutable());
    }

    /// <summary>
    /// Hashes only the dimension counts. Storages that are equal under Equals always have the same
    /// counts, so the hash stays consistent with Equals, though storages with the same shape share
    /// a hash.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Columns.Length, Rows.Length);
    }

    /// <summary>
    /// Structural equality: columns and rows must match element by element in order, and the cell
    /// dictionaries must match through IsSequenceEqual.
    /// </summary>
    public bool Equals(DenseDataStorage? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return other != null
               && Columns.SequenceEqual(other.Columns)
               && Rows.SequenceEqual(other.Rows)
               && _cells.IsSequenceEqual(other._cells);
    }

    public override bool Equals(object? obj)
    {
        return obj is DenseDataStorage cs && Equals(cs);
    }

    /// <summary>
    /// Data comparison under a ContentConfig, looser than Equals: dimensions are compared with
    /// IsSequenceDataEqual and cells with ContentCell.IsDataEqual.
    /// </summary>
    public bool IsDataEqual(DenseDataStorage? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other == null)
        {
            return false;
        }

        // The cheap length checks run first so mismatched shapes fail before any per-element
        // comparison.
        if (Columns.Length != other.Columns.Length
            || Rows.Length != other.Rows.Length
            || !Columns.IsSequenceDataEqual(other.Columns) || !Rows.IsSequenceDataEqual(other.Rows))
        {
            return false;
        }

        // Visits every column and row pair of this grid in order and stops at the first cell that
        // differs. Cells are read through GetCell, so a missing cell compares as
        // ContentCell.Empty, and stored cells whose keys lie outside the column and row lists are
        // never compared.
        foreach (var column in Columns)
        {
            foreach (var row in Rows)
            {
                var key = new CellDataKey(column.Key, row.Key);
                var thisValue = GetCell(key);
                var thatValue = other.GetCell(key);

                if (!thisValue.IsDataEqual(thatValue, config))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Appends columns and reuses the cell map, since existing cells keep their keys; an empty
    /// array throws through AppendDimensions.
    /// </summary>
    public DenseDataStorage WithAppendedColumns(ImmutableArray<DataDimensionDefinition> dimensions)
    {
        var columns = AppendDimensions(Columns, dimensions);

        return new DenseDataStorage(columns, Rows, _cells);
    }

    /// <summary>
    /// Same as WithAppendedColumns, applied to the row list.
    /// </summary>
    public DenseDataStorage WithAppendedRows(ImmutableArray<DataDimensionDefinition> dimensions)
    {
        var rows = AppendDimensions(Rows, dimensions);

        return new DenseDataStorage(Columns, rows, _cells);
    }

    /// <summary>
    /// Moves the listed column keys to the front in the given order; an unknown key throws through
    /// RearrangeDimensions. Cells follow their keys, so the cell map is reused.
    /// </summary>
    public DenseDataStorage WithColumnOrder(IEnumerable<DataDimensionKey> dimensions)
    {
        var newOrder = RearrangeDimensions(Columns, dimensions);
        return new DenseDataStorage(newOrder, Rows, _cells);
    }

    /// <summary>
    /// Row counterpart of WithColumnOrder, with the same ordering and exception rules.
    /// </summary>
    public DenseDataStorage WithRowOrder(IEnumerable<DataDimensionKey> dimensions)
    {
        var newOrder = RearrangeDimensions(Rows, dimensions);
        return new DenseDataStorage(Columns, newOrder, _cells);
    }


    /// <summary>
    /// Pairs each new column with the anchor key at the same index in insertPoints; isAfter chooses
    /// whether it lands after or before the anchor.
    /// </summary>
    public DenseDataStorage WithInsertedColumns(ImmutableArray<DataDimensionKey> insertPoints, bool isAfter,
        ImmutableArray<DataDimensionDefinition> dimensions)
    {
        var columns = InsertDimensions(Columns, insertPoints, dimensions, isAfter);
        return new DenseDataStorage(columns, Rows, _cells);
    }

    /// <summary>
    /// Row counterpart of WithInsertedColumns.
    /// </summary>
    public DenseDataStorage WithInsertedRows(ImmutableArray<DataDimensionKey> insertPoints, bool isAfter,
        ImmutableArray<DataDimensionDefinition> dimensions)
    {
        var rows = InsertDimensions(Rows, insertPoints, dimensions, isAfter);
        return new DenseDataStorage(Columns, rows, _cells);
    }

    /// <summary>
    /// Removes every column with the key and then drops the cells in that column.
    /// </summary>
    public DenseDataStorage WithRemovedColumn(DataDimensionKey dataKey)
    {
        var newColumns = Columns.RemoveAll(x => x.Key == dataKey);
        // Equal lengths mean no column matched, so the same instance is returned without filtering
        // cells.
        if (newColumns.Length == Columns.Length)
        {
            return this;
        }

        // Filtering rebuilds the dictionary from scratch, which costs time in proportion to the
        // number of stored cells.
        var newCells =
            _cells.Where(x => x.Key.ColumnKey != dataKey)
                .ToImmutableDictionary();

        return new DenseDataStorage(newColumns, Rows, newCells);
    }

    /// <summary>
    /// Removes all columns whose keys appear in dataKeys. ImmutableArray.Contains scans the array,
    /// so each check costs time in proportion to dataKeys.Length.
    /// </summary>
    public DenseDataStorage WithRemovedColumns(ImmutableArray<DataDimensionKey> dataKeys)
    {
        var newColumns = Columns
            .Where(x => !dataKeys.Contains(x.Key))
            .ToImmutableArray();
        // No column matched, so the instance is returned unchanged and its cells are left as they
        // are.
        if (newColumns.Length == Columns.Length)
        {
            return this;
        }

        var newCells =
            _cells.Where(x => !dataKeys.Contains(x.Key.ColumnKey))
                .ToImmutableDictionary();

        return new DenseDataStorage(newColumns, Rows, newCells);
    }

    /// <summary>
    /// Same as the array overload, but membership checks go through the hash set, which suits large
    /// key sets.
    /// </summary>
    public DenseDataStorage WithRemovedColumns(ImmutableHashSet<DataDimensionKey> dataKeys)
    {
        var newColumns = Columns
            .Where(x => !dataKeys.Contains(x.Key))
            .ToImmutableArray();
        if (newColumns.Length == Columns.Length)
        {
            return this;
        }

        var newCells =
            _cells.Where(x => !dataKeys.Contains(x.Key.ColumnKey))
                .ToImmutableDictionary();

        return new DenseDataStorage(newColumns, Rows, newCells);
    }

    /// <summary>
    /// Row counterpart of WithRemovedColumn: removes matching rows and the cells keyed by that row.
    /// </summary>
    public DenseDataStorage WithRemovedRow(DataDimensionKey dataKey)
    {
        var newRows = Rows.RemoveAll(x => x.Key == dataKey);
        // No row matched, so the same instance is returned.
        if (newRows.Length == Rows.Length)
        {
            return this;
        }

        var newCells =
            _cells.Where(x => x.Key.RowKey != dataKey)
                .ToImmutableDictionary();

        return new DenseDataStorage(Columns, newRows, newCells);
    }

    /// <summary>
    /// Removes every row whose key is in dataKeys, using a linear scan of the array for each check.
    /// </summary>
    public DenseDataStorage WithRemovedRows(ImmutableArray<DataDimensionKey> dataKeys)
    {
        var newRows = Rows
            .Where(x => !dataKeys.Contains(x.Key))
            .ToImmutableArray();
        if (newRows.Length == Rows.Length)
        {
            return this;
        }

        var newCells =
            _cells.Where(x => !dataKeys.Contains(x.Key.RowKey))
                .ToImmutableDictionary();

        return new DenseDataStorage(Columns, newRows, newCells);
    }

    /// <summary>
    /// Hash-set overload of WithRemovedRows with the same rules.
    /// </summary>
    public DenseDataStorage WithRemovedRows(ImmutableHashSet<DataDimensionKey> dataKeys)
    {
        var newRows = Rows
            .Where(x => !dataKeys.Contains(x.Key))
            .ToImmutableArray();
        if (newRows.Length == Rows.Length)
        {
            return this;
        }

        var newCells =
            _cells.Where(x => !dataKeys.Contains(x.Key.RowKey))
                .ToImmutableDictionary();

        return new DenseDataStorage(Columns, newRows, newCells);
    }

    /// <summary>
    /// Binary serializer for DenseDataStorage. Writing always produces the V4 layout; reading
    /// accepts V4 and earlier and rejects newer versions. Each section is written as an Int32 count
    /// followed by its records, and read back in the same order.
    /// </summary>
    public sealed class Serializer : Serialization.ISerializer<DenseDataStorage>, Serialization.IConfigurableSerializer
    {
        // Used to convert a byte budget into an entry count.
        static readonly int s_presetRecordBudgetBytes = 4 * IntPtr.Size;

        // Used to convert the byte budget into an approximate ceiling on entry count.
        static readonly int s_borderStyleBudgetBytes = 2 * IntPtr.Size + sizeof(double) + sizeof(double);

        /// <summary>
        /// Tags written as single bytes ahead of custom data and number format payloads. Their
        /// values are part of the stored format, so changing them would stop existing data from
        /// reading correctly.
        /// </summary>
        const byte c_customType_Blank = 0;
        const byte c_customType_BooleanFalse = 1;
        const byte c_customType_BooleanTrue = 2;
        const byte c_customType_Text = 3;
        const byte c_customType_ComplexText = 4;
        const byte c_numberFormat_DateTime = 0;
        const byte c_numberFormat_NumberInvariant = 1;
        const byte c_numberFormat_Composite = 2;


        /// <summary>
        /// Set by Configure once the four nested serializers are resolved; later Configure calls
        /// return at once.
        /// </summary>
        public bool IsConfigured { get; private set; }
        public Serialization.WireType WireType => Serialization.WireType.Object;

        /// <summary>
        /// Font size is written as a plain double, with NaN standing for an unset size.
        /// </summary>
        static double ToFontSizeWireFormat(double? fontSize)
        {
            return fontSize == null
                ? double.NaN
                : fontSize.Value;
        }

        /// <summary>
        /// Any NaN read back becomes null, so an explicit NaN font size cannot be told apart from
        /// an unset one.
        /// </summary>
        static double? FromFontSizeWireFormat(double value)
        {
            return value.IsNaN()
                ? null
                : value;
        }

        /// <summary>
        /// Maps a font color to a wire integer: high-contrast becomes 0 and a palette color becomes
        /// 8 plus its index, leaving 1 to 7 unused; null, and any other definition type, is stored
        /// as a null pointer. The value then gets the index-pointer shift of one.
        /// </summary>
        static int ToForegroundColorWireFormat(IFontColorDefinition? fontColorDefinition)
        {
            var value = fontColorDefinition switch
            {
                HighContrastFontColorDefinition => 0,
                FontColorDefinition v => 8 + v.ForegroundColorIndex,
                _ => (int?)null
            };

            return ToIndexPointerWireFormat(value);
        }

        /// <summary>
        /// Reverses ToForegroundColorWireFormat: wire 0 is null, and other values are shifted down
        /// by one before decoding.
        /// </summary>
        static IFontColorDefinition? FromForegroundColorWireFormat(int wireIndex)
        {
            var index = FromIndexPointerWireFormat(wireIndex);
            if (index == null)
            {
                return null;
            }

            // Example: palette index 2 is written as 8 + 2 = 10, then 11 on the wire; reading
            // gives 10, and 10 - 8 restores index 2. Values 1 to 7 decode to null.
            return index.Value switch
            {
                0 => new HighContrastFontColorDefinition(),
                >= 1 and <= 7 => null,
                _ => new FontColorDefinition(index.Value - 8)
            };
        }

        /// <summary>
        /// Encodes an optional index so that 0 means null and n means index n - 1. Example: index 0
        /// is written as 1 and null as 0.
        /// </summary>
        static int ToIndexPointerWireFormat(int? index)
        {
            if (index == null)
            {
                return 0;
            }

            return index.Value + 1;
        }

        /// <summary>
        /// Inverse of ToIndexPointerWireFormat: 0 gives null, and any other value is decremented.
        /// </summary>
        static int? FromIndexPointerWireFormat(int wireIndex)
        {
            if (wireIndex == 0)
            {
                return null;
            }

            return wireIndex - 1;
        }

        /// <summary>
        /// Entry point for reading; only the two binary reader types are accepted, and any other
        /// reader throws NotSupportedException.
        /// </summary>
        public Serialization.MetaObjects.IMetaObject Read(Serialization.IReader reader, Serialization.IReaderServices services)
        {
            if (reader is Serialization.BinaryReader or Serialization.BoundedBinaryReader)
            {
                return ReadBinary(reader, services);
            }

            throw new NotSupportedException($"Unsupported reader [{reader}]. This serialization format is only supported with a binary reader.");
        }

        /// <summary>
        /// Reads every section in the order Write produced them, then returns a DelayedMetaObject
        /// whose factory builds the storage later from the decoded tables.
        /// </summary>
        private DelayedMetaObject ReadBinary(Serialization.IReader reader, Serialization.IReaderServices services)
        {
            var blockToken = reader.ReadBlockBegin();
            var storageVersion = ReadVersion(reader);
            // Versions above V4 are rejected; older ones are read with the section rules of their
            // version.
            if (storageVersion > DenseData.Version.V4)
            {
                // Too new to decode
                throw new Serialization.SerializationException(
                    $"Unsupported storage version [{storageVersion}]. Expected [{DenseData.Version.V4.Major}] or less.");
            }

            // Columns come before rows, matching the write order.
            var columns = ReadDimensions(reader, services, storageVersion);
            var rows = ReadDimensions(reader, services, storageVersion);
            var customData = ReadCustomDataCollection(reader, services);
            var numericData = ReadNumericDataCollection(reader);
            var colors = ReadColors(reader);
            var borderStyles = ReadBorderStyles(reader, storageVersion);
            var fonts = ReadFonts(reader);
            var textStyles = ReadTextStyles(reader);
            var interiorStyles = ReadInteriorStyles(reader, storageVersion);
            var numberFormats = ReadNumberFormats(reader, services);
            // Formulas exist only from V3 on; older data gets an empty formula table.
            var formulas = storageVersion >= DenseData.Version.V3
                ? ReadFormulas(reader)
                : ImmutableArray<Preset<string>>.Empty;

            // The block must be closed only after every section is consumed, including the
            // optional formula table.
            reader.ReadBlockEnd(blockToken);

            // Up to V3 the dimension lists were stored through the ImmutableList serializer, so
            // the deferred values are cast to ImmutableList and converted to arrays.
            if (storageVersion <= DenseData.Version.V3)
            {
                return new DelayedMetaObject(() =>
                {
                    // A null value from the meta object becomes an empty dimension list.
                    var columnsList = (ImmutableList<DataDimensionDefinition>?)columns.objectMetaObject.GetValue(null) ?? ImmutableList<DataDimensionDefinition>.Empty;
                    var rowsList = (ImmutableList<DataDimensionDefinition>?)rows.objectMetaObject.GetValue(null) ?? ImmutableList<DataDimensionDefinition>.Empty;

                    return DenseDataSerializationFormatConverter.ToDenseDataStorage(
                        columnsList.ToImmutableArray(),
                        rowsList.ToImmutableArray(),
                        customData,
                        numericData,
                        colors,
                        borderStyles,
                        fonts,
                        numberFormats,
                        textStyles,
                        interiorStyles,
                        formulas,
                        services.Budget
                    );
                });
            }

            // From V4 on the dimensions come from the ImmutableArray serializer and need no
            // conversion; the rest of the conversion matches the V3 branch.
            return new DelayedMetaObject(() =>
            {
                var columnsArray = (ImmutableArray<DataDimensionDefinition>?)columns.objectMetaObject.GetValue(null) ?? ImmutableArray<DataDimensionDefinition>.Empty;
                var rowsArray = (ImmutableArray<DataDimensionDefinition>?)rows.objectMetaObject.GetValue(null) ?? ImmutableArray<DataDimensionDefinition>.Empty;

                return DenseDataSerializationFormatConverter.ToDenseDataStorage(
                    columnsArray,
                    rowsArray,
                    customData,
                    numericData,
                    colors,
                    borderStyles,
                    fonts,
                    numberFormats,
                    textStyles,
                    interiorStyles,
                    formulas,
                    services.Budget
                );
            });
        }


        /// <summary>
        /// The version is one byte on the wire and is passed straight to the Version constructor.
        /// </summary>
        static DenseData.Version ReadVersion(Serialization.IReader reader)
        {
            byte characterValue = reader.ReadByte();
            return new DenseData.Version(characterValue);
        }

        (int count, Serialization.MetaObjects.IMetaObject objectMetaObject) ReadDimensions(
            Serialization.IReader reader,
            Serialization.IReaderServices services,
            DenseData.Version version)
        {
            // The dimension serializer depends on the version: major versions below 4 use the list
            // serializer, later ones the array serializer. Either field being unset means
            // Configure was not called, and a SerializationException is thrown.
            var dimensionsSerializer = version.Major < 4
                ? _listSerializer ??
                  throw new Serialization.SerializationException($"Could not find the serializer for {typeof(ImmutableList<DataDimensionDefinition>)}. The serializer Configure() method might not be called.")
                : _arraySerializer ??
                  throw new Serialization.SerializationException($"Could not find the serializer for {typeof(ImmutableArray<DataDimensionDefinition>)}. The serializer Configure() method might not be called.");

            // Reads the count that WriteDimensions emits ahead of the nested serializer's payload,
            // so the reader position is past it before the serializer runs.
            var count = reader.ReadCount<DataDimensionDefinition>(s_presetRecordBudgetBytes, sizeof(byte));

            var list = dimensionsSerializer.Read(reader, services);
            return (count, list);
        }

        /// <summary>
        /// Always uses the array serializer, so newly written data matches the V4 reading path.
        /// </summary>
        void WriteDimensions(ImmutableArray<DataDimensionDefinition> dimensions,
            Serialization.BinaryWriter writer, Serialization.IWriterServices services)
        {
            var dimensionsSerializer =
                _arraySerializer ??
                throw new Serialization.SerializationException($"Could not find the serializer for {typeof(ImmutableArray<DataDimensionDefinition>)}. The serializer Configure() method might not be called.");
            // The length written here is what ReadDimensions consumes through ReadCount.
            writer.WriteInt32(dimensions.Length);
            dimensionsSerializer.Write(dimensions, writer, services);
        }

        /// <summary>
        /// Reads the border style table that interior styles refer to by index.
        /// </summary>
        static ImmutableArray<DenseData.BorderStyle> ReadBorderStyles(Serialization.IReader reader, DenseData.Version version)
        {
            // Files up to V1 have no border-style table. Treat as empty.
            if (version <= DenseData.Version.V1)
            {
                return ImmutableArray<DenseData.BorderStyle>.Empty;
            }

            var count = reader.ReadCount<DenseData.BorderStyle>(s_borderStyleBudgetBytes, sizeof(byte));
            if (count == 0)
            {
                return ImmutableArray<DenseData.BorderStyle>.Empty;
            }

            // A single style is wrapped in a one-element array through
            // ImmutableCollectionsMarshal, with no builder.
            if (count == 1)
            {
                var style = ReadBorderStyle(reader);
                return ImmutableCollectionsMarshal.AsImmutableArray([style]);
            }

            // The builder's capacity equals count and exactly count styles are added, which
            // MoveToImmutable requires.
            var builder = ImmutableArray.CreateBuilder<DenseData.BorderStyle>(count);
            for (var i = 0; i < count; i++)
            {
                var style = ReadBorderStyle(reader);
                builder.Add(style);
            }

            return builder.MoveToImmutable();
        }

        static void WriteBorderStyles(DenseDataSerializationFormat format, Serialization.BinaryWriter writer)
        {
            writer.WriteInt32(format.BorderStyles.Length);
            foreach (var style in format.BorderStyles)
            {
                WriteBorderStyle(style, writer);
            }
        }

        /// <summary>
        /// Field order is color, thickness, then line style, and it must match WriteBorderStyle.
        /// </summary>
        static DenseData.BorderStyle ReadBorderStyle(Serialization.IReader reader)
        {
            var color = ReadColor(reader);
            var thickness = ReadBorderThickness(reader);
            // The line style is read as an Int32 and cast to the enum without checking its range.
            var lineStyle = (DenseData.BorderLineStyle)reader.ReadInt32(default);
            return new DenseData.BorderStyle(color, thickness, lineStyle);
        }

        /// <summary>
        /// Writes the three border fields in the order ReadBorderStyle expects.
        /// </summary>
        static void WriteBorderStyle(DenseData.BorderStyle style, Serialization.BinaryWriter writer)
        {
            WriteColor(style.Color, writer);
            WriteBorderThickness(style.Thickness, writer);
            writer.WriteInt32((int)style.LineStyle);
        }

        // Single-byte form for thicknesses representable in 0.25pt multiples up to 31.75pt; sentinel = raw double.
        static double ReadBorderThickness(Serialization.IReader reader)
        {
            // A 0xFF byte marks a full double that follows; any other byte counts quarter points.
            // Example: byte 6 reads as 6 / 4.0 = 1.5.
            var byteForm = reader.ReadByte();
            if (byteForm == 0xFF)
            {
                return reader.ReadDouble();
            }

            return byteForm / 4.0;
        }

        /// <summary>
        /// Picks the compact byte form when it round-trips the thickness and falls back to 0xFF
        /// plus a raw double otherwise.
        /// </summary>
        static void WriteBorderThickness(double thickness, Serialization.BinaryWriter writer)
        {
            // Thicknesses within IsCloseTo's default tolerance of zero are written as byte 0 and
            // read back as exactly 0.
            if (thickness.IsCloseTo(0.0))
            {
                writer.WriteByte(0);
                return;
            }

            // Example: 1.5 gives quarters = 6, and 6 / 4.0 equals 1.5, so byte 6 is written. 0.3
            // rounds to 1 quarter, but 0.25 misses 0.3 by 0.05, more than 0.001, so it takes the
            // double path.
            if (thickness > 0.0 && thickness <= 31.75)
            {
                var quarters = (uint)Math.Round(thickness * 4.0);
                // At most 127 quarters, which is 31.75, keeps the byte well below the 0xFF marker.
                if (quarters <= 127u)
                {
                    var roundTrip = quarters / 4.0;
                    if (thickness.IsCloseTo(roundTrip, 0.001))
                    {
                        writer.WriteByte((byte)quarters);
                        return;
                    }
                }
            }

            // Negative values, values over 31.75, NaN and uneven fractions all take this path.
            writer.WriteByte(0xFF);
            writer.WriteDouble(thickness);
        }

        /// <summary>
        /// Non-binary writers throw NotSupportedException; the value is cast to DenseDataStorage
        /// first, so any other type throws InvalidCastException.
        /// </summary>
        public void Write(object value, Serialization.IWriter writer, Serialization.IWriterServices services)
        {
            var store = (DenseDataStorage)value;

            if (writer is Serialization.BinaryWriter binaryWriter)
            {
                Write(store, binaryWriter, services);
            }
            else
            {
                throw new NotSupportedException($"Unsupported writer [{writer}]. This serialization format is only supported with a binary writer.");
            }
        }

        /// <summary>
        /// Converts the storage to its table form first, then writes the sections in the exact
        /// order ReadBinary reads them. Reordering any line here would desynchronize readers.
        /// </summary>
        void Write(DenseDataStorage value, Serialization.BinaryWriter writer, Serialization.IWriterServices services)
        {
            var format = DenseDataSerializationFormatConverter.FromDenseDataStorage(value);

            var blockToken = writer.WriteBlockBegin(value);
            WriteVersion(writer);
            WriteDimensions(format.Columns, writer, services);
            WriteDimensions(format.Rows, writer, services);
            WriteCustomDataCollection(format, writer, services);
            WriteNumericDataCollection(format, writer);
            WriteColors(format, writer);
            WriteBorderStyles(format, writer);
            WriteFonts(format, writer);
            WriteTextStyles(format, writer);
            WriteInteriorStyles(format, writer);
            WriteNumberFormat(format, writer, services);
            WriteFormulas(format, writer);
            writer.WriteBlockEnd(blockToken);
        }

        /// <summary>
        /// Writes V4's major number, the only layout this serializer produces.
        /// </summary>
        static void WriteVersion(Serialization.BinaryWriter writer)
        {
            byte currentVersion = DenseData.Version.V4.Major;
            writer.WriteByte(currentVersion);
        }

        /// <summary>
        /// Reads the text style table. The first record has no cell pointer list, so the index is
        /// passed down to ReadTextStyle.
        /// </summary>
        static ImmutableArray<Preset<TextStyleDefinition>> ReadTextStyles(Serialization.IReader reader)
        {
            var recordCount = reader.ReadCount<Preset<TextStyleDefinition>>(s_presetRecordBudgetBytes, sizeof(byte));
            var builder = ImmutableArray.CreateBuilder<Preset<TextStyleDefinition>>(recordCount);
            for (var i = 0; i < recordCount; i++)
            {
                var preset = ReadTextStyle(i, reader);
                builder.Add(preset);
            }

            return builder.MoveToImmutable();
        }

        /// <summary>
        /// Reads the interior style table; the version decides whether border indices are present
        /// in each header.
        /// </summary>
        static ImmutableArray<Preset<InteriorStyleDefinition>> ReadInteriorStyles(Serialization.IReader reader, DenseData.Version version)
        {
            var recordCount = reader.ReadCount<Preset<InteriorStyleDefinition>>(s_presetRecordBudgetBytes, sizeof(byte));
            var builder = ImmutableArray.CreateBuilder<Preset<InteriorStyleDefinition>>(recordCount);
            for (var i = 0; i < recordCount; i++)
            {
                var preset = ReadInteriorStyle(i, reader, version);
                builder.Add(preset);
            }

            return builder.MoveToImmutable();
        }

        /// <summary>
        /// Reads the formula table, each record being a formula string followed by the cells that
        /// use it.
        /// </summary>
        static ImmutableArray<Preset<string>> ReadFormulas(Serialization.IReader reader)
        {
            var recordCount = reader.ReadCount<Preset<string>>(s_presetRecordBudgetBytes, sizeof(byte));
            var builder = ImmutableArray.CreateBuilder<Preset<string>>(recordCount);
            for (var i = 0; i < recordCount; i++)
            {
                var preset = ReadFormula(reader);
                builder.Add(preset);
            }

            return builder.MoveToImmutable();
        }

        /// <summary>
        /// Reads the number format table; as with styles, record 0 carries no cell pointers.
        /// </summary>
        ImmutableArray<Preset<INumberFormatDefinition>> ReadNumberFormats(
            Serialization.IReader reader,
            Serialization.IReaderServices services)
        {
            var recordCount = reader.ReadCount<Preset<INumberFormatDefinition>>(s_presetRecordBudgetBytes, sizeof(byte));
            var builder = ImmutableArray.CreateBuilder<Preset<INumberFormatDefinition>>(recordCount);
            for (var i = 0; i < recordCount; i++)
            {
                var preset = ReadNumberFormat(i, reader, services);
                builder.Add(preset);
            }

            return builder.MoveToImmutable();
        }

        /// <summary>
        /// Reads custom data records; unlike the style tables, every record here, including the
        /// first, carries a cell pointer list.
        /// </summary>
        ImmutableArray<Preset<ICustomData>> ReadCustomDataCollection(Serialization.IReader reader,
            Serialization.IReaderServices services)
        {
            var recordCount = reader.ReadCount<Preset<ICustomData>>(s_presetRecordBudgetBytes, sizeof(byte));
            var hints = ImmutableArray.CreateBuilder<Preset<ICustomData>>(recordCount);
            for (var i = 0; i < recordCount; i++)
            {
                var data = ReadCustomDataItem(reader, services);
                hints.Add(data);
            }

            return hints.MoveToImmutable();
        }

        /// <summary>
        /// A custom data record is a type header followed by the list of cell indices that hold
        /// that value.
        /// </summary>
        Preset<ICustomData> ReadCustomDataItem(Serialization.IReader reader, Serialization.IReaderServices services)
        {
            var definition = ReadCustomTypeHeader(reader, services);
            var indices = ReadCellPointers(reader);
            return new Preset<ICustomData>(definition, indices);
        }

        /// <summary>
        /// Reads an Int32-prefixed list of UInt32 cell indices, matching WriteCellPointers. Counts
        /// 0 and 1 avoid allocating a builder.
        /// </summary>
        static ImmutableArray<uint> ReadCellPointers(Serialization.IReader reader)
        {
            var indexCount = reader.ReadCount<uint>(0, sizeof(byte));
            if (indexCount == 0)
            {
                return ImmutableArray<uint>.Empty;
            }

            if (indexCount == 1)
            {
                var rowIndex = reader.ReadUInt32();
                return ImmutableCollectionsMarshal.AsImmutableArray([rowIndex]);
            }

            var indicesBuilder = ImmutableArray.CreateBuilder<uint>(indexCount);
            for (var i = 0; i < indexCount; i++)
            {
                var index = reader.ReadUInt32();
                indicesBuilder.Add(index);
            }

            return indicesBuilder.MoveToImmutable();
        }

        /// <summary>
        /// Writes the count and then each custom data record in table order.
        /// </summary>
        void WriteCustomDataCollection(DenseDataSerializationFormat format, Serialization.BinaryWriter writer, Serialization.IWriterServices services)
        {
            writer.WriteInt32(format.CustomData.Length);
            foreach (var data in format.CustomData)
            {
                WriteCustomDataItem(data, writer, services);
            }
        }

        void WriteCustomDataItem(Preset<ICustomData> data, Serialization.BinaryWriter writer, Serialization.IWriterServices services)
        {
            WriteCustomTypeHeader(data, writer, services);
            WriteCellPointers(data.Indices, writer);
        }

        /// <summary>
        /// The first byte picks the custom data kind. Blank and the two booleans carry no payload,
        /// because the boolean value is held in the tag itself; an unknown tag throws
        /// SerializationException.
        /// </summary>
        ICustomData ReadCustomTypeHeader(Serialization.IReader reader, Serialization.IReaderServices services)
        {
            var type = reader.ReadByte();


            return type switch
            {
                c_customType_Blank => s_customType_Blank,
                c_customType_BooleanFalse => s_customType_BooleanFalse,
                c_customType_BooleanTrue => s_customType_BooleanTrue,
                c_customType_Text => ReadCustomTextHeader(reader),
                c_customType_ComplexText => ReadCustomComplexTextHeader(reader, services),
                _ => throw new Serialization.SerializationException($"Unknown custom data type [{type}] read from the stream")
            };
        }

        /// <summary>
        /// Shared instances returned for the payload-free kinds, so reading does not allocate a new
        /// object for each record.
        /// </summary>
        static readonly CustomBlankData s_customType_Blank = CustomBlankData.Instance;
        static readonly CustomBooleanData s_customType_BooleanFalse = CustomBooleanData.False;
        static readonly CustomBooleanData s_customType_BooleanTrue = CustomBooleanData.True;

        /// <summary>
        /// Complex text is read through the resolved Text serializer and wrapped in
        /// DelayedCustomComplexTextData, not the CustomComplexTextData type the writer takes.
        /// </summary>
        DelayedCustomComplexTextData ReadCustomComplexTextHeader(Serialization.IReader reader,
            Serialization.IReaderServices services)
        {
            var serializer = _complexTextSerializer ??
                             throw new Serialization.SerializationException($"Could not find the serializer for {typeof(Text)}. The serializer Configure() method might not be called.");
            var value = serializer.Read(reader, services);
            return new DelayedCustomComplexTextData(value);
        }

        /// <summary>
        /// Plain text is a single string after the tag.
        /// </summary>
        static CustomTextData ReadCustomTextHeader(Serialization.IReader reader)
        {
            var text = reader.ReadString();
            return new CustomTextData(text);
        }

        static void WriteCustomBlankHeader(Serialization.BinaryWriter writer)
        {
            writer.WriteByte(c_customType_Blank);
        }

        /// <summary>
        /// Encodes the boolean in the tag byte: true writes tag 2, false writes tag 1.
        /// </summary>
        static void WriteCustomBooleanHeader(CustomBooleanData definition, Serialization.BinaryWriter writer)
        {
            var typeValue = definition.Value
                ? c_customType_BooleanTrue
                : c_customType_BooleanFalse;

            writer.WriteByte(typeValue);
        }

        /// <summary>
        /// Writes the complex text tag and then the Text payload through the resolved serializer; a
        /// missing serializer throws SerializationException after the tag is written.
        /// </summary>
        void WriteCustomComplexTextHeader(CustomComplexTextData definition, Serialization.BinaryWriter writer, Serialization.IWriterServices services)
        {
            writer.WriteByte(c_customType_ComplexText);
            var serializer = _complexTextSerializer ??
                             throw new Serialization.SerializationException($"Could not find the serializer for {typeof(Text)}. The serializer Configure() method might not be called.");
            serializer.Write(definition.Text, writer, services);
        }

        static void WriteCustomTextHeader(CustomTextData definition, Serialization.BinaryWriter writer)
        {
            writer.WriteByte(c_customType_Text);
            writer.WriteString(definition.Text);
        }

        /// <summary>
        /// Dispatches on the runtime type of the definition, with the same tags
        /// ReadCustomTypeHeader decodes. Any other ICustomData type throws SerializationException.
        /// </summary>
        void WriteCustomTypeHeader(Preset<ICustomData> data, Serialization.BinaryWriter writer, Serialization.IWriterServices services)
        {
            switch (data.Definition)
            {
                case CustomBlankData:
                    WriteCustomBlankHeader(writer);
                    break;
                case CustomBooleanData item:
                    WriteCustomBooleanHeader(item, writer);
                    break;
                case CustomTextData item:
                    WriteCustomTextHeader(item, writer);
                    break;
                case CustomComplexTextData item:
                    WriteCustomComplexTextHeader(item, writer, services);
                    break;
                default:
                    throw new Serialization.SerializationException($"Unknown custom data type. Did not know how to write custom data of type [{data}] to the stream");
            }
        }

        /// <summary>
        /// Reads the font name table that text styles refer to by index.
        /// </summary>
        private static ImmutableArray<string> ReadFonts(Serialization.IReader reader)
        {
            var fontCount = reader.ReadCount<string>(0, sizeof(byte));
            if (fontCount == 0)
            {
                return [];
            }

            if (fontCount == 1)
            {
                var font = reader.ReadString();
                return ImmutableCollectionsMarshal.AsImmutableArray([font]);
            }

            var builder = ImmutableArray.CreateBuilder<string>(fontCount);
            for (var i = 0; i < fontCount; i++)
            {
                var font = reader.ReadString();
                builder.Add(font);
            }

            return builder.MoveToImmutable();
        }
        /// <summary>
        /// Writes the font count, then each name as a string.
        /// </summary>
        static void WriteFonts(DenseDataSerializationFormat format, Serialization.BinaryWriter writer)
        {
            writer.WriteInt32(format.Fonts.Length);
            foreach (var font in format.Fonts)
            {
                writer.WriteString(font);
            }
        }

        /// <summary>
        /// Reads the shared color table; style headers refer to its entries through index pointers.
        /// </summary>
        private static ImmutableArray<global::Grunt.Chromatics.Color> ReadColors(Serialization.IReader reader)
        {
            var colorCount = reader.ReadCount<global::Grunt.Chromatics.Color>(0, sizeof(int));
            if (colorCount == 0)
            {
                return [];
            }

            // Fast-path where there is just one color in the list
            if (colorCount == 1)
            {
                var color = ReadColor(reader);
                return ImmutableCollectionsMarshal.AsImmutableArray([color]);
            }

            var builder = ImmutableArray.CreateBuilder<global::Grunt.Chromatics.Color>(colorCount);
            for (var i = 0; i < colorCount; i++)
            {
                var color = ReadColor(reader);
                builder.Add(color);
            }

            return builder.MoveToImmutable();
        }

        /// <summary>
        /// Border styles store their color inline with the same compact packed encoding used by the
        /// shared color table.
        /// </summary>
        static global::Grunt.Chromatics.Color ReadColor(Serialization.IReader reader)
        {
            // The format there strores colors uses the same packed format as the colors does
            var packedColorValue = reader.ReadInt32(Serialization.Int32EncodingHint.Compact);
            return global::Grunt.Chromatics.Color.FromPacked(packedColorValue);
        }

        /// <summary>
        /// Writes the color count, then each packed color.
        /// </summary>
        static void WriteColors(DenseDataSerializationFormat format, Serialization.BinaryWriter writer)
        {
            writer.WriteInt32(format.Colors.Length);
            foreach (var color in format.Colors)
            {
                WriteColor(color, writer);
            }
        }

        static void WriteColor(global::Grunt.Chromatics.Color color, Serialization.BinaryWriter writer)
        {
            // The format there strores colors uses the same packed format as the colors does
            writer.WriteInt32((int)color, Serialization.Int32EncodingHint.Compact);
        }

        /// <summary>
        /// Each numeric entry is read into LongOrDouble through its LongValue member alone, with
        /// the compact Int64 encoding.
        /// </summary>
        static ImmutableArray<LongOrDouble> ReadNumericDataCollection(Serialization.IReader reader)
        {
            var valueCount = reader.ReadCount<LongOrDouble>(0, sizeof(ulong));
            var builder = ImmutableArray.CreateBuilder<LongOrDouble>(valueCount);
            for (var i = 0; i < valueCount; i++)
            {
                var value = new LongOrDouble { LongValue = reader.ReadInt64(Serialization.Int64EncodingHint.Compact) };
                builder.Add(value);
            }

            return builder.MoveToImmutable();
        }

        /// <summary>
        /// Mirrors ReadNumericDataCollection: each entry is written through LongValue with the same
        /// compact encoding.
        /// </summary>
        private static void WriteNumericDataCollection(DenseDataSerializationFormat format, Serialization.BinaryWriter writer)
        {
            writer.WriteInt32(format.NumericData.Length);
            foreach (var valueUnion in format.NumericData)
            {
                var value = valueUnion.LongValue;
                writer.WriteInt64(value, Serialization.Int64EncodingHint.Compact);
            }
        }

        /// <summary>
        /// Record 0 has no pointer list on the wire, so it gets an empty index array; every later
        /// record reads its pointers after the header.
        /// </summary>
        static Preset<TextStyleDefinition> ReadTextStyle(int index, Serialization.IReader reader)
        {
            var definition = ReadTextStyleHeader(reader);
            var indices = index == 0
                ? ImmutableArray<uint>.Empty
                : ReadCellPointers(reader);
            return new Preset<TextStyleDefinition>(definition, indices);
        }

        /// <summary>
        /// Field order is background index, foreground color, font index, font size, packed
        /// decoration byte, packed alignment byte, and it must match WriteTextStyleHeader.
        /// </summary>
        static TextStyleDefinition ReadTextStyleHeader(Serialization.IReader reader)
        {
            var backgorundColorIndex = FromIndexPointerWireFormat(reader.ReadInt32(default));
            var foregroundColor = FromForegroundColorWireFormat(reader.ReadInt32(default));
            var fontNameIndex = FromIndexPointerWireFormat(reader.ReadInt32(default));
            double? fontSize = FromFontSizeWireFormat(reader.ReadDouble());
            var (isBold, isItalic, isUnderline, isStrikethrough) = ReadPackedTextDecoration(reader);
            var (textAlignment, baselineAlignment) = ReadPackedAlignment(reader);
            return new TextStyleDefinition(
                backgorundColorIndex,
                foregroundColor,
                fontNameIndex,
                fontSize,
                isBold,
                isItalic,
                isUnderline,
                isStrikethrough,
                textAlignment,
                baselineAlignment
            );
        }

        /// <summary>
        /// Decoration flags use 2 bits each, and alignment packs a 3-bit horizontal state with a
        /// 2-bit baseline state. These values are stored in the data and must stay fixed.
        /// </summary>
        const byte c_packedDecoration_Unset = 3;
        const byte c_packedDecoration_False = 0;
        const byte c_packedDecoration_True = 1;
        const byte c_packedAlignment_Unset = 0;
        const byte c_packedAlignment_Left = 1;
        const byte c_packedAlignment_Center = 2;
        const byte c_packedAlignment_Right = 3;
        const byte c_packedAlignment_Invalid = 7;
        const byte c_packedBaseline_Unset = 0;
        const byte c_packedBaseline_Normal = 1;
        const byte c_packedBaseline_Superscript = 2;
        const byte c_packedBaseline_Invalid = 3;
        /// <summary>
        /// Packs four tri-state flags into one byte, two bits each: bold in bits 0-1, italic in
        /// 2-3, underline in 4-5, strikethrough in 6-7. Null becomes 3.
        /// </summary>
        static void WritePackedTextDecoration(TextStyleDefinition definition, Serialization.BinaryWriter writer)
        {
            byte GetState(bool? source)
            {
                return source switch
                {
                    true => c_packedDecoration_True,
                    false => c_packedDecoration_False,
                    _ => c_packedDecoration_Unset
                };
            }
            byte isBoldState = GetState(definition.IsBold);
            var isItalicState = GetState(definition.IsItalic);
            var isUnderlineState = GetState(definition.IsUnderline);
            var isStrikethrough = GetState(definition.IsStrikethrough);
            // Example: bold true (1), italic null (3), underline false (0), strikethrough true (1)
            // gives 64 + 0 + 12 + 1 = 77.
            var packed = (byte)((isStrikethrough << 6) | (isUnderlineState << 4) | (isItalicState << 2) | isBoldState);
            writer.WriteByte(packed);
        }

        /// <summary>
        /// Unpacks the decoration byte from WritePackedTextDecoration; a 2-bit value of 2, which
        /// the writer never produces, also reads as null.
        /// </summary>
        static (bool?, bool?, bool?, bool?) ReadPackedTextDecoration(Serialization.IReader reader)
        {
            const byte c_mask = 0x03;
            var packed = reader.ReadByte();
            static bool? ToBool(byte state)
            {
                return state switch
                {
                    c_packedDecoration_False => false,
                    c_packedDecoration_True => true,
                    _ => null
                };
            }
            // Example: 77 gives (77 >> 6) & 3 = 1 true, (77 >> 4) & 3 = 0 false, (77 >> 2) & 3 = 3
            // null, 77 & 3 = 1 true.
            var isStrikethrough = (byte)((packed>>6) & c_mask);
            var isUnderline = (byte)((packed>>4) & c_mask);
            var isItalic = (byte)((packed>>2) & c_mask);
            var isBold = (byte)(packed & c_mask);
            return (ToBool(isBold), ToBool(isItalic), ToBool(isUnderline), ToBool(isStrikethrough));
        }

        /// <summary>
        /// Packs horizontal alignment in bits 0-2 and baseline in bits 3-4.
        /// </summary>
        static void WritePackedAlignment(TextStyleDefinition definition, Serialization.BinaryWriter writer)
        {
            // A null alignment, or a value not listed, is written as 7, which
            // ToHorizontalAlignment reads back as null.
            static byte GetHorizontalState(TextAlignment? source)
            {
                return source switch
                {
                    TextAlignment.Left => c_packedAlignment_Left,
                    TextAlignment.Center => c_packedAlignment_Center,
                    TextAlignment.Right => c_packedAlignment_Right,
                    TextAlignment.None => c_packedAlignment_Unset,
                    _ => c_packedAlignment_Invalid
                };
            }
            // This never produces the Unset value 0: null or unlisted baselines become 3, and both
            // 0 and 3 read back as null.
            static byte GetBaselineState(BaselineAlignment? source)
            {
                return source switch
                {
                    BaselineAlignment.Default => c_packedBaseline_Normal,
                    BaselineAlignment.Superscript => c_packedBaseline_Superscript,
                    _ => c_packedBaseline_Invalid,
                };
            }
            var horizontalAlignmentState = GetHorizontalState(definition.TextAlignment);
            var baselineState = GetBaselineState(definition.BaseLineAlignment);
            // Example: Center (2) with Superscript (2) gives (2 << 3) | 2 = 18.
            var packed = (byte)((baselineState << 3) | horizontalAlignmentState);
            writer.WriteByte(packed);
        }

        /// <summary>
        /// Maps the 3-bit horizontal state back: 0 is TextAlignment.None, 1 to 3 are Left, Center
        /// and Right, and any other state, including 7, is null.
        /// </summary>
        internal static TextAlignment? ToHorizontalAlignment(byte state)
        {
            switch (state)
            {
                case c_packedAlignment_Unset:
                    return TextAlignment.None;
                case c_packedAlignment_Left:
                    return TextAlignment.Left;
                case c_packedAlignment_Center:
                    return TextAlignment.Center;
                case c_packedAlignment_Right:
                    return TextAlignment.Right;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps the 2-bit baseline state back; Unset and every state other than 1 and 2 give null.
        /// </summary>
        internal static BaselineAlignment? ToBaselineAlignment(byte state)
        {
            switch (state)
            {
                case c_packedBaseline_Unset:
                    return null;
                case c_packedBaseline_Normal:
                    return BaselineAlignment.Default;
                case c_packedBaseline_Superscript:
                    return BaselineAlignment.Superscript;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unpacks the byte from WritePackedAlignment. Example: 18 gives baseline (18 &gt;&gt; 3)
        /// &amp; 3 = 2, Superscript, and horizontal 18 &amp; 7 = 2, Center.
        /// </summary>
        static (TextAlignment?, BaselineAlignment?) ReadPackedAlignment(
            Serialization.IReader reader)
        {
            const byte c_mask = 0x3;

            var packed = reader.ReadByte();
            var baselineState = (byte)((packed >> 3) & c_mask);
            var horizontalAlignmentState = (byte)(packed & 0x7);

            var baseline = ToBaselineAlignment(baselineState);
            var horizontalAlignment = ToHorizontalAlignment(horizontalAlignmentState);
            return (horizontalAlignment, baseline);
        }

        /// <summary>
        /// The loop index is passed on so record 0 is written without cell pointers, matching
        /// ReadTextStyle.
        /// </summary>
        static void WriteTextStyles(DenseDataSerializationFormat format, Serialization.BinaryWriter writer)
        {
            writer.WriteInt32(format.TextStyles.Length);

            for (var index = 0; index < format.TextStyles.Length; index++)
            {
                WriteTextStyle(format.TextStyles[index], index, writer);
            }
        }

        /// <summary>
        /// Record 0 stops after its header; every other record writes its cell pointers.
        /// </summary>
        static void WriteTextStyle(Preset<TextStyleDefinition> style, int index, Serialization.BinaryWriter writer)
        {
            WriteTextStyleHeader(style, writer);
            if (index == 0)
            {
                return;
            }

            WriteCellPointers(style.Indices, writer);
        }

        /// <summary>
        /// Writes the header fields in the order ReadTextStyleHeader reads them, using null-as-zero
        /// pointers for the background and font indices.
        /// </summary>
        static void WriteTextStyleHeader(Preset<TextStyleDefinition> style, Serialization.BinaryWriter writer)
        {
            var bgIndex = ToIndexPointerWireFormat(style.Definition!.BackgroundColorIndex);
            writer.WriteInt32(bgIndex);
            var foregroundColorIndex = ToForegroundColorWireFormat(style.Definition!.ForegroundColor);
            writer.WriteInt32(foregroundColorIndex);
            var fontIndex = ToIndexPointerWireFormat(style.Definition!.FontFamilyIndex);
            writer.WriteInt32(fontIndex);
            double fontSizeValue = ToFontSizeWireFormat(style.Definition.FontSize);
            writer.WriteDouble(fontSizeValue);
            WritePackedTextDecoration(style.Definition, writer);
            WritePackedAlignment(style.Definition, writer);
        }

        /// <summary>
        /// As with text styles, the index decides whether each record writes cell pointers.
        /// </summary>
        static void WriteInteriorStyles(DenseDataSerializationFormat format, Serialization.BinaryWriter writer)
        {
            writer.WriteInt32(format.InteriorStyles.Length);

            for (var index = 0; index < format.InteriorStyles.Length; index++)
            {
                WriteInteriorStyle(format.InteriorStyles[index], index, writer);
            }
        }

        /// <summary>
        /// Record 0 writes only its header, matching ReadInteriorStyle.
        /// </summary>
        static void WriteInteriorStyle(Preset<InteriorStyleDefinition> style, int index,
            Serialization.BinaryWriter writer)
        {
            WriteInteriorStyleHeader(style, writer);
            if (index == 0)
            {
                return;
            }

            WriteCellPointers(style.Indices, writer);
        }

        /// <summary>
        /// Record 0 gets an empty index array because no pointer list follows its header.
        /// </summary>
        static Preset<InteriorStyleDefinition> ReadInteriorStyle(int index,
            Serialization.IReader reader, DenseData.Version version)
        {
            var definition = ReadInteriorStyleHeader(reader, version);
            var indices = index == 0
                ? ImmutableArray<uint>.Empty
                : ReadCellPointers(reader);
            return new Preset<InteriorStyleDefinition>(definition, indices);
        }

        /// <summary>
        /// Always writes the V2-and-later layout: background and then left, top, right and bottom
        /// border indices, each as an index pointer.
        /// </summary>
        static void WriteInteriorStyleHeader(Preset<InteriorStyleDefinition> style,
            Serialization.BinaryWriter writer)
        {
            var bgIndex = ToIndexPointerWireFormat(style.Definition!.BackgroundColorIndex);
            writer.WriteInt32(bgIndex);
            var leftIndex = ToIndexPointerWireFormat(style.Definition!.LeftBorderIndex);
            writer.WriteInt32(leftIndex);
            var topIndex = ToIndexPointerWireFormat(style.Definition!.TopBorderIndex);
            writer.WriteInt32(topIndex);
            var rightIndex = ToIndexPointerWireFormat(style.Definition!.RightBorderIndex);
            writer.WriteInt32(rightIndex);
            var bottomIndex = ToIndexPointerWireFormat(style.Definition!.BottomBorderIndex);
            writer.WriteInt32(bottomIndex);
        }
        /// <summary>
        /// Reads the background pointer, then the four border pointers only when the version is
        /// newer than V1.
        /// </summary>
        static InteriorStyleDefinition ReadInteriorStyleHeader(Serialization.IReader reader, DenseData.Version version)
        {
            var backgroundIndex = FromIndexPointerWireFormat(reader.ReadInt32(default));
            if (version <= DenseData.Version.V1)
            {
                // Up to V1, InteriorStyleDefinitions only carried fill: borders did not exist yet.
                return new InteriorStyleDefinition(backgroundIndex, null, null, null, null);
            }

            // Border indices are read in the writer's order: left, top, right, bottom.
            var leftBorderIndex = FromIndexPointerWireFormat(reader.ReadInt32(default));
            var topBorderIndex = FromIndexPointerWireFormat(reader.ReadInt32(default));
            var rightBorderIndex = FromIndexPointerWireFormat(reader.ReadInt32(default));
            var bottomBorderIndex = FromIndexPointerWireFormat(reader.ReadInt32(default));

            return new InteriorStyleDefinition(backgroundIndex, leftBorderIndex, topBorderIndex, rightBorderIndex, bottomBorderIndex);
        }

        /// <summary>
        /// Writes the formula count, then each record; this is the last section inside the block.
        /// </summary>
        static void WriteFormulas(DenseDataSerializationFormat format, Serialization.BinaryWriter writer)
        {
            writer.WriteInt32(format.Formulas.Length);
            foreach (var formula in format.Formulas)
            {
                WriteFormula(formula, writer);
            }
        }

        /// <summary>
        /// A formula record is its text followed by the cells that use it, with no index-0
        /// exception.
        /// </summary>
        private static Preset<string> ReadFormula(Serialization.IReader reader)
        {
            var definition = reader.ReadString();
            var indices = ReadCellPointers(reader);
            return new Preset<string>(definition, indices);
        }

        private static void WriteFormula(Preset<string> formula, Serialization.BinaryWriter writer)
        {
            writer.WriteString(formula.Definition);
            WriteCellPointers(formula.Indices, writer);
        }

        /// <summary>
        /// Int32 count followed by each index as a UInt32, matching ReadCellPointers.
        /// </summary>
        static void WriteCellPointers(ImmutableArray<uint> indices, Serialization.BinaryWriter writer)
        {
            writer.WriteInt32(indices.Length);
            foreach (var index in indices)
            {
                writer.WriteUInt32(index);
            }
        }

        /// <summary>
        /// Record 0 reads only its header; later records also read their cell pointers.
        /// </summary>
        Preset<INumberFormatDefinition> ReadNumberFormat(
            int index,
            Serialization.IReader reader,
            Serialization.IReaderServices services)
        {
            var nf = ReadNumberFormatHeader(reader, services);
            var indices = index == 0
                ? ImmutableArray<uint>.Empty
                : ReadCellPointers(reader);
            return new Preset<INumberFormatDefinition>(nf, indices);
        }

        /// <summary>
        /// The loop index is passed on so record 0 omits its cell pointer list.
        /// </summary>
        void WriteNumberFormat(DenseDataSerializationFormat format, Serialization.BinaryWriter writer, Serialization.IWriterServices services)
        {
            writer.WriteInt32(format.NumberFormats.Length);

            for (var index = 0; index < format.NumberFormats.Length; index++)
            {
                var nf = format.NumberFormats[index];

                WriteNumberFormat(nf, index, writer, services);
            }
        }

        /// <summary>
        /// Writes the header, and the cell pointers for every record after the first.
        /// </summary>
        void WriteNumberFormat(Preset<INumberFormatDefinition> format, int index, Serialization.BinaryWriter writer, Serialization.IWriterServices services)
        {
            WriteNumberFormatHeader(format, writer, services);
            if (index == 0)
            {
                return;
            }

            WriteCellPointers(format.Indices, writer);
        }

        /// <summary>
        /// The tag byte picks one of three number format kinds; any other byte throws
        /// SerializationException.
        /// </summary>
        INumberFormatDefinition ReadNumberFormatHeader(Serialization.IReader reader,
            Serialization.IReaderServices services)
        {
            var type = reader.ReadByte();

            return type switch
            {
                c_numberFormat_DateTime => ReadDateTimeFormatHeader(reader),
                c_numberFormat_NumberInvariant => ReadNumberInvariantFormatHeader(reader),
                c_numberFormat_Composite => ReadCompositeNumberFormatHeader(reader, services),
                _ => throw new Serialization.SerializationException($"Unknown number format type [{type}] read from the stream")
            };
        }

        /// <summary>
        /// Composite formats are read through the resolved serializer and wrapped in
        /// DelayedCompositeNumberFormatDefinition, not the CompositeNumberFormatDefinition type the
        /// writer takes.
        /// </summary>
        DelayedCompositeNumberFormatDefinition ReadCompositeNumberFormatHeader(Serialization.IReader reader,
            Serialization.IReaderServices services)
        {
            var serializer = _compositeNumberFormatSerializer ??
                             throw new Serialization.SerializationException($"Could not find the serializer for {typeof(NumberFormatting.ICompositeNumberFormat)}. The serializer Configure() method might not be called.");
            var value = serializer.Read(reader, services);
            return new DelayedCompositeNumberFormatDefinition(value);
        }

        /// <summary>
        /// Invariant number formats are stored as a single pattern string after the tag.
        /// </summary>
        static NumberInvariantFormatDefinition ReadNumberInvariantFormatHeader(Serialization.IReader reader)
        {
            var pattern = reader.ReadString();
            return new NumberInvariantFormatDefinition(pattern);
        }

        /// <summary>
        /// Date-time formats are stored as a single pattern string after the tag.
        /// </summary>
        static DateTimeFormatDefinition ReadDateTimeFormatHeader(Serialization.IReader reader)
        {
            var pattern = reader.ReadString();
            return new DateTimeFormatDefinition(pattern);
        }

        /// <summary>
        /// Dispatches on the definition's runtime type, writing the same tags
        /// ReadNumberFormatHeader decodes; any other type throws SerializationException.
        /// </summary>
        void WriteNumberFormatHeader(Preset<INumberFormatDefinition> format, Serialization.BinaryWriter writer, Serialization.IWriterServices services)
        {
            switch (format.Definition)
            {
                case DateTimeFormatDefinition dateTimeFormat:
                    WriteDateTimeFormatHeader(dateTimeFormat, writer);
                    break;
                case NumberInvariantFormatDefinition numberInvariant:
                    WriteNumberInvariantFormatHeader(numberInvariant, writer);
                    break;
                case CompositeNumberFormatDefinition composite:
                    WriteCompositeNumberFormatHeader(composite, writer, services);
                    break;
                default:
                    throw new Serialization.SerializationException($"Cannot serialize the unsupported number format: [{format.Definition}]");
            }
        }

        static void WriteNumberInvariantFormatHeader(NumberInvariantFormatDefinition format,
            Serialization.BinaryWriter writer)
        {
            writer.WriteByte(c_numberFormat_NumberInvariant);
            writer.WriteString(format.Pattern);
        }

        static void WriteDateTimeFormatHeader(DateTimeFormatDefinition format, Serialization.BinaryWriter writer)
        {
            writer.WriteByte(c_numberFormat_DateTime);
            writer.WriteString(format.Pattern);
        }

        /// <summary>
        /// Writes the composite tag and then the payload through the resolved serializer; a missing
        /// serializer throws after the tag byte.
        /// </summary>
        void WriteCompositeNumberFormatHeader(CompositeNumberFormatDefinition format, Serialization.BinaryWriter writer,
            Serialization.IWriterServices services)
        {
            writer.WriteByte(c_numberFormat_Composite);
            var serializer = _compositeNumberFormatSerializer ??
                             throw new Serialization.SerializationException($"Could not find the serializer for {typeof(NumberFormatting.ICompositeNumberFormat)}. The serializer Configure() method might not be called.");
            serializer.Write(format.CompositeFormat, writer, services);
        }

        /// <summary>
        /// Nested serializers resolved by Configure. Each stays null until then, and every method
        /// that uses one throws SerializationException when it finds it null.
        /// </summary>
        private Serialization.ISerializer? _complexTextSerializer;
        private Serialization.ISerializer? _compositeNumberFormatSerializer;
        private Serialization.ISerializer? _listSerializer;
        private Serialization.ISerializer? _arraySerializer;

        /// <summary>
        /// Resolves the four nested serializers once from the container; later calls return at once
        /// without resolving again.
        /// </summary>
        public void Configure(Serialization.Resolvers.ResolverContainer resolverContainer)
        {
            if (IsConfigured)
            {
                return;
            }

            // Looks up the resolver for the type and asks it to resolve that type, passing true as
            // the second argument.
            Serialization.ISerializer ResolveSerializer(
                Serialization.Resolvers.ResolverContainer container, Type type)
            {
                var resolver = container.GetResolver(type);
                return resolver.Resolve(type, true);
            }
            _listSerializer = ResolveSerializer(resolverContainer, typeof(ImmutableList<DataDimensionDefinition>));
            _arraySerializer = ResolveSerializer(resolverContainer, typeof(ImmutableArray<DataDimensionDefinition>));
            _complexTextSerializer = ResolveSerializer(resolverContainer, typeof(Text));
            _compositeNumberFormatSerializer = ResolveSerializer(resolverContainer, typeof(NumberFormatting.ICompositeNumberFormat));

            // Set only after all four serializers are resolved, so a failure part way through
            // leaves the serializer unconfigured and lets a later call try again.
            IsConfigured = true;
        }
    }
}
