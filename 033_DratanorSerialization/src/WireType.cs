namespace Dratanor.Serialization;

/// <summary>
/// How a member is framed on the wire (three bits of a member header), so that a reader can skip
/// a member it does not know.
/// </summary>
public enum WireType
{
    Varint = 0,
    Fixed64 = 1,
    LengthDelimited = 2,
    Reference = 3,
    Fixed8 = 4,
    Fixed32 = 5,

    Int32 = Varint,
    String = LengthDelimited,
    ArrayDouble = LengthDelimited,
    Object = LengthDelimited,
}
