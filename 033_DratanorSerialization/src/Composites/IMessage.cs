namespace Dratanor.Serialization.Composites;

/// <summary>
/// The members read for one composite, by field number, as a serializer builds the instance.
/// </summary>
public interface IMessage
{
    IMessage? BaseMessage { get; }

    bool IsExplicitlySet(uint fieldNumber);

    TMember? GetMemberValue<TMember>(uint fieldNumber);

    TMember? GetMemberValueIfExplicitlySet<TMember>(uint fieldNumber) where TMember : class;

    Foundation.Maybe<TMember?> GetMemberValueMaybe<TMember>(uint fieldNumber) where TMember : class;

    TMember? GetMemberValueNullable<TMember>(uint fieldNumber) where TMember : struct;
}
