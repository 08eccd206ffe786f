using System;

namespace Dratanor.Serialization.MetaObjects;

///<summary>
/// Information about a single data-element in the serialized stream.
/// </summary>
public sealed class SimpleMetaObject : IMetaObject
{
    private readonly object _value;

    /// <inheritdoc />
    public SimpleMetaObject(object value)
    {
        ArgumentNullException.ThrowIfNull(value);
        _value = value;
    }

    /// <inheritdoc />
    public object GetValue(object currentValue = null)
    {
        return _value;
    }
}
