/*
 * Serializes a System.Version as an array of four Int32 items: major, minor, build and revision.
 */
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

using Version = System.Version;

public sealed class VersionSerializer : ISerializer<Version>
{
    /// <summary>
    /// One shared header built from the length 4, matching the four items that Write always emits.
    /// </summary>
    private static readonly ArrayHeader s_arrayHeader = new(new[] { 4 });

    public WireType WireType => WireType.LengthDelimited;

    private static int ReadArrayItem(IReader reader)
    {
        var object_ = reader.ReadArrayItemBegin();
        int result = reader.ReadInt32();
        reader.ReadArrayItemEnd(object_);
        return result;
    }
    private static void WriteArrayItem(IWriter writer, int value)
    {
        var object_ = writer.WriteArrayItemBegin(value);
        writer.WriteInt32(value);
        writer.WriteArrayItemEnd(object_);
    }

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        var arrayData = reader.ReadArrayBegin();
        
        // Read components [major,minor,build,revision]
        var object_ = arrayData.Item1;
        // The four reads must stay in this order, the same order that Write emits them.
        int major = ReadArrayItem(reader), minor = ReadArrayItem(reader), build = ReadArrayItem(reader), revision = ReadArrayItem(reader);

        reader.ReadArrayEnd(object_);

        // Version keeps an unset build or revision as -1, so "1.2" is written as [1, 2, -1, -1]. A
        // negative build gives back a two-part version and a negative revision a three-part one,
        // so [1, 2, 3, -1] reads back as 1.2.3.
        var value = build < 0 ? new Version(major, minor)
            : revision < 0 ? new Version(major, minor, build)
            : new Version(major, minor, build, revision);
        return new SimpleMetaObject(value);
    }
    public void Write(object? value, IWriter writer, IWriterServices services)
    {
        Version version = (Version)value!;

        var object_ = writer.WriteArrayBegin(value, s_arrayHeader);
        WriteArrayItem(writer, version.Major);
        WriteArrayItem(writer, version.Minor);
        WriteArrayItem(writer, version.Build);
        WriteArrayItem(writer, version.Revision);
        writer.WriteArrayEnd(object_);
    }
}
