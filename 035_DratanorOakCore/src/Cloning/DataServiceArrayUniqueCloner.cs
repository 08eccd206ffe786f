/*
 * Clones an immutable array of data services by passing each element to one injected per-element
 * cloner: GenerateKeyMap merges every element's key map into one, and CloneWithKeyMap applies one
 * shared map to every element, keeping their order.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Cloning;

using static ImmutableArray;
using static KeyMap;

/// <summary>
/// Collection sub-cloner for
/// <c>ImmutableArray&lt;IDataService&gt;</c>: clones
/// each element under the same key map.
/// </summary>
public sealed class DataServiceArrayUniqueCloner
    : IUniqueCloner<ImmutableArray<IDataService>>
{
    private readonly IUniqueCloner<IDataService> _dataServiceUniqueCloner;

    public DataServiceArrayUniqueCloner(
        IUniqueCloner<IDataService> dataServiceUniqueCloner)
    {
        _dataServiceUniqueCloner = dataServiceUniqueCloner;
    }

    public ImmutableArray<IDataService> CloneWithKeyMap(
        ImmutableArray<IDataService> original,
        KeyMap keyMap)
    {
        // Capacity equals the source length and exactly one element is added per item, which
        // MoveToImmutable requires.
        var builder = CreateBuilder<IDataService>(original.Length);

        foreach (var item in original)
        {
            builder.Add(_dataServiceUniqueCloner.CloneWithKeyMap(
                item, keyMap));
        }

        return builder.MoveToImmutable();
    }

    public KeyMap GenerateKeyMap(ImmutableArray<IDataService> original)
    {
        // Per-element maps are combined in array order into one map.
        var keyMapBuilder = CreateBuilder();

        foreach (var item in original)
        {
            keyMapBuilder.Add(
                _dataServiceUniqueCloner.GenerateKeyMap(item));
        }

        return keyMapBuilder.Create();
    }
}
