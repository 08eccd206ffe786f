/*
 * Resolves reference objects whose bodies can appear in the stream before or after the member that
 * points at them. ReadObject registers one ReferenceArbiter per key and gives it a meta object.
 * ReadAll walks the object group: when the key is known it reads a body straight into its arbiter,
 * and otherwise it keeps the raw bytes until a later ReadObject for that header replays them.
 * Type-information blocks go to the DynamicTypeContainer, which TryGetDynamicType queries. Key 0
 * stands for null, and Empty headers carry no body.
 */
using System.IO;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.References;

public sealed class ReferenceReader : IObjectReader
{
    /// <summary>
    /// Raw bodies of objects seen before anything asked for them, keyed by full header (key and
    /// kind).
    /// </summary>
    private readonly Dictionary<ObjectHeader, byte[]> _cachedBuffers;
    private readonly IDynamicTypeContainer _dynamicTypeContainer;
    private readonly IIOFactory _ioFactory;
    private readonly IReaderServices _services;
    /// <summary>
    /// One arbiter per key, shared by every reader of that key, so repeated references resolve to
    /// the same meta object.
    /// </summary>
    private readonly Dictionary<uint, ReferenceArbiter> _references = new();

    internal ReferenceReader(IReaderServices services, IIOFactory ioFactory,
        IDynamicTypeForwarder dynamicTypeForwarder)
    {
        _services = services ?? throw new ArgumentNullException(nameof(services));
        _ioFactory = ioFactory ?? throw new ArgumentNullException(nameof(ioFactory));
        _dynamicTypeContainer = new DynamicTypeContainer(dynamicTypeForwarder);
        _cachedBuffers = new Dictionary<ObjectHeader, byte[]>();
    }

    internal IDynamicTypeContainer DynamicTypeContainer => _dynamicTypeContainer;

    private void AddToCachedBuffer(ObjectHeader referenceHeader, byte[] cachedBuffer)
    {
        _cachedBuffers.Add(referenceHeader, cachedBuffer);
    }

    private void ApplyResolverToArbiter(ReferenceArbiter arbiter, DynamicResolver resolver, ObjectHeader header)
    {
        // An arbiter holds a dynamic and a regular meta object separately; each is set, and its
        // cached body read, only on the first request.
        if (arbiter.HasDynamicMetaObject)
        {
            return; //already been resolved
        }

        var referenceMetaObjectWithResolver = new DynamicMetaObject(resolver);
        arbiter.SetDynamicMetaObject(referenceMetaObjectWithResolver);
        CheckCacheAndRead(arbiter, header);
    }

    private void ApplySerializerToArbiter(ReferenceArbiter arbiter, ISerializer serializer, ObjectHeader header)
    {
        if (arbiter.HasRegularMetaObject)
        {
            return; //already been resolved
        }

        arbiter.SetRegularMetaObject(new ReferenceMetaObject(serializer));
        CheckCacheAndRead(arbiter, header);
    }

    private void CheckCacheAndRead(ReferenceArbiter arbiter, ObjectHeader header)
    {
        if (_cachedBuffers == null)
        {
            return;
        }
        if (_cachedBuffers.TryGetValue(header, out var buffer))
        {
            // The buffer is parsed as a complete stream: header, one object block, footer, then
            // the end-state check.
            using var memoryStream = new MemoryStream(buffer);
            using var reader = _ioFactory.CreateReader(memoryStream, _services.Budget);

            reader.ReadHeader();

            var (token, objectHeader) = reader.ReadObjectBegin();
            arbiter.Read(reader, _services, objectHeader);
            reader.ReadObjectEnd(token);

            reader.ReadFooter();
            reader.ThrowIfInvalidEndState();
            // Removed only after a successful read, so each cached body is replayed at most once.
            _cachedBuffers.Remove(header);

        }
    }

