/*
 * Rebuilds an ImmutableList from stored item meta objects, appending them in stream order after
 * the elements of any current list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class ImmutableListMetaObject<TItem> : IMetaObject
{
    private readonly List<IMetaObject> _items;

    public ImmutableListMetaObject(List<IMetaObject> items)
    {
        _items = items ?? throw new ArgumentNullException(nameof(items));
    }

    /// <inheritdoc />
    public object GetValue(object currentValue)
    {
        ImmutableList<TItem>.Builder builder = ImmutableList.CreateBuilder<TItem>();
        if (currentValue != null)
        {
            // A non-null current value must be an ImmutableList of TItem, or this cast throws
            // InvalidCastException.
            builder.AddRange((ImmutableList<TItem>)currentValue);
        }

        foreach (IMetaObject item in _items)
        {
            var i = (TItem)item.GetValue();
            builder.Add(i);
        }

        return builder.ToImmutable();
    }
}
