namespace Dratanor.Serialization.References;

/// <summary>
/// Holds the type identifiers read from TypeInfo objects, by their keys.
/// </summary>
public interface IDynamicTypeContainer
{
    void ReadDynamicType(IReader reader, ObjectHeader header);

    bool TryGetDynamicType(uint key, out DynamicType? dynamicType);
}
