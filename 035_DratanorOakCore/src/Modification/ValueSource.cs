/*
 * Describes where a value is read from as a column key and a row key. Each key is either Automatic
 * or set to a specific dimension key. The internal methods turn that choice into a data pointer, a
 * pointer constraint or a concrete cell key, with manual keys overriding whatever the caller
 * passes in. WithColumnKey and WithRowKey return new instances rather than changing this one.
 */
using System;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification
{
    public sealed class ValueSource : IDataEquatable<ValueSource>
    {
        public sealed class Serializer : CompositeSerializer<ValueSource>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember(0, x => x.ColumnKey);
                RegisterMember(1, x => x.RowKey);
            }
        }

        /// <summary>
        /// The shared empty is built on first use, with both keys Automatic.
        /// </summary>
        private static readonly Lazy<ValueSource> s_empty = new(() => new(
            ModableValue<DataDimensionKey>.Automatic(),
            ModableValue<DataDimensionKey>.Automatic()));

        public ValueSource(
            ModableValue<DataDimensionKey> columnKey,
            ModableValue<DataDimensionKey> rowKey)
        {
            ColumnKey = columnKey;
            RowKey = rowKey;
        }

        public static ValueSource Empty => s_empty.Value;

        public ModableValue<DataDimensionKey> ColumnKey
        {
            get;
        }

        public ModableValue<DataDimensionKey> RowKey
        {
            get;
        }

        /// <summary>
        /// Any mode other than Automatic yields the stored key. ToConstraint, by contrast, yields a
        /// key only for Manual.
        /// </summary>
        private DataDimensionKey? GetKeyConstraint(ModableValue<DataDimensionKey> key)
        {
            return
                key.Mode == SettingMode.Automatic
                    ? null
                    : key.Value;
        }

        internal DataPointerConstraint GetConstraint()
        {
            return new DataPointerConstraint(
                GetKeyConstraint(ColumnKey),
                GetKeyConstraint(RowKey));
        }

        /// <summary>
        /// Manual keys replace the given ones, and automatic ones keep them. Example: ColumnKey
        /// manual X and RowKey automatic, with arguments A and B, give the cell key (X, B).
        /// </summary>
        internal CellDataKey GetDataKey(DataDimensionKey columnKey, DataDimensionKey rowKey)
        {
            if (ColumnKey.Mode == SettingMode.Manual)
                columnKey = ColumnKey.Value;
            if (RowKey.Mode == SettingMode.Manual)
                rowKey = RowKey.Value;
            return new CellDataKey(columnKey, rowKey);
        }

        internal IDataPointer GetDataPointer()
        {
            // When the bitwise AND of the two modes equals Manual, the pointer names one cell.
            // Otherwise a manual column, then a manual row, gives a partial pointer in that
            // direction. With neither, the shared inherit pointer is returned.
            if ((ColumnKey.Mode & RowKey.Mode) == SettingMode.Manual)
                return new SpecificDataPointer(new CellDataKey(ColumnKey.Value, RowKey.Value));
            if (ColumnKey.Mode == SettingMode.Manual)
                return new PartialDataPointer(ColumnKey.Value,
                    DimensionDirection.Column);
            if (RowKey.Mode == SettingMode.Manual)
                return new PartialDataPointer(RowKey.Value, DimensionDirection.Row);
            return InheritDataPointer.Instance;
        }

        public bool IsDataEqual(ValueSource? other)
        {
            // Null is unequal; each key is compared through its own IsDataEqual.
            return ReferenceEquals(this, other) ||
                   other is not null && ColumnKey.IsDataEqual(other.ColumnKey) &&
                   RowKey.IsDataEqual(other.RowKey);
        }

        internal DataPointerConstraint ToConstraint()
        {
            DataDimensionKey? colKeyConstraint = ColumnKey.Mode == SettingMode.Manual
                ? ColumnKey.Value
                : null;
            DataDimensionKey? rowKeyConstraint = RowKey.Mode == SettingMode.Manual
                ? RowKey.Value
                : null;
            return new DataPointerConstraint(colKeyConstraint, rowKeyConstraint);
        }

        public ValueSource WithColumnKey(ModableValue<DataDimensionKey> key)
        {
            return new(key, RowKey);
        }

        public ValueSource WithRowKey(ModableValue<DataDimensionKey> key)
        {
            return new(ColumnKey, key);
        }
    }
}
