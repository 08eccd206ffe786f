/*
 * Reads one member frame: the header's field number decides whether the format's serializer for
 * that field reads the value or the body is skipped by wire type, and the frame is closed either
 * way.
 */
using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Composites;

namespace Dratanor.Serialization.References;

public sealed class MemberReader
{
    private readonly IReaderServices _services;

    public MemberReader(IReaderServices services) => _services = services ?? throw new ArgumentNullException(nameof(services));

    internal IMetaObject? DeserializeMember(IReader reader, IMessageFormat format, out uint fieldNumber)
    {
        ArgumentNullException.ThrowIfNull(reader);
        ArgumentNullException.ThrowIfNull(format);

        var (token, memberHeader) = reader.ReadMemberBegin();
        IMetaObject? metaObject;

        fieldNumber = memberHeader.FieldNumber;

        // Retrieve serializer
        if (format.IsFieldActive(fieldNumber))
        {
            // Read the field value
            metaObject = format.GetSerializer(fieldNumber).Read(reader, _services);
        }
        else
        {
            // Returning null marks a skipped field; fieldNumber is still set so the caller knows
            // which one.
            reader.DiscardMember(memberHeader.WireType);
            metaObject = null;
        }

        reader.ReadMemberEnd(token);
        return metaObject;
    }
}
