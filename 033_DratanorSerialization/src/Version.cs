/*
 * Holds a version code that must be positive and compares by value. The private constructor leaves
 * Code at 0 only for Undefined.
 */
namespace Dratanor.Serialization;

public sealed class Version
{
    public static readonly Version Undefined = new();

    private Version()
    {
    }

    public Version(uint code)
    {
        if (code == 0)
        {
            throw new ArgumentException("Must be greater than or equal to 1", nameof(code));
        }

        Code = code;
    }

    public uint Code { get; }

    private bool Equals(Version other)
    {
        return Code == other.Code;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Equality compares only Code, so two Version(1) instances are equal and Undefined equals
        // no coded version.
        return obj is Version other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Codes above int.MaxValue become negative hashes in the default unchecked context.
        return (int)Code;
    }

    public static bool operator ==(Version left, Version right)
    {
        // The static object.Equals handles null on either side before calling the override, so
        // null == null is true.
        return Equals(left, right);
    }

    public static bool operator !=(Version left, Version right)
    {
        return !Equals(left, right);
    }
}
