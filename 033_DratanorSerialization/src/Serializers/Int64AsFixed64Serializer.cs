/*
 * Encodes long values under the Fixed64 wire type, passing the Fixed64 hint to both reader and
 * writer so the two sides agree on the fixed-width form.
 */
namespace Dratanor.Serialization.Serializers;

public sealed class Int64AsFixed64Serializer : ISerializer<long>
{
	public WireType WireType
	{
		get { return WireType.Fixed64; }
	}

	public MetaObjects.IMetaObject Read(IReader reader, IReaderServices services)
	{
		return new MetaObjects.SimpleMetaObject(reader.ReadInt64(Int64EncodingHint.Fixed64));
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		writer.WriteInt64((long)value, Int64EncodingHint.Fixed64);
	}
}
