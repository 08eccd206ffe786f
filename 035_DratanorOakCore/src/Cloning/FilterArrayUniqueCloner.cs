/*
 * Clones an immutable array of filters through one injected per-filter cloner, building a single
 * merged key map from all filters and then cloning each filter under that shared map, in the
 * original order.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.Cloning;

using static ImmutableArray;
using static KeyMap;

/// <summary>
/// Collection sub-cloner for
/// <c>ImmutableArray&lt;IFilter&gt;</c>: clones each
/// <see cref="IFilter"/> element under the same key map.
/// </summary>
public sealed class FilterArrayUniqueCloner
    : IUniqueCloner<ImmutableArray<IFilter>>
{
    private readonly IUniqueCloner<IFilter> _filterCloner;

    public FilterArrayUniqueCloner(IUniqueCloner<IFilter> filterCloner)
    {
        // A null cloner is rejected here rather than failing on first use.
        _filterCloner = filterCloner ?? throw new ArgumentNullException(nameof(filterCloner));
    }

    public ImmutableArray<IFilter> CloneWithKeyMap(
        ImmutableArray<IFilter> original,
        KeyMap keyMap)
    {
        // Sized to the input so MoveToImmutable succeeds once every filter has been added.
        var builder = CreateBuilder<IFilter>(original.Length);

        foreach (var item in original)
        {
            builder.Add(_filterCloner.CloneWithKeyMap(item, keyMap));
        }

        return builder.MoveToImmutable();
    }

    public KeyMap GenerateKeyMap(ImmutableArray<IFilter> original)
    {
        var keyMapBuilder = CreateBuilder();

        foreach (var item in original)
        {
            keyMapBuilder.Add(_filterCloner.GenerateKeyMap(item));
        }

        return keyMapBuilder.Create();
    }
}
