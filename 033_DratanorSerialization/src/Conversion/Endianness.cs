namespace Dratanor.Serialization.Conversion;

/// <summary>
/// The byte order of a bit converter.
/// </summary>
public enum Endianness
{
    LittleEndian,
    BigEndian,
}
