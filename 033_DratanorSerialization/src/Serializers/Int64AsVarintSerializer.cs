/*
 * Encodes long values under the Varint wire type, passing the Varint hint explicitly to both the
 * reader's and the writer's Int64 methods.
 */
namespace Dratanor.Serialization.Serializers;

public sealed class Int64AsVarintSerializer : ISerializer<long>
{
	public WireType WireType
	{
		get { return WireType.Varint; }
	}

	public MetaObjects.IMetaObject Read(IReader reader, IReaderServices services)
	{
		return new MetaObjects.SimpleMetaObject(reader.ReadInt64(Int64EncodingHint.Varint));
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		writer.WriteInt64((long)value, Int64EncodingHint.Varint);
	}
}
