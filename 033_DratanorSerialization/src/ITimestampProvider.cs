namespace Dratanor.Serialization;

/// <summary>
/// Supplies the timestamp that an XML writer stamps on its output, when there is one.
/// </summary>
public interface ITimestampProvider
{
    bool TryGetTimestamp(out long timestamp);
}
