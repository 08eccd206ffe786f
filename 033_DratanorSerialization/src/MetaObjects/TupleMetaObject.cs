/*
 * Builds a tuple by materializing each member meta object in order and passing the values as
 * arguments to the stored constructor.
 */
using System;
using System.Reflection;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class TupleMetaObject : IMetaObject
{
    private readonly ConstructorInfo _ctor;

    private readonly IMetaObject[] _members;

    public TupleMetaObject(ConstructorInfo ctor, IMetaObject[] members)
    {
        ArgumentNullException.ThrowIfNull(ctor);
        ArgumentNullException.ThrowIfNull(members);

        _ctor = ctor;
        _members = members;
    }

    /// <inheritdoc />
    public object GetValue(object? currentValue = null)
    {
        if (currentValue != null)
        {
            // A supplied value is returned as it is, and the members are neither read nor applied
            // to it.
            return currentValue;
        }

        var args = new object[_members.Length];
        for (int i = 0; i < _members.Length; i++)
        {
            args[i] = _members[i].GetValue();
        }

        return _ctor.Invoke(args);
    }
}
