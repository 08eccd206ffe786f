/*
 * Copies filters with their keys rewritten through a KeyMap, so that a cloned filter refers to
 * cloned objects rather than the originals. GenerateKeyMap pairs a filter's own key with a newly
 * generated one. The public CloneWithKeyMap applies a map to the filter's core key, hands any
 * value source to the value-source cloner, and then uses a type switch to remap the keys held by
 * each concrete filter kind. Single-key filters swap their key only when the map holds it, while
 * collection filters replace mapped members and keep unmapped ones.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Cloning;

public sealed class FilterUniqueCloner : IUniqueCloner<IFilter>
{
    /// <summary>
    /// Supplies fresh filter keys, both in GenerateKeyMap and for any filter being cloned whose
    /// core key is empty.
    /// </summary>
    private readonly IUniqueKeyGenerator<FilterKey> _keyGenerator;
    /// <summary>
    /// Receives the same key map, so a value-mapped filter's source is remapped consistently with
    /// the filter itself.
    /// </summary>
    private readonly IUniqueCloner<ValueSource> _valueSourceUniqueCloner;

    public FilterUniqueCloner(
        IUniqueKeyGenerator<FilterKey> keyGenerator,
        IUniqueCloner<ValueSource> valueSourceUniqueCloner)
    {
        _keyGenerator = keyGenerator ?? throw new ArgumentNullException(nameof(keyGenerator));
        _valueSourceUniqueCloner = valueSourceUniqueCloner ?? throw new ArgumentNullException(nameof(valueSourceUniqueCloner));
    }

    private static ColumnsFilter CloneWithKeyMap(ColumnsFilter columnsFilter, KeyMap keyMap)
    {
        // Pairs each dimension key with its mapped key; dimension keys missing from the map are
        // left out of the pairs and therefore stay unchanged below.
        var updatedKeys = columnsFilter.DimensionKeys
            .Select(x => (Original: x, Updated: keyMap.GetValue(x)))
            .Where(x => x.Updated.HasValue)
            .Select(x => (Original: x.Original, Updated: x.Updated!.Value))
            .Memoize();
        // Example: dimensions [A, B] with map A→A2 give [B] then Union [A2], so [B, A2]. Mapped
        // keys move to the end, and because Except and Union are set operations, duplicate keys
        // collapse to one.
        var updatedDimensions = columnsFilter.DimensionKeys
            .Except(updatedKeys.Select(x => x.Original))
            .Union(updatedKeys.Select(x => x.Updated));
        var result = columnsFilter.WithDimensions(updatedDimensions);
        return result;
    }

    private static GanttSwimlanesFilter CloneWithKeyMap(GanttSwimlanesFilter swimlaneFilter, KeyMap keyMap)
    {
        var updatedKeys = swimlaneFilter.SwimlaneKeys
            .Select(x => (Original: x, Updated: keyMap.GetValue(x)))
            .Where(x => x.Updated.HasValue)
            .Select(x => (Original: x.Original, Updated: x.Updated!.Value))
            .Memoize();
        // Same replacement as for column dimensions, applied to swimlane keys.
        var updatedDimensions = swimlaneFilter.SwimlaneKeys
            .Except(updatedKeys.Select(x => x.Original))
            .Union(updatedKeys.Select(x => x.Updated));
        var result = swimlaneFilter.WithSwimlaneKeys(updatedDimensions);
        return result;
    }

    private static ModifierFilter CloneWithKeyMap(ModifierFilter modifierFilter, KeyMap keyMap)
    {
        var modifierKeyToUpdate = modifierFilter.ModifierKey;
        // When the map has no entry for the modifier key, the filter is returned as it was.
        if (keyMap.TryGet(modifierKeyToUpdate, out var updatedModifierKey))
        {
            modifierFilter = modifierFilter.WithModifierKey(updatedModifierKey);
        }
        return modifierFilter;
    }

    private static PlotSpecificAuxiliaryFilter CloneWithKeyMap(PlotSpecificAuxiliaryFilter plotSpecificAuxiliaryFilter, KeyMap keyMap)
    {
        var keyToUpdate = plotSpecificAuxiliaryFilter.Key;
        if (keyMap.TryGet(keyToUpdate, out var updatedKey))
        {
            plotSpecificAuxiliaryFilter = plotSpecificAuxiliaryFilter.WithKey(updatedKey);
        }
        return plotSpecificAuxiliaryFilter;
    }

    private static PlotSpecificValueAxisFilter CloneWithKeyMap(PlotSpecificValueAxisFilter plotSpecificValueAxisFilter, KeyMap keyMap)
    {
        var keyToUpdate = plotSpecificValueAxisFilter.Key;
        if (keyMap.TryGet(keyToUpdate, out var updatedKey))
        {
            plotSpecificValueAxisFilter = plotSpecificValueAxisFilter.WithKey(updatedKey);
        }
        return plotSpecificValueAxisFilter;
    }

    private static RowsFilter CloneWithKeyMap(RowsFilter rowsFilter, KeyMap keyMap)
    {
        var updatedKeys = rowsFilter.DimensionKeys
            .Select(x => (Original: x, Updated: keyMap.GetValue(x)))
            .Where(x => x.Updated.HasValue)
            .Select(x => (Original: x.Original, Updated: x.Updated!.Value))
            .Memoize();
        // Same replacement as for columns, so remapped row keys also end up after the unmapped
        // ones.
        var updatedDimensions = rowsFilter.DimensionKeys
            .Except(updatedKeys.Select(x => x.Original))
            .Union(updatedKeys.Select(x => x.Updated));
        var result = rowsFilter.WithDimensions(updatedDimensions);
        return result;
    }

    private static SeriesFilter CloneWithKeyMap(SeriesFilter seriesFilter, KeyMap keyMap)
    {
        var updatedKeys = seriesFilter.Series
            .Select(x => (Original: x, Updated: keyMap.GetValue(x)))
            .Where(x => x.Updated.HasValue)
            .Select(x => (Original: x.Original, Updated: x.Updated!.Value))
            .Memoize();
        var updatedSeries = seriesFilter.Series
             .Except(updatedKeys.Select(x => x.Original))
             .Union(updatedKeys.Select(x => x.Updated));

        // The merged series sequence is materialized into an immutable array before being passed
        // to WithSeries.
        var result = seriesFilter.WithSeries(updatedSeries.ToImmutableArray());
        return result;
    }

    private static SpecificCellsFilter CloneWithKeyMap(SpecificCellsFilter specificCellsFilter, KeyMap keyMap)
    {
        // A cell is remapped only when both its column key and its row key are in the map. For
        // example, cell (C1, R1) with only C1→C2 mapped keeps (C1, R1) unchanged.
        var updatedKeys = specificCellsFilter.CellKeys
            .Select(x => (Original: x, Updated: (ColumnKey: keyMap.GetValue(x.ColumnKey), RowKey: keyMap.GetValue(x.RowKey))))
            .Where(x => x.Updated.ColumnKey.HasValue && x.Updated.RowKey.HasValue)
            .Select(x => (Original: x.Original, Updated: new CellStructureKey(x.Updated.ColumnKey!.Value, x.Updated.RowKey!.Value)))
            .Memoize();
        var updatedCellKeys = specificCellsFilter.CellKeys
            .Except(updatedKeys.Select(x => x.Original))
            .Union(updatedKeys.Select(x => x.Updated));

        var result = specificCellsFilter.WithCellKeys(updatedCellKeys);
        return result;
    }

    private static TagFilter CloneWithKeyMap(TagFilter tagFilter, KeyMap keyMap)
    {
        var keyToUpdate = tagFilter.TagKey;
        if (keyMap.TryGet(keyToUpdate, out var updatedKey))
        {
            tagFilter = tagFilter.WithKey(updatedKey);
        }
        return tagFilter;
    }

    public IFilter CloneWithKeyMap(IFilter filter, KeyMap keyMapper)
    {
        var filterCore = filter.FilterCore;
        var filterKeyToUpdate = filterCore.Key;
        // An empty core key always receives a new generated key, even when the map is empty, so
        // the clone does not carry an empty key.
        if (filterKeyToUpdate.IsEmpty)
        {
            var updatedKeyFilterCore = filterCore.WithKey(_keyGenerator.GetNext());
            filter = filter.WithFilterCore(updatedKeyFilterCore);
        }
        else if (keyMapper.TryGet(filterKeyToUpdate, out var updatedKey))
        {
            var updatedKeyFilterCore = filterCore.WithKey(updatedKey);
            filter = filter.WithFilterCore(updatedKeyFilterCore);
        }

        // The value source is replaced before the type switch, so the switch below matches on the
        // filter that already has the updated source.
        if (filter is IValueMappedFilter valueMappedFilter)
        {
            var clonedValueMappedFilter = _valueSourceUniqueCloner.CloneWithKeyMap(valueMappedFilter.ValueSource, keyMapper);
            filter = valueMappedFilter.WithValueSource(clonedValueMappedFilter);
        }

        // Filter types not listed here keep only the core-key and value-source updates made above.
        filter = filter switch
        {
            ColumnsFilter columnsFilter => CloneWithKeyMap(columnsFilter, keyMapper),
            RowsFilter rowsFilter => CloneWithKeyMap(rowsFilter, keyMapper),
            SpecificCellsFilter specificCellsFilter => CloneWithKeyMap(specificCellsFilter, keyMapper),
            ModifierFilter modifierFilter => CloneWithKeyMap(modifierFilter, keyMapper),
            PlotSpecificAuxiliaryFilter plotSpecificAuxiliaryFilter => CloneWithKeyMap(plotSpecificAuxiliaryFilter, keyMapper),
            PlotSpecificValueAxisFilter plotSpecificValueAxisFilter => CloneWithKeyMap(plotSpecificValueAxisFilter, keyMapper),
            TagFilter tagFilter => CloneWithKeyMap(tagFilter, keyMapper),
            SeriesFilter seriesFilter => CloneWithKeyMap(seriesFilter, keyMapper),
            GanttSwimlanesFilter swimlaneFilter => CloneWithKeyMap(swimlaneFilter, keyMapper),
            _ => filter
        };
        return filter;
    }

    /// <summary>
    /// Produces the single-entry map old key → new key for the filter's own key, which
    /// CloneWithKeyMap then applies to the core key.
    /// </summary>
    public KeyMap GenerateKeyMap(IFilter original)
    {
        var key = original.FilterCore.Key;
        // No entry is created for an empty key, because CloneWithKeyMap gives such a filter a
        // fresh key on its own.
        if (key.IsEmpty)
        {
            return KeyMap.Empty;
        }
        // Each call draws the next key from the generator, so calling this twice for the same
        // filter consumes two keys.
        var updatedKey = _keyGenerator.GetNext();
        return KeyMap.Create(key, updatedKey);
    }
}
