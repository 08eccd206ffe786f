/*
 * Serializes a type registered as a collection by finding its ICollection<T> interface, then
 * writing and reading each item through the serializer resolved for T. Write and Read walk the
 * same framing: one collection block, and inside it one item block per item. Read does not build
 * the collection; it returns a CollectionMetaObject holding the declared type, the read items in
 * order and the interface's Add method.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Composites;

/// <summary>
/// Writes the items of a collection that a composite serializer registered as a collection, and
/// reads them back into the instance through its <see cref="ICollection{T}.Add"/>.
/// </summary>
internal sealed class CollectionConventionSerializer<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TDeclarer> : ISerializer
{
    private readonly MethodInfo _addMethod;
    private readonly Lazy<ISerializer> _itemSerializer;

    public CollectionConventionSerializer(ResolverContainer resolverContainer)
    {
        ArgumentNullException.ThrowIfNull(resolverContainer);

        // The type itself is appended because GetInterfaces on an interface type does not return
        // that interface, so TDeclarer may be ICollection<T> directly. If several ICollection<>
        // interfaces match, the first one found wins.
        var collectionType = typeof(TDeclarer).GetInterfaces()
            .Append(typeof(TDeclarer))
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>))
            ?? throw new SerializationException($"The type '{typeof(TDeclarer)}' cannot be registered as a collection because it does not implement '{typeof(ICollection<>)}'.");

        var itemType = collectionType.GetGenericArguments()[0];
        // Add is taken from the interface, so an explicitly implemented Add is still reached.
        _addMethod = collectionType.GetMethod(nameof(ICollection<object>.Add))!;
        // Resolved on first use, so that an item type may refer back to the collection.
        _itemSerializer = new Lazy<ISerializer>(() => resolverContainer.GetResolver(itemType).Resolve(itemType, true));
    }

    public WireType WireType => WireType.LengthDelimited;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        var items = new List<IMetaObject>();
        var token = reader.ReadCollectionBegin();

        // Items are read until the collection block reports no more data; no item count is read
        // first.
        while (reader.HasMoreBlockData(token))
        {
            var itemToken = reader.ReadCollectionItemBegin();
            // Items stay meta objects here, kept in wire order.
            items.Add(_itemSerializer.Value.Read(reader, services));
            reader.ReadCollectionItemEnd(itemToken);
        }

        reader.ReadCollectionEnd(token);

        return new CollectionMetaObject(typeof(TDeclarer), items, _addMethod);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        var token = writer.WriteCollectionBegin(value);

        // Items are written in enumeration order, which is the order Read later returns them in.
        foreach (var item in (IEnumerable)value)
        {
            var itemToken = writer.WriteCollectionItemBegin(item);
            _itemSerializer.Value.Write(item, writer, services);
            writer.WriteCollectionItemEnd(itemToken);
        }

        writer.WriteCollectionEnd(token);
    }
}
