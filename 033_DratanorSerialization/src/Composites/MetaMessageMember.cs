/*
 * Wraps one meta object read from input and lets a later overwrite take precedence over it.
 */
using System;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Composites;

internal sealed class MetaMessageMember
{
    public uint FieldNumber { get; }

    /// <summary>
    /// A separate flag is used so that an overwrite with null still hides the meta object's value;
    /// currentValue is passed on only when no overwrite exists.
    /// </summary>
    public object? GetValue(object? currentValue)
    {
        if (!_hasOverwrittenValue)
            return _metaObject.GetValue(currentValue);

        return _overwrittenValue;
    }

    public void OverwriteValue(object? value)
    {
        _overwrittenValue = value;
        _hasOverwrittenValue = true;
    }

    internal MetaMessageMember(uint fieldNumber, IMetaObject metaObject)
    {
        FieldNumber = fieldNumber;
        _metaObject = metaObject ?? throw new ArgumentNullException(nameof(metaObject));
    }

    private readonly IMetaObject _metaObject;
    private bool _hasOverwrittenValue;
    private object? _overwrittenValue;
}
