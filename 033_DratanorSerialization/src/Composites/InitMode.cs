namespace Dratanor.Serialization.Composites;

/// <summary>
/// How a registered member gets its value when an instance is read: <see cref="Automatic"/>
/// members are set on the built instance; the others are read by the serializer's own code
/// (in ConstructType or InitializeManualMembers).
/// </summary>
public enum InitMode
{
    Automatic,
    Required,
    Manual,
    Constructor,
}
