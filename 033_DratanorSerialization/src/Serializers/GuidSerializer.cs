/*
 * Reads and writes a Guid through the reader's and writer's Guid methods under the
 * length-delimited wire type; Write casts the boxed value straight to Guid.
 */
using System;

namespace Dratanor.Serialization.Serializers;

public sealed class GuidSerializer : ISerializer<Guid>
{
	public WireType WireType
	{
		get { return WireType.LengthDelimited; }
	}

	public MetaObjects.IMetaObject Read(IReader reader, IReaderServices services)
	{
		return new MetaObjects.SimpleMetaObject(reader.ReadGuid());
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		writer.WriteGuid((Guid)value);
	}
}
