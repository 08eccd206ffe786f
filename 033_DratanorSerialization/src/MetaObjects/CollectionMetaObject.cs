/*
 * Rebuilds a collection by calling a supplied add method on a target instance once for each stored
 * item meta object, in list order. With no current value, a new instance is created through the
 * type's public parameterless constructor, so the collection type needs one. Otherwise the items
 * are appended to the object that was given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class CollectionMetaObject : IMetaObject
{
    private readonly MethodInfo _addMethod;

    [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)]
    private readonly Type _collectionType;
    private readonly List<IMetaObject> _items;

    public CollectionMetaObject([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)] Type collectionType, List<IMetaObject> items, MethodInfo addMethod)
    {
        ArgumentNullException.ThrowIfNull(collectionType);
        ArgumentNullException.ThrowIfNull(items);
        ArgumentNullException.ThrowIfNull(addMethod);

        _collectionType = collectionType;
        _items = items;
        _addMethod = addMethod;
    }

    /// <inheritdoc />
    public object GetValue(object currentValue)
    {
        if (currentValue == null)
        {
            currentValue = Activator.CreateInstance(_collectionType);
        }

        // One argument array is reused for every call to the add method.
        var args = new object[1];

        foreach (IMetaObject t in _items)
        {
            args[0] = t.GetValue();
            _addMethod.Invoke(currentValue, args);
        }

        return currentValue;
    }
}
