/*
 * Serializes ImmutableHashSet<TKey> as a collection whose elements go through a serializer for
 * TKey. That serializer is either resolved in Configure or supplied up front through Create. Read
 * collects each element's meta object between collection markers and passes them to
 * ImmutableHashSetMetaObject. Write first requires TKey to implement IComparable<TKey> or
 * IComparable, then writes elements in ascending order. As a result, two sets with equal contents
 * produce the same output however they were built. Read and Write use the inner serializer without
 * a null check, so one of the two configuration paths must have run.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Serializers;

internal sealed class ImmutableHashSetSerializer<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors
	                                            | DynamicallyAccessedMemberTypes.PublicFields
	                                            | DynamicallyAccessedMemberTypes.NonPublicFields
	                                            | DynamicallyAccessedMemberTypes.PublicProperties
	                                            | DynamicallyAccessedMemberTypes.NonPublicProperties)] TKey>
	: ISerializer<ImmutableHashSet<TKey>>, IConfigurableSerializer
{
	/// <summary>
	/// Annotated so the trimmer keeps the listed members of TKey available when this Type is passed
	/// to resolution.
	/// </summary>
	[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors
	                            | DynamicallyAccessedMemberTypes.PublicFields
	                            | DynamicallyAccessedMemberTypes.NonPublicFields
	                            | DynamicallyAccessedMemberTypes.PublicProperties
	                            | DynamicallyAccessedMemberTypes.NonPublicProperties)]
	private readonly Type _keyType;
	private ISerializer? _innerSerializer;
	private bool _isConfigured;

	public ImmutableHashSetSerializer()
	{
		_keyType = typeof(TKey);
	}

	/// <summary>
	/// Produces an instance already marked configured with the given element serializer, which
	/// makes the framework's later Configure call a no-op.
	/// </summary>
	private ImmutableHashSetSerializer(ISerializer inner)
	{
		_keyType = typeof(TKey);
		_innerSerializer = inner;
		_isConfigured = true;
	}

	public static ImmutableHashSetSerializer<TKey> Create(ISerializer inner)
	{
		return new ImmutableHashSetSerializer<TKey>(inner);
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
		if (_isConfigured)
		{
			return;
		}

		IResolver resolver = resolverContainer.GetResolver(_keyType);
		_innerSerializer = resolver.Resolve(_keyType, allowLateBinding: true)!;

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

		return new ImmutableHashSetMetaObject<TKey>(itmes);
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		if (value is not ImmutableHashSet<TKey> set)
		{
			throw new InvalidOperationException("The provided value is not an ImmutableHashSet<TKey>.");
		}

		// CONTEXT: ImmutableHashSet is not guaranteed to be deterministic since the instance is generated upon insertion of values.
		//          For logical equivalency and determinism, we need to impose sorting that guarantees deterministic serialization.
		bool _ = typeof(IComparable<TKey>).IsAssignableFrom(_keyType) || typeof(IComparable).IsAssignableFrom(_keyType);
		// The check is on the declared TKey, not on the runtime elements: a set of int passes
		// because int implements IComparable<int>, while a set of a class with neither interface
		// throws before anything is written.
		if (!_)
		{
			throw new InvalidOperationException("ImmutableHashSet content type must implement IComparable in order to allow deterministic serialization.");
		}

		IBlockWriteToken token = writer.WriteCollectionBegin(value);
		// OrderBy uses the default comparer for TKey, which is why the comparability check comes
		// first; for example {3, 1, 2} is written as 1, 2, 3.
		foreach (TKey item in set.OrderBy(x => x))
		{
			IBlockWriteToken itemToken = writer.WriteCollectionItemBegin(item);
			_innerSerializer!.Write(item, writer, services);
			writer.WriteCollectionItemEnd(itemToken);
		}
		writer.WriteCollectionEnd(token);
	}
}
