/*
 * Wraps the meta object that a given serializer reads for one normal reference, and caches its
 * materialized value. Read must run before GetValue, which otherwise throws. Without a current
 * value, the first GetValue materializes the value and later calls return that same object, so
 * every holder of the reference shares one instance. A non-null current value bypasses the cache.
 */
using System;
using Dratanor.Serialization.References;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class ReferenceMetaObject : IMetaObject
{
    internal static readonly ReferenceMetaObject Null;
    private readonly ISerializer? _serializer;
    private bool _isValueFetched;

    private IMetaObject? _metaObject;

    private object? _value;

    static ReferenceMetaObject()
    {
        // The shared Null instance has no serializer and is already backed by NullMetaObject, so
        // GetValue returns null while Read throws and IsRead stays false.
        Null = new ReferenceMetaObject {_metaObject = NullMetaObject.Default};
    }

    internal ReferenceMetaObject(ISerializer serializer)
    {
        _serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
    }

    private ReferenceMetaObject()
    {
    }

    public bool IsRead { get; private set; }

    /// <inheritdoc />
    public object? GetValue(object? currentValue = null)
    {
        if (_metaObject == null)
        {
            throw new SerializationException(
                "Cannot get the value of the meta reference because the underlying data has never been read from " +
                "the stream for this reference.");
        }

        if (currentValue == null)
        {
            // Caching using currentValue is only valid when not checking against a source value
            if (!_isValueFetched)
            {
                _value = _metaObject.GetValue();
                _isValueFetched = true;
            }

            return _value;
        }

        // The result of this branch is not cached, so each call passes the given value through to
        // the inner meta object again.
        return _metaObject.GetValue(currentValue);
    }

    internal void Read(IReader reader, IReaderServices services)
    {
        if (_serializer == null)
        {
            throw new SerializationException("No serializer to read with.");
        }

        _metaObject = _serializer.Read(reader, services);
        IsRead = true;
    }
}
