/*
 * Copies a chart category structure, swapping each category's data dimension key for its
 * replacement in the supplied map. The structure owns no keys, so its own map is empty and
 * remapping relies on entries built for the data dimensions elsewhere.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Cloning;

public sealed class ChartCategoryStructureCloner : IUniqueCloner<ChartCategoryStructure>
{
    private static ChartCategoryDefinition CloneWithKeyMap(ChartCategoryDefinition original, KeyMap keyMap)
    {
        // A null result from GetValue means the key is unmapped, so the category keeps its current
        // data key.
        return (keyMap.GetValue(original.DataKey) ?? original.DataKey)
            .Pipe<DataDimensionKey, ChartCategoryDefinition>(original.WithDataKey);
    }

    public ChartCategoryStructure CloneWithKeyMap(ChartCategoryStructure original, KeyMap keyMap)
    {
        return original.Categories.Select(x => CloneWithKeyMap(x, keyMap)).ToImmutableArray()
            .Pipe<ImmutableArray<ChartCategoryDefinition>, ChartCategoryStructure>(original.WithCategories);
    }

    /// <summary>
    /// Contributes no entries because nothing here needs a fresh key.
    /// </summary>
    public KeyMap GenerateKeyMap(ChartCategoryStructure original) => KeyMap.Empty;
}
