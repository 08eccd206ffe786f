namespace Dratanor.Serialization.Composites;

/// <summary>
/// A message that a serializer's migration may change before the instance is built: members of
/// an older format are read and the values of newer fields set.
/// </summary>
public interface IMigrationMessage : IMessage
{
    void OverwriteValue(uint fieldNumber, object value);
}
