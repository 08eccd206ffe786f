/*
 * Serializes ImmutableList<TItem> as a collection block, with each element handled by a serializer
 * resolved for TItem in Configure. Read and Write check for that serializer first and throw
 * InvalidOperationException if Configure has not run. Read gathers element meta objects until the
 * block reports no more data and wraps them in ImmutableListMetaObject. Write walks indices in
 * list order and brackets every element with item begin and end markers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Serializers;

internal sealed class ImmutableListSerializer<
	[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors
	                            | DynamicallyAccessedMemberTypes.PublicFields
	                            | DynamicallyAccessedMemberTypes.NonPublicFields
	                            | DynamicallyAccessedMemberTypes.PublicProperties
	                            | DynamicallyAccessedMemberTypes.NonPublicProperties)]
	TItem> : ISerializer<ImmutableList<TItem>>, IConfigurableSerializer
{
	/// <summary>
	/// Element serializer; non-null exactly when IsConfigured is true.
	/// </summary>
	private ISerializer? _tailSerializer;

	public bool IsConfigured
	{
		get { return _tailSerializer is not null; }
	}

	public WireType WireType
	{
		get { return WireType.LengthDelimited; }
	}

	private static List<IMetaObject> ReadItems(
		IReader reader,
		IReaderServices services,
		IBlockReadToken token,
		ISerializer tailSerializer)
	{
		List<IMetaObject> list = new();

		// The loop ends when the block is exhausted, so an empty collection yields an empty list;
		// each item's begin and end pair keeps the reader on element boundaries.
		while (reader.HasMoreBlockData(token))
		{
			IBlockReadToken itemToken = reader.ReadCollectionItemBegin();

			IMetaObject item = tailSerializer.Read(reader, services);
			list.Add(item);

			reader.ReadCollectionItemEnd(itemToken);
		}

		return list;
	}

	private static void WriteItems(
		ImmutableList<TItem> list,
		IWriter writer,
		IWriterServices services,
		ISerializer tailSerializer)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			// The element is boxed to object and asserted non-null before it reaches the writer
			// and the element serializer.
			object item = list[i]!;
			IBlockWriteToken itemToken = writer.WriteCollectionItemBegin(item);
			tailSerializer.Write(item, writer, services);
			writer.WriteCollectionItemEnd(itemToken);
		}
	}

	/// <summary>
	/// There is no early return here, so calling it again re-resolves and replaces the element
	/// serializer.
	/// </summary>
	public void Configure(ResolverContainer resolverContainer)
	{
		ArgumentNullException.ThrowIfNull(resolverContainer);

		Type itemType = typeof(TItem);
		IResolver itemResolver = resolverContainer.GetResolver(itemType);
		_tailSerializer = itemResolver.Resolve(itemType, allowLateBinding: true)!;
	}

	public IMetaObject Read(IReader reader, IReaderServices services)
	{
		if (_tailSerializer is null)
		{
			throw new InvalidOperationException("The serializer has not been properly configured. Lacking tail serializer.");
		}

		IBlockReadToken token = reader.ReadCollectionBegin();
		List<IMetaObject> itmes = ReadItems(reader, services, token, _tailSerializer);
		reader.ReadCollectionEnd(token);

		return new ImmutableListMetaObject<TItem>(itmes);
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		// Rejects null and other types with a message naming the expected and actual types; for
		// null the Actual part is empty.
		if (value is not ImmutableList<TItem> list)
		{
			throw new InvalidOperationException($"Unsupported type for the serializer [{nameof(ImmutableListSerializer<TItem>)}]. Expected [{typeof(ImmutableList<TItem>)}]. Actual: [{value?.GetType()}]");
		}

		if (_tailSerializer is null)
		{
			throw new InvalidOperationException("The serializer has not been properly configured. Lacking tail serializer.");
		}

		IBlockWriteToken token = writer.WriteCollectionBegin(list);
		WriteItems(list, writer, services, _tailSerializer);
		writer.WriteCollectionEnd(token);
	}
}
