/*
 * Encodes int values under the Varint wire type, calling the reader's and writer's Int32 methods
 * without an encoding hint.
 */
namespace Dratanor.Serialization.Serializers;

public sealed class Int32AsVarintSerializer : ISerializer<int>
{
	public WireType WireType
	{
		get { return WireType.Varint; }
	}

	public MetaObjects.IMetaObject Read(IReader reader, IReaderServices services)
	{
		return new MetaObjects.SimpleMetaObject(reader.ReadInt32());
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		writer.WriteInt32((int)value);
	}
}
