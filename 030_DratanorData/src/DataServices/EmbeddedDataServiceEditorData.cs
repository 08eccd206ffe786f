/*
 * Holds editor layout sizes as two immutable maps from DataDimensionKey to a double: one for
 * column widths, one for row heights. Each setter builds a new dictionary and hands it to
 * WithColumnWidths or WithRowHeights, which return a fresh instance that keeps the other map as it
 * was, so an instance never changes once built. Empty is the starting value the data services use,
 * and the nested Serializer stores the two maps as members 0 and 1.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Data.DataServices;

public class EmbeddedDataServiceEditorData : IDataServiceEditorData, IEquatable<EmbeddedDataServiceEditorData>
{
    public sealed class Serializer : CompositeSerializer<EmbeddedDataServiceEditorData>
    {
        protected override void Configure()
        {
            // Members are bound by registered index, so index 0 must stay ColumnWidths and 1
            // RowHeights for stored data to load back into the same maps.
            this.SkipConstructor = true;
            RegisterMember<ImmutableDictionary<DataDimensionKey, double>>(0, nameof(ColumnWidths));
            RegisterMember<ImmutableDictionary<DataDimensionKey, double>>(1, nameof(RowHeights));
        }
    }

    private EmbeddedDataServiceEditorData(
        ImmutableDictionary<DataDimensionKey, double> columnWidths,
        ImmutableDictionary<DataDimensionKey, double> rowHeights)
    {
        ColumnWidths = columnWidths;
        RowHeights = rowHeights;
    }

    public ImmutableDictionary<DataDimensionKey, double> ColumnWidths { get; }
    public ImmutableDictionary<DataDimensionKey, double> RowHeights { get; }

    /// <summary>
    /// A new instance is built on every access, so compare Empty results with Equals rather than by
    /// reference.
    /// </summary>
    public static EmbeddedDataServiceEditorData Empty =>
        new(
            ImmutableDictionary<DataDimensionKey, double>.Empty,
            ImmutableDictionary<DataDimensionKey, double>.Empty);

    public bool Equals(EmbeddedDataServiceEditorData? other) =>
        ReferenceEquals(this, other) ||
        (other is not null &&
            other.ColumnWidths.IsSequenceEqual(ColumnWidths) &&
            other.RowHeights.IsSequenceEqual(RowHeights));

    public override bool Equals(object? obj) =>
        Equals(obj as EmbeddedDataServiceEditorData);

    /// <summary>
    /// Only the two entry counts feed the hash, so maps of the same sizes but different contents
    /// share a hash and are told apart only by Equals.
    /// </summary>
    public override int GetHashCode() =>
        HashCode.Combine(
            ColumnWidths.Count,
            RowHeights.Count);

    /// <summary>
    /// Returns null when the key has no entry, so an unset width stays distinct from a stored 0.
    /// </summary>
    public double? GetColumnWidth(DataDimensionKey key) =>
        ColumnWidths.TryGetValue(key, out var width) ? width : null;

    public EmbeddedDataServiceEditorData SetColumnWidth(DataDimensionKey key, double width) =>
        ColumnWidths.SetItem(key, width)
            .Pipe(WithColumnWidths);

    /// <summary>
    /// Every key gets the same width, and SetItems overwrites keys already present and adds the
    /// rest: widths {A: 10} with keys [A, B] and 20 become {A: 20, B: 20}.
    /// </summary>
    public EmbeddedDataServiceEditorData SetColumnWidths(ImmutableArray<DataDimensionKey> keys, double width) =>
        keys.ToImmutableDictionary(
                key => key,
                _ => width)
            .Pipe(items => ColumnWidths.SetItems(items))
            .Pipe(WithColumnWidths);

    public double? GetRowHeight(DataDimensionKey key) =>
        RowHeights.TryGetValue(key, out var height) ? height : null;

    public EmbeddedDataServiceEditorData SetRowHeight(DataDimensionKey key, double width) =>
        RowHeights.SetItem(key, width)
            .Pipe(WithRowHeights);

    public EmbeddedDataServiceEditorData SetRowHeights(
        ImmutableArray<DataDimensionKey> keys,
        double height) =>
        keys.ToImmutableDictionary(
                key => key,
                _ => height)
            .Pipe(items => RowHeights.SetItems(items))
            .Pipe(WithRowHeights);

    public EmbeddedDataServiceEditorData WithColumnWidths(ImmutableDictionary<DataDimensionKey, double> columnWidths) =>
        new(columnWidths, RowHeights);

    public EmbeddedDataServiceEditorData WithRowHeights(ImmutableDictionary<DataDimensionKey, double> rowHeights) =>
        new(ColumnWidths, rowHeights);
}
