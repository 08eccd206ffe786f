/*
 * Reads and writes float values with the reader's and writer's Single methods under the Fixed32
 * wire type, casting the boxed value straight to float.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class SingleSerializer : ISerializer<float>
{
	public WireType WireType
	{
		get { return WireType.Fixed32; }
	}

	public IMetaObject Read(IReader reader, IReaderServices services)
	{
		return new SimpleMetaObject(reader.ReadSingle());
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		writer.WriteSingle((float)value);
	}
}
