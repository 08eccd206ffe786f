/*
 * Serializes Nullable<T> as a block that is empty for null and otherwise holds the underlying T,
 * written by a serializer resolved for T in Configure. Read tells the two cases apart by whether
 * the block has any data. An empty block yields EmptyNullableMetaObject<T>; otherwise Read returns
 * the inner serializer's result. Write compares the value to the NullableNull.Instance sentinel
 * and skips the payload for it. It still emits block begin and end, so the reader sees an empty
 * block.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Serializers;

internal sealed class NullableSerializer<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors
	                                      | DynamicallyAccessedMemberTypes.PublicFields
	                                      | DynamicallyAccessedMemberTypes.NonPublicFields
	                                      | DynamicallyAccessedMemberTypes.PublicProperties
	                                      | DynamicallyAccessedMemberTypes.NonPublicProperties)] T>
	: ISerializer<T?>, IConfigurableSerializer
	where T : struct
{
	[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors
	                            | DynamicallyAccessedMemberTypes.PublicFields
	                            | DynamicallyAccessedMemberTypes.NonPublicFields
	                            | DynamicallyAccessedMemberTypes.PublicProperties
	                            | DynamicallyAccessedMemberTypes.NonPublicProperties)]
	private readonly Type _innerType;
	private ISerializer? _innerSerializer;
	private bool _isConfigured;

	internal NullableSerializer()
	{
		_innerType = typeof(T);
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

		IResolver resolver = resolverContainer.GetResolver(_innerType);
		_innerSerializer = resolver.Resolve(_innerType, allowLateBinding: true)!;

		_isConfigured = true;
	}

	public IMetaObject Read(IReader reader, IReaderServices services)
	{
		IBlockReadToken token = reader.ReadBlockBegin();

		IMetaObject result;

		if (reader.HasMoreBlockData(token))
		{
			result = _innerSerializer!.Read(reader, services);
		}
		else
		{
			result = new EmptyNullableMetaObject<T>();
		}

		// Ends the block in both cases, so the reader moves past it whether or not a value was
		// present.
		reader.ReadBlockEnd(token);

		return result;
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		IBlockWriteToken token = writer.WriteBlockBegin(value);
		// This is a reference comparison against the sentinel; any other value is unboxed to T?
		// and its Value written, so a boxed 5 for int? writes the inner int 5.
		if (value != NullableNull.Instance)
		{
			var val = ((T?)value)!.Value;
			_innerSerializer!.Write(val, writer, services);
		}
		writer.WriteBlockEnd(token);
	}
}
