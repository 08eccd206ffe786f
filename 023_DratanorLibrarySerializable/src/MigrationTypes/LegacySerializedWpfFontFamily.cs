using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Library.Serializable.MigrationTypes;

/// <summary>
/// A font family in the form older files stored it: a WPF font family, written as its source name
/// (as the WPF font family serializer writes it). It is only read, so that migrations can turn it
/// into an ImmutableFontFamily.
/// </summary>
public sealed class LegacySerializedWpfFontFamily(string source)
{
    public string Source { get; } = source;

    public sealed class Serializer : ISerializer<LegacySerializedWpfFontFamily>
    {
        public WireType WireType => WireType.LengthDelimited;

        public IMetaObject Read(IReader reader, IReaderServices services)
            => new SimpleMetaObject(new LegacySerializedWpfFontFamily(reader.ReadString()));

        public void Write(object value, IWriter writer, IWriterServices services)
            => writer.WriteString(((LegacySerializedWpfFontFamily)value).Source);
    }
}
