/*
 * Rebuilds an ImmutableHashSet from stored item meta objects, starting from the elements of any
 * current set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class ImmutableHashSetMetaObject<TKey> : IMetaObject
{
    private readonly List<IMetaObject> _items;

    public ImmutableHashSetMetaObject(List<IMetaObject> items)
    {
        _items = items ?? throw new ArgumentNullException(nameof(items));
    }

    /// <inheritdoc />
    public object GetValue(object? currentValue)
    {
        ImmutableHashSet<TKey>.Builder builder = ImmutableHashSet.CreateBuilder<TKey>();
        if (currentValue != null)
        {
            builder.UnionWith((ImmutableHashSet<TKey>)currentValue);
        }

        foreach (IMetaObject item in _items)
        {
            var i = (TKey)item.GetValue();
            // The builder ignores an element that is already present, so duplicates in the stream,
            // or overlap with the current set, collapse to one entry.
            builder.Add(i);
        }

        return builder.ToImmutable();
    }
}
