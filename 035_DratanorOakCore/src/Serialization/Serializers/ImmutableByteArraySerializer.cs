using Dratanor.Library.Serializable.Immutability;
using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Oak.Core.Serialization.Serializers;

/// <summary>
/// Stores the bytes as one length-delimited block; reading creates the array again, so its hash is
/// computed anew.
/// </summary>
public sealed class ImmutableByteArraySerializer : ISerializer<ImmutableByteArray>
{
    public WireType WireType => WireType.LengthDelimited;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        return new SimpleMetaObject(ImmutableByteArray.Create(reader.ReadByteArray()));
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        writer.WriteByteArray(((ImmutableByteArray)value).AsSpan().ToArray());
    }
}
