/*
 * Meta object for a value whose concrete type is recorded in the stream rather than known in
 * advance. Read looks up the type by the header's TypeInfoKey through the object reader. It then
 * asks the DynamicResolver for a serializer for that type and reads the value into an inner meta
 * object. GetValue forwards to that inner object and throws until Read has run.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.References;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class DynamicMetaObject : IMetaObject
{
    private readonly DynamicResolver _resolver;
    private IMetaObject? _metaObject;

    internal DynamicMetaObject(DynamicResolver resolver)
    {
        _resolver = resolver ?? throw new ArgumentNullException(nameof(resolver));
    }

    public bool IsRead { get; private set; }

    /// <inheritdoc />
    public object GetValue(object? currentValue = null)
    {
        if (_metaObject == null)
        {
            throw new SerializationException(
                "Cannot get the value of the meta reference because the underlying data has never been read from " +
                "the stream for this reference.");
        }

        return _metaObject.GetValue(currentValue);
    }

    [RequiresUnreferencedCode("Type.GetType(string) may not be able to find the type")]
    internal void Read(IReader reader, IReaderServices services, ObjectHeader header)
    {
        // A dynamic header must carry a type info key, because without one the type cannot be
        // looked up.
        if (!header.TypeInfoKey.HasValue)
        {
            throw new SerializationException("Cannot read a dynamic type without the type info key");
        }

        if (!services.ObjectReader.TryGetDynamicType(header.TypeInfoKey.Value, out DynamicType type))
        {
            throw new SerializationException(
                $"Could not find a dynamic type with the key '{header.TypeInfoKey.Value}'");
        }

        ISerializer serializer = _resolver.ResolveSerializer(type);

        _metaObject = serializer.Read(reader, services);
        IsRead = true;
    }
}
