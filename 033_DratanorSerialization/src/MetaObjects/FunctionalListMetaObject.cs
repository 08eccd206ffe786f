/*
 * Builds a FunctionalList of TItem from stored item meta objects through an ImmutableArray
 * builder.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Foundation;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class FunctionalListMetaObject<TItem> : IMetaObject
{
    private readonly List<IMetaObject> _items;

    public FunctionalListMetaObject(List<IMetaObject> items)
    {
        _items = items ?? throw new ArgumentNullException(nameof(items));
    }

    /// <inheritdoc />
    public object GetValue(object currentValue)
    {
        ImmutableArray<TItem>.Builder builder;
        // When the current value is a FunctionalList of the same item type, its elements come
        // first and the new items are appended. The builder is sized to the combined count, so 3
        // existing items plus 2 read ones give capacity 5. Any other current value, including
        // null, is ignored.
        if (currentValue is FunctionalList<TItem> currentList)
        {
            builder = ImmutableArray.CreateBuilder<TItem>(currentList.Length + _items.Count);
            builder.AddRange(currentList);
        }
        else
        {
            builder = ImmutableArray.CreateBuilder<TItem>(_items.Count);
        }

        foreach (IMetaObject item in _items)
        {
            var i = (TItem)item.GetValue();
            builder.Add(i);
        }

        return FunctionalList.ToFunctionalList(builder);
    }
}
