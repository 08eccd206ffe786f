namespace Dratanor.Serialization;

/// <summary>
/// How a 32-bit integer is encoded: as a varint (compact for small values) or in four bytes.
/// </summary>
public enum Int32EncodingHint
{
    Varint = 0,
    Fixed32 = 1,
    Compact = Varint,
    Fixed = Fixed32,
}

/// <summary>
/// How a 64-bit integer is encoded: as a varint (compact for small values) or in eight bytes.
/// </summary>
public enum Int64EncodingHint
{
    Varint = 0,
    Fixed64 = 1,
    Compact = Varint,
    Fixed = Fixed64,
}

/// <summary>
/// How an unsigned 32-bit integer is encoded.
/// </summary>
public enum UInt32EncodingHint
{
    Varint = 0,
    Fixed32 = 1,
}

/// <summary>
/// How an unsigned 64-bit integer is encoded.
/// </summary>
public enum UInt64EncodingHint
{
    Varint = 0,
    Fixed64 = 1,
}
