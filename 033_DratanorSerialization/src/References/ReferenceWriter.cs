using System;
using System.Collections.Generic;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.References;

/// <summary>
/// Writer that handles object references in the object graph, to ensure each object is only written once.
/// </summary>
public sealed class ReferenceWriter : IObjectWriter
{
    /// <summary>
    /// Key zero marks null and empty references, so generated object keys must never be zero.
    /// </summary>
    internal const uint NullKey = 0;
    /// <summary>
    /// Empty and null headers share key zero and differ only by kind.
    /// </summary>
    private static readonly ObjectHeader s_emptyReferenceHeader = new(0, ObjectKind.Empty);
    private static readonly ObjectHeader s_nullReferenceHeader = new(0, ObjectKind.Normal);
    private readonly Dictionary<uint, ObjectContainer> _dynamicMap = new();
    private readonly KeyGenerator _keyGenerator = new();
    private readonly Dictionary<object, uint> _keyMap = new(ReferenceComparer.Default);
    private readonly Dictionary<uint, ObjectContainer> _referenceMap = new();
    private readonly IWriterServices _services;
    private readonly Dictionary<Type, ObjectContainer> _typeInformationCache = new();
    private readonly Queue<ObjectContainer> _unwrittenQueue = new();
    private readonly IWriter _writer;
    /// <summary>
    /// Highest type-info key queued so far. The skip check in EnqueueTypeInfo relies on keys being
    /// handed out in ascending order.
    /// </summary>
    private uint _lastWrittenTypeInfoKey;

    internal ReferenceWriter(IWriter writer, IWriterServices services)
    {
        _writer = writer ?? throw new ArgumentNullException(nameof(writer));
        _services = services ?? throw new ArgumentNullException(nameof(services));
    }

    /// <summary>
    /// Queues the type information before the object, so a reader meets the type key before the
    /// dynamic object that refers to it.
    /// </summary>
    private ObjectHeader CreateDynamicMetaReference(uint objectKey, object value, DynamicResolver resolver)
    {
        Type valueType = value.GetType();

        ObjectContainer typeInfoContainer = GetTypeInformation(resolver, valueType);
        EnqueueTypeInfo(typeInfoContainer);

        ISerializer serializer = resolver.ResolveSerializer(valueType);
        var dynamicContainer = new ObjectContainer(new ObjectHeader(objectKey, ObjectKind.Dynamic,
            typeInfoContainer.Header.Key), value, serializer);
        _dynamicMap.Add(objectKey, dynamicContainer);
        _unwrittenQueue.Enqueue(dynamicContainer);

        return dynamicContainer.Header;
    }

    private uint CreateNewObjectKey(object value)
    {
        uint objectKey = _keyGenerator.NextKey();
        // Keys are per object identity through ReferenceComparer, so equal but distinct objects
        // still get separate keys.
        _keyMap.Add(value, objectKey);
        return objectKey;
    }

    private ObjectHeader CreateNormalMetaReference(uint objectKey, object value, ISerializer serializer)
    {
        var header = new ObjectHeader(objectKey, ObjectKind.Normal);
        var container = new ObjectContainer(header, value, serializer);

        _referenceMap.Add(objectKey, container);
        _unwrittenQueue.Enqueue(container);

        return header;
    }

    /// <summary>
    /// Dynamic path: the value's runtime type is stored so the reader can pick the serializer.
    /// </summary>
    private ObjectHeader Enqueue(object? value, DynamicResolver resolver)
    {
        ArgumentNullException.ThrowIfNull(resolver);

        if (value == null)
        {
            return s_nullReferenceHeader;
        }

        uint objectKey;
        if (_keyMap.TryGetValue(value, out objectKey))
        {
            // An object key was assigned. Try to fetch the reference from the queue.
            ObjectContainer dynamic;
            // If the same object was first written through the normal path, it has a key but no
            // dynamic container. A second, dynamic container is then created under the same key.
            if (_dynamicMap.TryGetValue(objectKey, out dynamic))
            {
                return dynamic.Header;
            }
        }
        else
        {
            // No key has been assigned, so the object is new; create a key for it.
            objectKey = CreateNewObjectKey(value);
        }

        return CreateDynamicMetaReference(objectKey, value, resolver);
    }

    private ObjectHeader Enqueue(object? value, ISerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(serializer);

        if (value == null)
        {
            // null references are common, and are stored with a special null pointer instead of a reference.
            return s_nullReferenceHeader;
        }

        // Empty references are objects that do not represent any information. These are encoded without referencing.
        // This is important to avoid cycles.
        if (serializer is IEmptyValueSerializer emptyValueSerializer && emptyValueSerializer.IsEmpty(value))
        {
            return s_emptyReferenceHeader;
        }

        uint objectKey;
        if (_keyMap.TryGetValue(value, out objectKey))
        {
            // An object key was assigned. Try to fetch the reference from the queue.
            ObjectContainer normalReference;
            // The reverse case: an object seen only dynamically gets a normal container under the
            // same key. The reader's arbiter keeps one of the two copies and discards the other.
            if (_referenceMap.TryGetValue(objectKey, out normalReference))
            {
                return normalReference.Header;
            }
        }
        else
        {
            // No key has been assigned, so the object is new; create a key for it.
            objectKey = CreateNewObjectKey(value);
        }

        return CreateNormalMetaReference(objectKey, value, serializer);
    }

    private void EnqueueTypeInfo(ObjectContainer container)
    {
        // With ascending keys, any key at or below the last queued one has already been queued.
        if (container.Header.Key <= _lastWrittenTypeInfoKey)
        {
            // Type info already added (a previous dynamic for the same type, most likely)
            return;
        }

        _unwrittenQueue.Enqueue(container);
        // It is assumed that the containers are enqueued in ascending key order.
        _lastWrittenTypeInfoKey = container.Header.Key;
    }

    private ObjectContainer GetTypeInformation(DynamicResolver resolver, Type type)
    {
        ObjectContainer? container;
        if (!_typeInformationCache.TryGetValue(type, out container))
        {
            // Type info takes its key from the shared generator, so it lives in the same key space
            // as objects.
            container = resolver.GetTypeInformation(type, _keyGenerator);
            _typeInformationCache.Add(type, container);
        }

        return container;
    }

    /// <summary>
    /// Writes all the objects marked for serialization, including type information.
    /// </summary>
    public void WriteAll()
    {
        IBlockWriteToken writeToken = _writer.WriteObjectGroupBegin();
        // Writing a container can enqueue further objects, so the loop runs until the queue is
        // empty rather than over a snapshot. This writes the whole reachable graph inside one
        // group.
        while (_unwrittenQueue.Count > 0)
        {
            ObjectContainer container = _unwrittenQueue.Dequeue();
            container.Write(_writer, _services);
        }

        _writer.WriteObjectGroupEnd(writeToken);
    }

    /// <inheritdoc />
    public void WriteObject(object? value, DynamicResolver resolver)
    {
        ObjectHeader header = Enqueue(value, resolver);
        _writer.WriteReferencePointer(header);
    }

    /// <inheritdoc />
    public void WriteObject(object? value, ISerializer serializer)
    {
        ObjectHeader header = Enqueue(value, serializer);
        _writer.WriteReferencePointer(header);
    }
}
