/*
 * Serializes ImmutableDictionary<TKey, TValue> as a collection of KeyValuePair<TKey, TValue>
 * entries, each handled by a serializer resolved for the pair type in Configure. Read gathers each
 * entry's meta object between collection markers for ImmutableDictionaryMetaObject; Write brackets
 * every pair with item markers. Read and Write use the inner serializer without a null check, so
 * Configure must run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Serializers;

internal sealed class ImmutableDictionarySerializer<TKey, TValue> : ISerializer<ImmutableDictionary<TKey, TValue>>, IConfigurableSerializer
{
	private readonly Type _keyType;
	private readonly Type _valueType;
	private ISerializer? _innerSerializer;
	private bool _isConfigured;

	public ImmutableDictionarySerializer()
	{
		_keyType = typeof(TKey);
		_valueType = typeof(TValue);
	}

	public bool IsConfigured
	{
		get { return _isConfigured; }
	}

	public WireType WireType
	{
		get { return WireType.LengthDelimited; }
	}

	void IConfigurableSerializer.Configure(ResolverContainer resolverContainer)
	{
		// Later calls do nothing, so the pair serializer is resolved once.
		if (_isConfigured)
		{
			return;
		}

		// Builds the closed pair type at runtime; for TKey string and TValue int this is
		// KeyValuePair<string, int>, so the ordinary resolver for that type supplies the entry
		// serializer.
		Type keyValuePairType = typeof(KeyValuePair<,>).MakeGenericType(_keyType, _valueType);
		IResolver resolver = resolverContainer.GetResolver(keyValuePairType);
		_innerSerializer = resolver.Resolve(keyValuePairType, allowLateBinding: true)!;

		_isConfigured = true;
	}

	public IMetaObject Read(IReader reader, IReaderServices services)
	{
		List<IMetaObject> itmes = new();
		IBlockReadToken token = reader.ReadCollectionBegin();
		while (reader.HasMoreBlockData(token))
		{
			IBlockReadToken itemToken = reader.ReadCollectionItemBegin();

			IMetaObject item = _innerSerializer!.Read(reader, services);
			itmes.Add(item);

			reader.ReadCollectionItemEnd(itemToken);
		}
		reader.ReadCollectionEnd(token);

		return new ImmutableDictionaryMetaObject<TKey, TValue>(itmes);
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		ImmutableDictionary<TKey, TValue> dict = (ImmutableDictionary<TKey, TValue>)value;
		IBlockWriteToken token = writer.WriteCollectionBegin(value);
		// Entries are written in the dictionary's enumeration order; unlike the hash set
		// serializer, no sort is applied.
		foreach (KeyValuePair<TKey, TValue> item in dict)
		{
			IBlockWriteToken itemToken = writer.WriteCollectionItemBegin(item);
			_innerSerializer!.Write(item, writer, services);
			writer.WriteCollectionItemEnd(itemToken);
		}
		writer.WriteCollectionEnd(token);
	}
}
