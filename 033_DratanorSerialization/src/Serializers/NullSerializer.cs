/*
 * Represents a null value: it reports the Reference wire type, writes nothing, and reads back the
 * shared NullMetaObject; the private constructor leaves Default as the only instance.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

internal sealed class NullSerializer : ISerializer
{
	internal static readonly NullSerializer Default = new();

	private NullSerializer()
	{
	}

	public WireType WireType
	{
		get { return WireType.Reference; }
	}

	public IMetaObject Read(IReader reader, IReaderServices services)
	{
		return NullMetaObject.Default;
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
	}
}
