/*
 * Copies a ValueSource by swapping its column key value and row key value for their mapped
 * replacements. A key missing from the map keeps its value, and the cloner adds no entries of its
 * own to the map.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Cloning;

/// <summary>
/// Unique cloner for <see cref="ValueSource"/> whose key map contains <see cref="Dratanor.Data.Infrastructure.DataDimensionKey"/> values.
/// </summary>
public sealed class ValueSourceUniqueCloner : IUniqueCloner<ValueSource>
{
    /// <inheritdoc/>
    public ValueSource CloneWithKeyMap(ValueSource original, KeyMap keyMap)
    {
        var columnKey = original.ColumnKey;
        if (keyMap.TryGet(columnKey.Value, out var mappedColumnKey))
        {
            // The key keeps its own wrapper, and only its value is replaced before it is set on
            // the updated source.
            original = columnKey.WithValue(mappedColumnKey).Pipe(original.WithColumnKey);
        }

        var rowKey = original.RowKey;
        if (keyMap.TryGet(rowKey.Value, out var mappedRowKey))
        {
            original = rowKey.WithValue(mappedRowKey).Pipe(original.WithRowKey);
        }

        return original;
    }

    /// <inheritdoc/>
    public KeyMap GenerateKeyMap(ValueSource original)
    {
        return KeyMap.Empty;
    }
}
