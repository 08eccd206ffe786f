/*
 * Reads and writes strings as length-delimited data; a null from ReadString becomes the shared
 * NullMetaObject instead of a SimpleMetaObject.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

public sealed class StringSerializer : ISerializer<string>
{
	public WireType WireType
	{
		get { return WireType.LengthDelimited; }
	}

	public IMetaObject Read(IReader reader, IReaderServices services)
	{
		string? str = reader.ReadString();
		return str != null ? new SimpleMetaObject(str) : NullMetaObject.Default;
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		writer.WriteString((string)value);
	}
}
