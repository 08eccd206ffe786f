using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Cloning;

/// <summary>
/// Unique cloner for an
/// <see cref="IDataService"/> instance. Generates a key map from the
/// service's key to a fresh <see cref="DataServiceKey"/> obtained from the injected
/// <see cref="IUniqueKeyGenerator{T}"/>, and returns a copy of the
/// service with the mapped key (via
/// <see cref="IDataService.WithKey(DataServiceKey)"/>).
/// </summary>
public sealed class DataServiceUniqueCloner
    : IUniqueCloner<IDataService>
{
    private readonly IUniqueKeyGenerator<DataServiceKey> _keyGenerator;

    public DataServiceUniqueCloner(
        IUniqueKeyGenerator<DataServiceKey> keyGenerator)
    {
        _keyGenerator = keyGenerator;
    }

    public IDataService CloneWithKeyMap(IDataService original, KeyMap keyMap)
    {
        // A service whose key is not in the map is returned unchanged, as the same instance.
        if (!keyMap.TryGet(original.Key, out var newKey)) { return original; }
        return original.WithKey(newKey);
    }

    public KeyMap GenerateKeyMap(IDataService original)
    {
        var oldKey = original.Key;
        // An empty key is never remapped, so copies of unkeyed services keep the empty key.
        if (oldKey.IsEmpty) { return KeyMap.Empty; }
        // One fresh key is drawn from the generator for each keyed service on every call.
        return KeyMap.Create(oldKey, _keyGenerator.GetNext());
    }
}
