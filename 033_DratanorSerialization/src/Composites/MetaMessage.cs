/*
 * Stores the member values read for one message, keyed by field number, and checks every write and
 * read against its IMessageFormat. Values enter through SetMember during reading or OverwriteValue
 * during migration; both count as explicitly set, so a migration default satisfies
 * ThrowIfNotAllMembersAreSet. Reads return the stored value, or default for a registered, active
 * field that was never set.
 */
using System;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Composites;

public sealed class MetaMessage :
    IMigrationMessage,
    IMessage
{
    public MetaMessage? BaseMessage { get; }
    IMessage? IMessage.BaseMessage => BaseMessage;
    /// <summary>
    /// Counts overwritten members as well as read ones, since both live in the same dictionary.
    /// </summary>
    internal int FullyReadMemberCount => _members.Count;

    /// <summary>
    /// Returns null both for an unset field and for a set field holding null.
    /// </summary>
    public TMember? GetMemberValueIfExplicitlySet<TMember>(uint fieldNumber) where TMember : class
    {
        if (IsExplicitlySet(fieldNumber)) return GetMemberValue<TMember>(fieldNumber);

        return null;
    }

    /// <summary>
    /// For an unset active field the requested type must equal the registered type exactly, so
    /// asking for object on a string field throws InvalidCastException instead of returning null.
    /// An obsolete field throws here, and an unregistered number already throws inside
    /// IsFieldActive.
    /// </summary>
    internal TMember? GetMemberValue<TMember>(uint fieldNumber, object? currentValue)
    {
        if (_members.TryGetValue(fieldNumber, out MetaMessageMember? member))
            return (TMember?)member.GetValue(currentValue);

        if (_messageFormat.IsFieldActive(fieldNumber))
        {
            Type actualType = _messageFormat.GetFieldType(fieldNumber);
            if (actualType != typeof(TMember))
                throw new InvalidCastException($"Could not cast the type '{actualType}' to '{typeof(TMember)}'");

            return default;
        }

        throw new SerializationException($"The message format does not contain the field number '{fieldNumber}'.");
    }

    /// <summary>
    /// Returns Empty when the field was never set, and the stored value otherwise.
    /// </summary>
    public Maybe<TMember?> GetMemberValueMaybe<TMember>(uint fieldNumber) where TMember : class
    {
        if (!IsExplicitlySet(fieldNumber))
            return Maybe<TMember?>.Empty;

        return GetMemberValue<TMember>(fieldNumber);
    }

    public TMember? GetMemberValueNullable<TMember>(uint fieldNumber) where TMember : struct
    {
        if (!IsExplicitlySet(fieldNumber))
            return null;

        return GetMemberValue<TMember>(fieldNumber);
    }

    public TMember? GetMemberValue<TMember>(uint fieldNumber)
    {
        return GetMemberValue<TMember>(fieldNumber, null);
    }

    public bool IsExplicitlySet(uint fieldNumber)
    {
        return _members.ContainsKey(fieldNumber);
    }

    /// <summary>
    /// A new member gets NullMetaObject.Default as its source; because the overwrite flag is set
    /// right away, that source is never asked for a value. Overwriting an existing member keeps its
    /// meta object and only replaces what GetValue returns.
    /// </summary>
    public void OverwriteValue(uint fieldNumber, object value)
    {
        if (!_messageFormat.IsFieldActive(fieldNumber))
            throw new SerializationException($"The message format does not contain the field number '{fieldNumber}'.");

        if (_members.TryGetValue(fieldNumber, out MetaMessageMember? oldMember))
        {
            oldMember.OverwriteValue(value);
            return;
        }

        var newMember = new MetaMessageMember(fieldNumber, NullMetaObject.Default);
        newMember.OverwriteValue(value);
        _members[fieldNumber] = newMember;
    }

    /// <summary>
    /// Replaces any member already stored under the same field number, so the last one set wins.
    /// </summary>
    internal void SetMember(MetaMessageMember member)
    {
        ArgumentNullException.ThrowIfNull(member, nameof(member));

        uint fieldNumber = member.FieldNumber;
        if (!_messageFormat.IsFieldActive(fieldNumber))
            throw new SerializationException(
                $"Tried to set a member with a field number '{fieldNumber}' that has not been registered in the '{typeof(IMessageFormat)}'.");

        _members[fieldNumber] = member;
    }

    internal void ThrowIfNotAllMembersAreSet()
    {
        foreach (uint fieldNumber in _messageFormat.GetRequiredFieldNumbers())
            if (!_members.ContainsKey(fieldNumber))
                throw new SerializationException(
                    $"""
                     No value found for the member with field number [{fieldNumber}] in the type [{_serializerType}].
                     	This is a required member and must be set when deserializing the type.
                     	If this is a new member, ensure that you have implemented the appropriate migration rules.
                     """);
    }

    internal MetaMessage(IMessageFormat messageFormat, MetaMessage? baseMessage, Type serializerType)
    {
        _messageFormat = messageFormat ?? throw new ArgumentNullException(nameof(messageFormat));
        _serializerType = serializerType ?? throw new ArgumentNullException(nameof(serializerType));

        BaseMessage = baseMessage;
    }

    private readonly IMessageFormat _messageFormat;
    private readonly Dictionary<uint, MetaMessageMember> _members = new();
    private readonly Type _serializerType;
}
