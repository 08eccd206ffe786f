using Dratanor.Library.Serializable.References;
using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Oak.Core.Serialization.Serializers;

/// <summary>
/// Stores the key's bytes as one length-delimited block, as the byte array serializer does.
/// </summary>
public sealed class KeySerializer : ISerializer<Key>
{
    public WireType WireType => WireType.LengthDelimited;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        return new SimpleMetaObject(Key.FromBytes(reader.ReadByteArray()));
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        writer.WriteByteArray(((Key)value).ByteRepresentation.AsSpan().ToArray());
    }
}
