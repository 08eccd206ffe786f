/*
 * Stores a TimeSpan as its tick count in a fixed 64-bit integer and rebuilds it with
 * TimeSpan.FromTicks, so the round trip is exact; for example, one second travels as 10,000,000
 * ticks.
 */
using System;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

internal sealed class TimeSpanSerializer : ISerializer<TimeSpan>
{
	public WireType WireType
	{
		get { return WireType.Fixed64; }
	}

	public IMetaObject Read(IReader reader, IReaderServices services)
	{
		return new SimpleMetaObject(TimeSpan.FromTicks(reader.ReadInt64(Int64EncodingHint.Fixed64)));
	}

	public void Write(object value, IWriter writer, IWriterServices services)
	{
		TimeSpan timespan = (TimeSpan)value;
		long ticks = timespan.Ticks;
		writer.WriteInt64(ticks, Int64EncodingHint.Fixed64);
	}
}
