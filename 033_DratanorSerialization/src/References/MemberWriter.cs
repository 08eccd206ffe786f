/*
 * Writes one member as a framed block: a header of field number and the serializer's wire type,
 * then the serializer's output, then the end marker matching the begin token.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Serialization.References;

public sealed class MemberWriter
{
    private readonly IWriterServices _services;
    private readonly IWriter _writer;

    public MemberWriter(IWriter writer, IWriterServices services)
    {
        _services = services ?? throw new ArgumentNullException(nameof(services));
        _writer = writer ?? throw new ArgumentNullException(nameof(writer));
    }

    public void SerializeMember(MemberData member)
    {
        var serializerContext = member.Serializer;
        // The wire type must come from the serializer so a reader without this field can call
        // DiscardMember with the matching wire type.
        var memberHeader = new MemberHeader(member.FieldNumber, serializerContext.WireType);
        var token = _writer.WriteMemberBegin(member.Value, memberHeader);

        serializerContext.Write(member.Value, _writer, _services);
        _writer.WriteMemberEnd(token);
    }
}
