/*
 * Read-only map over two parallel arrays where index i pairs key i with value i. Lookups scan the
 * keys linearly with default equality. Duplicate keys are not rejected, so IndexOf finds the
 * first.
 */
using System.Collections.Immutable;

namespace Dratanor.Library.Immutability;

public struct ImmutableMapSlim<TKey, TValue>
{
    private readonly ImmutableArray<TKey> _keys;
    private readonly ImmutableArray<TValue> _values;

    public ImmutableMapSlim(ImmutableArray<TKey> keys, ImmutableArray<TValue> values)
    {
        if (keys.Length != values.Length)
        {
            throw new InvalidOperationException("The keys and values must be of the same length.");
        }

        _keys = keys;
        _values = values;
    }

    public int Count => _keys.Length;

    public ImmutableArray<TKey> Keys => _keys;

    public ImmutableArray<TValue> Values => _values;

    public bool ContainsKey(TKey key)
    {
        return _keys.Contains(key);
    }

    public TKey GetKeyByIndex(int index)
    {
        return _keys[index];
    }

    public TValue GetValueByIndex(int index)
    {
        return _values[index];
    }

    /// <summary>
    /// A missing key gives index -1, so the array indexer throws instead of returning a default.
    /// </summary>
    public TValue GetValueByKey(TKey key)
    {
        var index = _keys.IndexOf(key);
        return GetValueByIndex(index);
    }

    public int IndexOf(TKey key)
    {
        return _keys.IndexOf(key);
    }

    /// <summary>
    /// Returns a copy that shares the keys and has one value replaced; this map is left unchanged.
    /// </summary>
    public ImmutableMapSlim<TKey, TValue> SetValue(int index, TValue value)
    {
        var newValues = _values.SetItem(index, value);
        return new ImmutableMapSlim<TKey, TValue>(_keys, newValues);
    }
}
