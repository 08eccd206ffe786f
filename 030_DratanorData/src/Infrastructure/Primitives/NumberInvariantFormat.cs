/*
 * Wraps a number pattern string as a value whose equality and hash come from the pattern alone,
 * using ordinal string comparison. IsDataEqual is the same test as Equals. WithPattern returns a
 * fresh instance rather than changing this one. The nested Serializer stores the pattern in slot 0
 * and bypasses the constructor.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure.Primitives;

public sealed class NumberInvariantFormat
    : IDataEquatable<NumberInvariantFormat>,
        IEquatable<NumberInvariantFormat>
{
    public NumberInvariantFormat(string pattern)
    {
        Pattern = pattern;
    }

    public string Pattern { get; }

    public bool Equals(NumberInvariantFormat? other)
    {
        if (object.ReferenceEquals(this, other))
            return true;
        if (other == null)
            return false;

        return Pattern.Equals(other.Pattern);
    }

    public override bool Equals(object? obj)
    {
        return obj is not NumberInvariantFormat value ? false : Equals(value);
    }

    public override int GetHashCode()
    {
        return Pattern.GetHashCode();
    }

    public bool IsDataEqual(NumberInvariantFormat other)
    {
        return Equals(other);
    }

    public NumberInvariantFormat WithPattern(string pattern)
    {
        return new NumberInvariantFormat(pattern);
    }

    public sealed class Serializer : CompositeSerializer<NumberInvariantFormat>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(Pattern));
        }
    }
}
