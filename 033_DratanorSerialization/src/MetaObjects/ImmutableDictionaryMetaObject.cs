/*
 * Rebuilds an ImmutableDictionary by adding each item's KeyValuePair value to a builder, after
 * first copying in the entries of any current dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class ImmutableDictionaryMetaObject<TKey, TValue> : IMetaObject
{
    private readonly List<IMetaObject> _items;

    public ImmutableDictionaryMetaObject(List<IMetaObject> items)
    {
        _items = items ?? throw new ArgumentNullException(nameof(items));
    }

    /// <inheritdoc />
    public object GetValue(object? currentValue)
    {
        ImmutableDictionary<TKey, TValue>.Builder builder = ImmutableDictionary.CreateBuilder<TKey, TValue>();
        if (currentValue != null)
        {
            builder.AddRange((ImmutableDictionary<TKey, TValue>)currentValue);
        }

        foreach (IMetaObject item in _items)
        {
            var kvp = (KeyValuePair<TKey, TValue>)item.GetValue();
            // The builder throws when a key is already present with a different value, whether
            // that key came from the current dictionary or an earlier item.
            builder.Add(kvp);
        }

        return builder.ToImmutable();
    }
}
