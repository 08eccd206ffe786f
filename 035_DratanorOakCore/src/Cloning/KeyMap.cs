/*
 * Maps old keys to new keys of any type, stored as object-to-object entries in an immutable
 * dictionary. Cloners fill it through Builder before it is frozen. A lookup succeeds only when the
 * stored value has the same type as the requested key, so a key never yields a value of a
 * different type. Builder.Add and Merge let later entries overwrite earlier ones with the same old
 * key.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Cloning;

// Must be public because some clones use other clones (gantt structure internaly uses a clone for each gantt activity)
public sealed class KeyMap
{
    /// <summary>
    /// Mutable accumulator that cloners share while walking nested objects; Create freezes it into
    /// a KeyMap.
    /// </summary>
    public class Builder
    {
        private readonly ImmutableDictionary<object, object>.Builder _keyMap;
        
        public Builder() : this(ImmutableDictionary.CreateBuilder<object, object>())
        {
        }

        /// <summary>
        /// Uses the given dictionary builder as is, so entries added here go straight into it.
        /// </summary>
        public Builder(ImmutableDictionary<object, object>.Builder builder)
        {
            _keyMap = builder;
        }
        
        /// <summary>
        /// Copies entries using indexer assignment, so a duplicate old key takes the incoming value
        /// instead of throwing.
        /// </summary>
        internal void Add(KeyMap map)
        {
            foreach (var (key, value) in map._keyMap)
            {
                _keyMap[key] = value;
            }
        }

        /// <summary>
        /// The null-forgiving operators only silence warnings; a null old key would still be
        /// rejected by the dictionary.
        /// </summary>
        public void Add<T>(T oldKey, T newKey)
        {
            _keyMap[oldKey!] = newKey!;
        }
        
        public KeyMap Create()
        {
            return new KeyMap(_keyMap.ToImmutable());
        }
    }

    public static KeyMap.Builder CreateBuilder()
    {
        return new KeyMap.Builder();
    }

    /// <summary>
    /// ToImmutableDictionary throws when one old key appears with two different new keys, unlike
    /// Builder.Add.
    /// </summary>
    public static KeyMap Create<T>(IEnumerable<(T, T)> entries)
    {
        var keyMap = entries.ToImmutableDictionary(x => (object)x.Item1, x => (object)x.Item2);
        return new KeyMap(keyMap);
    }

    public static KeyMap Create<T>(T oldKey, T newKey)
    {
        var keyMap = ImmutableDictionary.Create<object, object>().Add(oldKey!, newKey!);
        return new KeyMap(keyMap);
    }
    
    /// <summary>
    /// Shared instance returned by cloners that have nothing to map.
    /// </summary>
    public static KeyMap Empty { get; } = new KeyMap(ImmutableDictionary<object, object>.Empty);

    private KeyMap(ImmutableDictionary<object, object> keyMap)
    {
        _keyMap = keyMap ?? throw new ArgumentNullException(nameof(_keyMap));
    }

    private readonly ImmutableDictionary<object, object> _keyMap;
    
    /// <summary>
    /// Returns Default when the key is missing or is mapped to a value of another type.
    /// </summary>
    public T GetValueOrDefault<T>(T key, T Default) where T : struct
    {
        if (_keyMap.TryGetValue(key, out var value))
        {
            if (value is T typed)
            {
                return typed;
            }
        }

        return Default;
    }
    
    /// <summary>
    /// Same lookup as GetValueOrDefault, but a miss or a type mismatch gives null.
    /// </summary>
    public T? GetValue<T>(T key) where T : struct
    {
        if (_keyMap.TryGetValue(key, out var value))
        {
            if (value is T typed)
            {
                return typed;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Returns a new map and leaves this one unchanged; entries from other win on duplicates, so
    /// {a→b} merged with {a→c} gives {a→c}.
    /// </summary>
    public KeyMap Merge(KeyMap other)
    {
        var newMapBuilder = _keyMap.ToBuilder();
        foreach (var key in other._keyMap)
        {
            newMapBuilder[key.Key] = key.Value;
        }

        return new KeyMap(newMapBuilder.ToImmutable());
    }

    /// <summary>
    /// The builder starts from a copy of this map's entries, so adding to it leaves this map as it
    /// was.
    /// </summary>
    public KeyMap.Builder ToBuilder()
    {
        return new KeyMap.Builder(_keyMap.ToBuilder());
    }

    /// <summary>
    /// On a miss or type mismatch it returns false with default, which the cloners treat as keep
    /// the key unchanged.
    /// </summary>
    public bool TryGet<T>(T key, out T newKey)
    {
        if (_keyMap.TryGetValue(key, out var value))
        {
            if (value is T typed)
            {
                newKey = typed;
                return true;
            }
        }

        newKey = default!;
        return false;
    }
}
