/*
 * Serializes FunctionalList<TItem> as a length-delimited collection, passing each element to an
 * item serializer that Configure resolves for TItem. Read and Write throw
 * InvalidOperationException until Configure has run. Read collects element meta objects between
 * collection begin and end markers and wraps them in FunctionalListMetaObject. Write visits
 * indices 0 to Length minus 1 and brackets every element with item markers. The empty-value
 * members supply FunctionalList<TItem>.Empty and count only zero-length lists as empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Serializers;

internal sealed class FunctionalListSerializer<
	[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors
	                            | DynamicallyAccessedMemberTypes.PublicFields
	                            | DynamicallyAccessedMemberTypes.NonPublicFields
	                            | DynamicallyAccessedMemberTypes.PublicProperties
	                            | DynamicallyAccessedMemberTypes.NonPublicProperties)]
	TItem> : ISerializer<FunctionalList<TItem>>, IConfigurableSerializer, IEmptyValueSerializer
{
	/// <summary>
	/// Item serializer; IsConfigured is true exactly when this is set.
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

	IMetaObject IEmptyValueSerializer.CreateEmpty()
	{
		return new SimpleMetaObject(FunctionalList<TItem>.Empty);
	}

	bool IEmptyValueSerializer.IsEmpty(object? value)
	{
		// Returns false for null or any other type, as well as for non-empty lists.
		return value is FunctionalList<TItem> list && list.Length == 0;
	}

	private static List<IMetaObject> ReadItems(
		IReader reader,
		IReaderServices services,
		IBlockReadToken token,
		ISerializer tailSerializer)
	{
		List<IMetaObject> list = new();

		// Stops when the collection block is exhausted, so an empty collection yields an empty
		// list; the item begin and end around each read keep the reader on element boundaries.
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
		FunctionalList<TItem> list,
		IWriter writer,
		IWriterServices services,
		ISerializer tailSerializer)
	{
		for (int i = 0; i < list.Length; ++i)
		{
			TItem item = list[i];
			IBlockWriteToken itemToken = writer.WriteCollectionItemBegin(item);
			tailSerializer.Write(item, writer, services);
			writer.WriteCollectionItemEnd(itemToken);
		}
	}

	/// <summary>
	/// There is no early return when already configured, so a second call re-resolves and replaces
	/// the item serializer.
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
		// Closes the collection with the token from ReadCollectionBegin, after ReadItems has
		// consumed every element.
		reader.ReadCollectionEnd(token);

		return new FunctionalListMetaObject<TItem>(itmes);
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		if (value is not FunctionalList<TItem> list)
		{
			throw new InvalidOperationException($"Unsupported type for the serializer [{nameof(FunctionalListSerializer<TItem>)}]. Expected [{typeof(FunctionalList<TItem>)}]. Actual: [{value?.GetType()}]");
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
