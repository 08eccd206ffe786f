using System.Collections;

namespace Dratanor.Library.Serializable.Collections;

/// <summary>
/// A list that keeps its items in order and also finds them by the key that the given selector
/// reads from each item. Keys are unique.
/// </summary>
public sealed class LookupList<TKey, TValue> : IEnumerable<TValue>
{
    private readonly Func<TValue, TKey> _keySelector;
    private readonly List<TValue> _items = new();
    private readonly Dictionary<TKey, TValue> _byKey = new();

    public LookupList(Func<TValue, TKey> keySelector)
    {
        _keySelector = keySelector ?? throw new ArgumentNullException(nameof(keySelector));
    }

    public int Count => _items.Count;

    public void Add(TValue item) => Insert(_items.Count, item);

    public void Insert(int index, TValue item)
    {
        if (index < 0 || index > _items.Count)
            throw new ArgumentOutOfRangeException(nameof(index));

        // Throws on a key that is already present, before the list changes.
        _byKey.Add(_keySelector(item), item);
        _items.Insert(index, item);
    }

    public bool Contains(TValue item) => _items.Contains(item);

    public bool ContainsKey(TKey key) => _byKey.ContainsKey(key);

    public TValue GetByIndex(int index) => _items[index];

    public TValue GetByKey(TKey key) => _byKey[key];

    public int IndexOfValue(TValue item) => _items.IndexOf(item);

    public bool TryRemove(TValue item)
    {
        if (!_items.Remove(item))
            return false;

        _byKey.Remove(_keySelector(item));
        return true;
    }

    public IEnumerator<TValue> GetEnumerator() => _items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
