/*
 * Fills a list through the non-generic IList interface with the values of the stored item meta
 * objects, in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class ListMetaObject : IMetaObject
{
    private readonly List<IMetaObject> _items;

    [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)]
    private readonly Type _listType;

    public ListMetaObject([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)] Type listType, List<IMetaObject> items)
    {
        ArgumentNullException.ThrowIfNull(listType);
        ArgumentNullException.ThrowIfNull(items);

        _listType = listType;
        _items = items;
    }

    /// <inheritdoc />
    public object GetValue(object currentValue)
    {
        if (currentValue == null)
        {
            // Without a current value, a new list is made with the type's public parameterless
            // constructor. With one, the items are appended to its existing contents.
            currentValue = Activator.CreateInstance(_listType);
        }

        // The list type, or the given value, must implement IList, or this cast throws.
        IList currentCollection = (IList)currentValue;
        foreach (IMetaObject metaObject in _items)
        {
            object itemValue = metaObject.GetValue();
            currentCollection.Add(itemValue);
        }

        return currentCollection;
    }
}
