/*
 * Remaps a series definition's references to a value axis and a data dimension using a map built
 * by other cloners, and creates no keys of its own.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Cloning;

/// <summary>
/// Unique cloner for <see cref="SeriesDefinition"/> objects.
/// </summary>
public sealed class SeriesDefinitionCloner : IUniqueCloner<SeriesDefinition>
{
    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public SeriesDefinitionCloner()
    {
    }

    /// <inheritdoc />
    public SeriesDefinition CloneWithKeyMap(SeriesDefinition original, KeyMap keyMap)
    {
        // Each reference is replaced only when the map has an entry for it; otherwise the original
        // key stays.
        if (keyMap.TryGet<ValueAxisKey>(original.ValueAxisKey, out var newValueAxisKey))
        {
            original = original.WithValueAxisKey(newValueAxisKey);
        }

        if (keyMap.TryGet<DataDimensionKey>(original.DataKey, out var newDataKey))
        {
            original = original.WithDataKey(newDataKey);
        }

        return original;
    }

    /// <inheritdoc />
    public KeyMap GenerateKeyMap(SeriesDefinition original)
    {
        // Nothing is generated here, so all remapping depends on pairs that other cloners put in
        // the map.
        return KeyMap.Empty;
    }
}
