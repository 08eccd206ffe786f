/*
 * Records type-information objects read from the stream, keyed by their object header key, so
 * dynamic references can later look up the type they name. Each identifier passes through the
 * IDynamicTypeForwarder before it is stored, and DynamicType defers the actual type lookup until
 * asked.
 */
namespace Dratanor.Serialization.References;

public sealed class DynamicTypeContainer : IDynamicTypeContainer
{
    private readonly IDynamicTypeForwarder _dynamicTypeForwarder;
    private readonly Dictionary<uint, DynamicType> _dynamicTypeMap;

    internal DynamicTypeContainer(IDynamicTypeForwarder dynamicTypeForwarder)
    {
        _dynamicTypeMap = new Dictionary<uint, DynamicType>();
        _dynamicTypeForwarder = dynamicTypeForwarder ?? throw new ArgumentNullException(nameof(dynamicTypeForwarder));
    }

    void IDynamicTypeContainer.ReadDynamicType(IReader reader, ObjectHeader header)
    {
        ArgumentNullException.ThrowIfNull(reader);

        if (header.Kind != ObjectKind.TypeInfo)
        {
            throw new SerializationException($"Can only read type information for a {nameof(ObjectHeader)} with a {nameof(ObjectHeader.Kind)} equal to '{ObjectKind.TypeInfo}'. The supplied {nameof(ObjectHeader.Kind)} of  '{header.Kind}' is not supported.");
        }

        // Each key may carry type information once; a second TypeInfo object with the same key is
        // rejected instead of overwriting the first.
        if (_dynamicTypeMap.ContainsKey(header.Key))
        {
            throw new SerializationException($"An element already exists with the key '{header.Key}'");
        }

        // If the string read is null, the DynamicType constructor throws ArgumentNullException.
        var typeIdentifier = reader.ReadString()!;

        var transformedTypeIdentifier = _dynamicTypeForwarder.TransformDynamicType(typeIdentifier);
        var dynamicType = new DynamicType(transformedTypeIdentifier);
        _dynamicTypeMap.Add(header.Key, dynamicType);
    }

    bool IDynamicTypeContainer.TryGetDynamicType(uint key, out DynamicType? dynamicType)
    {
        return _dynamicTypeMap.TryGetValue(key, out dynamicType);
    }
}
