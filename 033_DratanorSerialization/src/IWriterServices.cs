using Dratanor.Serialization.References;

namespace Dratanor.Serialization;

/// <summary>
/// What a serializer needs beside the writer: members and out-of-band objects.
/// </summary>
public interface IWriterServices
{
    MemberWriter MemberWriter { get; }
    IObjectWriter ObjectWriter { get; }
}
