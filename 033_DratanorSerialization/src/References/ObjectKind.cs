namespace Dratanor.Serialization.References;

/// <summary>
/// The kind of an out-of-band object (two bits of an object header).
/// </summary>
public enum ObjectKind
{
    Normal = 0,
    Dynamic = 1,
    TypeInfo = 2,
    Empty = 3,
}
