/*
 * Wraps a date pattern string as a value. Two formats are equal, and hash alike, exactly when
 * their pattern strings are equal under ordinal string comparison. IsDataEqual is the same test as
 * Equals, and the nested Serializer stores only the pattern, in slot 0.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure.Primitives;

public sealed class DateTimeInvariantFormat
    : IDataEquatable<DateTimeInvariantFormat>,
        IEquatable<DateTimeInvariantFormat>
{
    public static readonly DateTimeInvariantFormat ISO8601 = new DateTimeInvariantFormat("yyyy-mm-dd");

    public DateTimeInvariantFormat(string pattern)
    {
        Pattern = pattern;
    }

    public string Pattern { get; }

    public bool Equals(DateTimeInvariantFormat? other)
    {
        if (object.ReferenceEquals(this, other))
            return true;
        if (other == null)
            return false;

        return Pattern.Equals(other.Pattern);
    }

    public override bool Equals(object? obj)
    {
        return obj is DateTimeInvariantFormat value && Equals(value);
    }

    public override int GetHashCode()
    {
        return Pattern.GetHashCode();
    }

    public bool IsDataEqual(DateTimeInvariantFormat other)
    {
        return Equals(other);
    }

    public override string ToString()
    {
        return Pattern;
    }

    /// <summary>
    /// Instances are immutable, so a changed pattern yields a new object; the receiver's own
    /// pattern is not used.
    /// </summary>
    public DateTimeInvariantFormat WithPattern(string pattern)
    {
        return new DateTimeInvariantFormat(pattern);
    }

    public sealed class Serializer : CompositeSerializer<DateTimeInvariantFormat>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(Pattern));
        }
    }
}
