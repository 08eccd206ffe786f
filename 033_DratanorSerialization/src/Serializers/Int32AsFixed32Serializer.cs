/*
 * Encodes int values under the Fixed32 wire type, passing the Fixed32 hint to both reader and
 * writer so the two sides agree on the fixed-width form.
 */
namespace Dratanor.Serialization.Serializers;

public sealed class Int32AsFixed32Serializer : ISerializer<int>
{
	public WireType WireType
	{
		get { return WireType.Fixed32; }
	}

	public MetaObjects.IMetaObject Read(IReader reader, IReaderServices services)
	{
		return new MetaObjects.SimpleMetaObject(reader.ReadInt32(Int32EncodingHint.Fixed32));
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		writer.WriteInt32((int)value, Int32EncodingHint.Fixed32);
	}
}