    /// <summary>
    ///     Skip material from ObjectKind.Normal and ObjectKind.Dynamic
    ///     Save the object info into buffer for later read.
    ///     Will only read the body.
    /// </summary>
    private void DiscardAndCacheData(IReader reader, ObjectHeader objectHeader)
    {
        if (objectHeader.Kind is not ObjectKind.Normal and not ObjectKind.Dynamic)
        {
            throw new SerializationException($"Cannot cache an object of type: '{objectHeader}'. The only types supported are '{ObjectKind.Normal}' and '{ObjectKind.Dynamic}'.");
        }

        // The whole body is captured as bytes; a second unregistered body with the same key and
        // kind makes Dictionary.Add throw.
        var objectData = reader.ReadUnknownObject(objectHeader);
        AddToCachedBuffer(objectHeader, objectData);
    }

    private IMetaObject? Enqueue(ObjectHeader header, DynamicResolver resolver)
    {
        ArgumentNullException.ThrowIfNull(resolver);

        // Without a serializer there is no IEmptyValueSerializer to build an empty value from, so
        // the dynamic path rejects Empty.
        if (header.Kind == ObjectKind.Empty)
        {
            throw new SerializationException("Cannot deserialize an empty reference without a statically resolved serializer.");
        }

        // Key 0 is never issued by KeyGenerator and means a null reference.
        if (header.Key == 0)
        {
            return ReferenceMetaObject.Null;
        }

        if (!_references.TryGetValue(header.Key, out var arbiter))
        {
            arbiter = new ReferenceArbiter(_services.Budget);
            _references.Add(header.Key, arbiter);
        }

        ApplyResolverToArbiter(arbiter, resolver, header);

        return arbiter;
    }

    private IMetaObject? Enqueue(ObjectHeader header, ISerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(serializer);

        // Empty headers yield a value directly from the serializer and never touch the arbiter
        // table.
        if (header.Kind == ObjectKind.Empty)
        {
            if (serializer is IEmptyValueSerializer empty)
            {
                return empty.CreateEmpty();
            }
            throw new SerializationException($"Serializer '{serializer.GetType()}' does not support empty references.");
        }

        if (header.Key == 0)
        {
            return ReferenceMetaObject.Null;
        }

        if (!_references.TryGetValue(header.Key, out var arbiter))
        {
            arbiter = new ReferenceArbiter(_services.Budget);
            _references.Add(header.Key, arbiter);
        }

        ApplySerializerToArbiter(arbiter, serializer, header);

        return arbiter;
    }

    private void ReadReference(IReader reader, ObjectHeader referenceHeader)
    {
        //only read the part of stream if the meta object is registered
        if (_references.TryGetValue(referenceHeader.Key, out var metaArbiter))
        {
            metaArbiter.Read(reader, _services, referenceHeader);
        }
        else
        {
            // Otherwise the body is stashed so a later ReadObject for this key can read it.
            DiscardAndCacheData(reader, referenceHeader);
        }
    }

    private void ReadTypeInfo(IReader reader, ObjectHeader referenceHeader)
    {
        _dynamicTypeContainer.ReadDynamicType(reader, referenceHeader);
    }

    public void ReadAll(IReader reader)
    {
        ArgumentNullException.ThrowIfNull(reader);

        var blockToken = reader.ReadObjectGroupBegin();

        while (reader.HasMoreBlockData(blockToken))
        {
            var (token, objectHeader) = reader.ReadObjectBegin();

            switch (objectHeader.Kind)
            {
                case ObjectKind.Normal:
                case ObjectKind.Dynamic:
                    ReadReference(reader, objectHeader);
                    break;

                case ObjectKind.TypeInfo:
                    ReadTypeInfo(reader, objectHeader);
                    break;

                // Empty headers come only through ReadObject; finding one here as a block is an
                // error.
                case ObjectKind.Empty:
                    throw new SerializationException("An empty reference cannot have an object body.");
            }

            // Every handled block is closed with its own token before the next header is read.
            reader.ReadObjectEnd(token);
        }

        reader.ReadObjectGroupEnd(blockToken);
    }

    public IMetaObject? ReadObject(ObjectHeader header, DynamicResolver resolver)
    {
        return Enqueue(header, resolver);
    }

    public IMetaObject? ReadObject(ObjectHeader header, ISerializer serializer)
    {
        return Enqueue(header, serializer);
    }

    public bool TryGetDynamicType(uint key, out DynamicType? dynamicType)
    {
        return _dynamicTypeContainer.TryGetDynamicType(key, out dynamicType);
    }
}
