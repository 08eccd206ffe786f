using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Serializers;

/// <summary>
/// An abstract serializer for read/write of
/// linear vectors of TItem's. Type requirements are overly restrictive on purpose, since our only use of this
/// is to serialize the nested items. For something like a List&lt;int&gt;, we don't necessarily write most of the 
/// composite information for the int, but for custom types we do.
/// </summary>
/// <typeparam name="TList">The concrete list type, which the deserializer will instantiate.</typeparam>
/// <typeparam name="TItem">A type which the generated serializer will use to deserialize nested items.</typeparam>
internal abstract class BaseListSerializer<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)]
    TList,
    [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.NonPublicProperties)]
    TItem> : ISerializer<TList>
{
    [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)]
    private readonly Type _listType;

    private readonly ISerializer _tail;

    /// <summary>
    /// The item serializer is resolved once here and throws if TItem has no serializer.
    /// </summary>
    internal BaseListSerializer(ResolverContainer resolverContainer)
    {
        ArgumentNullException.ThrowIfNull(resolverContainer);
        
        _listType = typeof(TList);

        Type itemType = typeof(TItem);
        _tail = ResolveSerializer(resolverContainer, itemType);
    }
    
    public WireType WireType => WireType.LengthDelimited;
    
    private static ISerializer ResolveSerializer(ResolverContainer resolverContainer,
        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.NonPublicProperties)] Type itemType)
    {
        return resolverContainer.GetResolver(itemType).Resolve(itemType, true);
    }

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        List<IMetaObject> items = new();

        IBlockReadToken listToken = reader.ReadBlockBegin();

        // Items are read until the block is exhausted; no count prefix is written.
        while (reader.HasMoreBlockData(listToken))
        {
            IMetaObject item = _tail.Read(reader, services);
            items.Add(item);
        }

        reader.ReadBlockEnd(listToken);

        return new ListMetaObject(_listType, items);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        IBlockWriteToken listToken = writer.WriteBlockBegin(value);

        // Items are written in enumeration order, so unordered collections may not keep their
        // order.
        foreach (object item in (IEnumerable)value)
        {
            _tail.Write(item, writer, services);
        }

        writer.WriteBlockEnd(listToken);
    }
}
