namespace Dratanor.Data.Infrastructure.DataLayers.DenseData;

/// <summary>
/// The version of the dense data storage format, written as its major number in one byte.
/// </summary>
public readonly record struct Version(byte Major) : IComparable<Version>
{
    public static readonly Version V1 = new(1);
    public static readonly Version V2 = new(2);
    public static readonly Version V3 = new(3);
    public static readonly Version V4 = new(4);

    public int CompareTo(Version other) => Major.CompareTo(other.Major);

    public static bool operator <(Version left, Version right) => left.Major < right.Major;
    public static bool operator >(Version left, Version right) => left.Major > right.Major;
    public static bool operator <=(Version left, Version right) => left.Major <= right.Major;
    public static bool operator >=(Version left, Version right) => left.Major >= right.Major;
}
