namespace Dratanor.Serialization.Composites;

/// <summary>
/// The fields a composite serializer has registered, by field number.
/// </summary>
public interface IMessageFormat
{
    Type GetFieldType(uint fieldNumber);

    IEnumerable<uint> GetRequiredFieldNumbers();

    ISerializer GetSerializer(uint fieldNumber);

    bool IsFieldActive(uint fieldNumber);
}
