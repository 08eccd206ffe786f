/*
 * Decides whether a structure dimension's data is shown. The passthrough inspector shows
 * everything. The data inspector looks up each dimension's data key in a map built from data
 * dimension definitions.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Tables;

public partial interface IVisibilityInspector
{
}

public sealed class PassthroughVisibilityInspector : IVisibilityInspector
{
    //=== [Singleton Instance] ================================================

    public static readonly PassthroughVisibilityInspector Instance = new();

    //=== [Implementation of Interface] =======================================

    public bool IsDataVisible(StructureDimensionDefinition input) => true;
}

public sealed class DataVisibilityInspector : IVisibilityInspector
{
    private readonly ImmutableDictionary<DataDimensionKey, bool> _map;

    //=== [Constructor] =======================================================

    public static DataVisibilityInspector Create(ImmutableArray<DataDimensionDefinition> source)
    {
        // ToImmutableDictionary throws if two definitions share a key.
        return new DataVisibilityInspector(source.ToImmutableDictionary(x => x.Key, x => x.IsVisible));
    }

    public DataVisibilityInspector(ImmutableDictionary<DataDimensionKey, bool> map)
    {
        _map = map;
    }

    //=== [Implementation of Interface] =======================================

    public bool IsDataVisible(StructureDimensionDefinition input)
    {
        // A key that is not in the map reads as false, so unknown dimensions are hidden.
        return _map.GetValueOrDefault(input.DataKey);
    }
}
