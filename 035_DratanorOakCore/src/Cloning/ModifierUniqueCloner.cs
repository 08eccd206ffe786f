/*
 * Copies a modifier tree so that the copy carries new keys while its internal references point
 * into the copy. The work takes two passes. GenerateKeyMap walks the tree and pairs each existing
 * key with a newly generated one: the core key, the include and exclude filters, the children of
 * groups, plot definitions and value sources. CloneWithKeyMap then walks the same shapes and
 * rewrites keys through that map. A key the map lacks is left as it was, so the map should come
 * from the same tree. Filters, plot definitions and value sources are handled by the injected
 * cloners.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Cloning;

/// <inheritdoc />
public sealed class ModifierUniqueCloner : IUniqueCloner<IModifier>
{
    private readonly IUniqueCloner<ImmutableArray<IFilter>> _filterArrayCloner;
    private readonly IUniqueKeyGenerator<ModifierKey> _keyGenerator;
    private readonly IUniqueCloner<IPlotDefinition> _plotDefinitionCloner;
    private readonly IUniqueCloner<ValueSource> _valueSourceProviderCloner;

    /// <inheritdoc />
    public ModifierUniqueCloner(IUniqueKeyGenerator<ModifierKey> keyGenerator, IUniqueCloner<ImmutableArray<IFilter>> filterArrayCloner,
        IUniqueCloner<IPlotDefinition> plotDefinitionCloner, IUniqueCloner<ValueSource> valueSourceProviderCloner)
    {
        _keyGenerator = keyGenerator ?? throw new ArgumentNullException(nameof(keyGenerator));
        _filterArrayCloner = filterArrayCloner ?? throw new ArgumentNullException(nameof(filterArrayCloner));
        _plotDefinitionCloner = plotDefinitionCloner ?? throw new ArgumentNullException(nameof(plotDefinitionCloner));
        _valueSourceProviderCloner = valueSourceProviderCloner ?? throw new ArgumentNullException(nameof(valueSourceProviderCloner));
    }

    /// <summary>
    /// Clones the child modifiers of a ModifierGroup, using the provided key map to update any references to keys that have changed.
    /// </summary>
    /// <param name="modifierGroup">The ModifierGroup to clone</param>
    /// <param name="keyMap">The key map to use for updating references to keys</param>
    /// <returns>A new ModifierGroup with updated child modifiers</returns>
    private IModifier CloneModifierChildren(ModifierGroup modifierGroup, KeyMap keyMap)
    {
        // Capacity equals the child count so MoveToImmutable can take over the buffer; it throws
        // if the count differs, which the one-to-one loop rules out.
        ImmutableArray<IModifier>.Builder builder = ImmutableArray.CreateBuilder<IModifier>(modifierGroup.Modifiers.Length);

        foreach (IModifier item in modifierGroup.Modifiers)
        {
            // Children go back through the public entry point, so nested groups recurse to any
            // depth with the same map.
            builder.Add(CloneWithKeyMap(item, keyMap));
        }

        return modifierGroup.WithModifiers(builder.MoveToImmutable());
    }

    /// <summary>
    /// Each segment gets a brand-new key from DataSegmentKey.CreateUnique instead of from the key
    /// map. Segment keys never enter the map, so the map cannot translate the old segment keys.
    /// </summary>
    private IModifier DataModifier(DataModifier dataModifier)
    {
        // With no segments the modifier is returned as is, without rebuilding an empty list.
        if (dataModifier.Segments.Count == 0)
        {
            return dataModifier;
        }

        var segments = dataModifier.Segments
            .Select(s => s.WithKey(DataSegmentKey.CreateUnique()))
            .ToImmutableList();

        return dataModifier.WithSegments(segments);
    }

    /// <summary>
    /// Recursively traverses the modifier tree, generating new keys and populating the key map.
    /// </summary>
    /// <param name="modifier">The root modifier to process</param>
    /// <param name="builder">The key map builder to populate</param>
    private void MapKeys(IModifier modifier, KeyMap.Builder builder)
    {
        // Follows the same order as CloneWithKeyMap: core, group children, plot definition, value
        // source. A modifier that is several of these kinds contributes keys from each.
        MapKeys(modifier.ModifierCore, builder);

        if (modifier is ModifierGroup group)
        {
            foreach (IModifier child in group.Modifiers)
            {
                MapKeys(child, builder);
            }
        }

        if (modifier is IPlotDefinitionProvider plotDefinitionProvider)
        {
            builder.Add(_plotDefinitionCloner.GenerateKeyMap(plotDefinitionProvider.PlotDefinition));
        }

        if (modifier is IValueSourceProvider valueSourceProvider)
        {
            builder.Add(_valueSourceProviderCloner.GenerateKeyMap(valueSourceProvider.ValueSource));
        }
    }

    private void MapKeys(ModifierCore core, KeyMap.Builder keyMapBuilder)
    {
        ModifierKey key = core.Key;

        // Empty keys are not mapped; instead the clone pass gives an empty-keyed core a fresh key
        // directly.
        if (!key.IsEmpty)
        {
            keyMapBuilder.Add(key, _keyGenerator.GetNext());
        }

        keyMapBuilder.Add(_filterArrayCloner.GenerateKeyMap(core.Include));
        keyMapBuilder.Add(_filterArrayCloner.GenerateKeyMap(core.Exclude));
    }

    private ModifierCore ModifierCore(ModifierCore core, KeyMap keyMap)
    {
        ModifierKey key = core.Key;

        // A non-empty key is replaced only when the map holds it: key A mapped to B becomes B, and
        // an unmapped key C stays C. An empty key always receives a newly generated key, because
        // MapKeys never recorded one.
        if (!key.IsEmpty)
        {
            if (keyMap.TryGet(key, out ModifierKey newKey))
            {
                core = core.WithKey(newKey);
            }
        }
        else
        {
            core = core.WithKey(_keyGenerator.GetNext());
        }

        // The filter arrays are cloned through the same map, so any keys inside them are
        // translated alongside the modifier's own key.
        var include = _filterArrayCloner.CloneWithKeyMap(core.Include, keyMap);
        core = core.WithInclude(include);

        var exclude = _filterArrayCloner.CloneWithKeyMap(core.Exclude, keyMap);
        core = core.WithExclude(exclude);

        return core;
    }

    /// <inheritdoc />
    public IModifier CloneWithKeyMap(IModifier original, KeyMap keyMap)
    {
        // The core is replaced before the type checks. Each later step works on the result of the
        // one before, so all the rewrites accumulate on one object.
        ModifierCore core = ModifierCore(original.ModifierCore, keyMap);
        original = original.WithCore(core);

        if (original is ModifierGroup modifierGroup)
        {
            original = CloneModifierChildren(modifierGroup, keyMap);
        }

        if (original is IPlotDefinitionProvider plotDefinitionProvider)
        {
            var pd = _plotDefinitionCloner.CloneWithKeyMap(plotDefinitionProvider.PlotDefinition, keyMap);
            original = plotDefinitionProvider.WithPlotDefinition(pd);
        }

        if (original is IValueSourceProvider valueSourceProvider)
        {
            var vs = _valueSourceProviderCloner.CloneWithKeyMap(valueSourceProvider.ValueSource, keyMap);
            original = valueSourceProvider.WithValueSource(vs);
        }

        // Segment keys are renewed last, independently of the key map.
        if (original is DataModifier dataModifier)
        {
            original = DataModifier(dataModifier);
        }

        return original;
    }

    /// <inheritdoc />
    public KeyMap GenerateKeyMap(IModifier original)
    {
        KeyMap.Builder builder = KeyMap.CreateBuilder();
        MapKeys(original, builder);

        return builder.Create();
    }
}
