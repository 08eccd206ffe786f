/*
 * Pairs a field number with a wire type to frame each member on the wire. MemberWriter builds one
 * from the serializer's wire type, and MemberReader uses its wire type to skip fields the format
 * does not accept.
 */
namespace Dratanor.Serialization.References;

public readonly struct MemberHeader
{
    public MemberHeader(uint fieldNumber, WireType wireType)
    {
        FieldNumber = fieldNumber;
        WireType = wireType;
    }

    public uint FieldNumber { get; }
    public WireType WireType { get; }

    public bool Equals(MemberHeader other)
    {
        return FieldNumber == other.FieldNumber && WireType == other.WireType;
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
        {
            return false;
        }

        return obj is MemberHeader memberHeader && Equals(memberHeader);
    }

    public override int GetHashCode()
    {
        // Unchecked, so large field numbers wrap instead of throwing when multiplied by 397.
        return unchecked(((int)FieldNumber * 397) ^ (int)WireType);
    }

    public override string ToString() => $"Field header: Field number = {FieldNumber}\tWireType = {WireType}";

    public static bool operator ==(MemberHeader left, MemberHeader right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(MemberHeader left, MemberHeader right)
    {
        return !left.Equals(right);
    }
}
