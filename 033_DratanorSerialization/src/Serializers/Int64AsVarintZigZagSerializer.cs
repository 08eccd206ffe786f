/*
 * Encodes long values by wrapping the UInt64 varint serializer in a ZigZag64BitDecorator. The
 * decorator is built once in Configure and then serves Read, Write and WireType. Configure asks
 * for the specific UInt64AsVarintSerializer resolver rather than resolving by type. Read and Write
 * throw SerializationException if Configure has not run.
 */
using System.Runtime.CompilerServices;
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.Serializers;

public sealed class Int64AsVarintZigZagSerializer : ISerializer<long>, IConfigurableSerializer
{
	private bool _isConfigured;
	private ZigZag64BitDecorator? _serializer;

	bool IConfigurableSerializer.IsConfigured
	{
		get { return _isConfigured; }
	}

	public WireType WireType
	{
		// Taken from the decorator, so it is only available after Configure.
		get { return _serializer!.WireType; }
	}

	void IConfigurableSerializer.Configure(ResolverContainer resolverContainer)
	{
		if (_isConfigured)
		{
			return;
		}

		ISerializer actual = resolverContainer.GetSpecificResolver<UInt64AsVarintSerializer>().Resolve(typeof(ulong), allowLateBinding: true)!;
		_serializer = new ZigZag64BitDecorator(actual);
		_isConfigured = true;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private void VerifyConfiguration()
	{
		if (_serializer is null)
		{
			throw new SerializationException("The serializer has not been configured properly. The framework was supposed to call the 'Configure' method, but that has not happened.");
		}
	}

	public IMetaObject Read(IReader reader, IReaderServices services)
	{
		VerifyConfiguration();
		return _serializer!.Read(reader, services);
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		VerifyConfiguration();
		_serializer!.Write(value, writer, services);
	}
}
