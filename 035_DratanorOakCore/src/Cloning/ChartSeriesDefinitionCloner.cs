using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Cloning;

/// <summary>
/// Unique cloner for <see cref="ChartSeriesDefinition"/>. Owns no keys
/// of its own; remaps its value axis and data keys through the
/// supplied key map.
/// </summary>
public sealed class ChartSeriesDefinitionCloner
    : IUniqueCloner<ChartSeriesDefinition>
{
    /// <summary>
    /// Each key is looked up on its own, so a series whose keys are absent from the map comes back
    /// as the same instance, and one found key changes only that property.
    /// </summary>
    public ChartSeriesDefinition CloneWithKeyMap(ChartSeriesDefinition original, KeyMap keyMap)
    {
        ValueAxisKey newValueAxisKey;
        DataDimensionKey newDataKey;

        if (keyMap.TryGet(original.ValueAxisKey, out newValueAxisKey)) { original = original with { ValueAxisKey = newValueAxisKey }; }
        if (keyMap.TryGet(original.DataKey, out newDataKey)) { original = original with { DataKey = newDataKey }; }
        return original;
    }

    /// <summary>
    /// A series owns no keys, so it contributes nothing to a combined map.
    /// </summary>
    public KeyMap GenerateKeyMap(ChartSeriesDefinition original)
    {
        return KeyMap.Empty;
    }
}
