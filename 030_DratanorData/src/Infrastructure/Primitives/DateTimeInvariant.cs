/*
 * Holds a DateTime together with the pattern it is written in, and compares two such values either
 * fully or by chosen parts. Equals needs both the format and the date to match. IsDataEqual checks
 * only the parts whose ContentConfig flags are set. The nested Serializer writes the two fields
 * directly to slots 0 and 1 without running the constructor.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure.Primitives;

public sealed class DateTimeInvariant
    : IDataEquatable<DateTimeInvariant, ContentConfig>,
        IEquatable<DateTimeInvariant>
{
    private readonly DateTimeInvariantFormat _format;

    private readonly DateTime _value;

    public DateTimeInvariant(DateTime date, DateTimeInvariantFormat format)
    {
        _value = date;
        _format = format;
    }

    public DateTimeInvariantFormat Format => _format;

    public DateTime Value => _value;

    public bool Equals(DateTimeInvariant? other)
    {
        if (object.ReferenceEquals(this, other))
            return true;
        if (other == null)
            return false;

        return Format.Equals(other.Format) && Value.Equals(other.Value);
    }

    public override bool Equals(object? obj)
    {
        return obj is DateTimeInvariant value && Equals(value);
    }

    public override int GetHashCode()
    {
        // Only the date feeds the hash, which stays consistent with Equals because equal instances
        // always share a date.
        return Value.GetHashCode();
    }

    /// <summary>
    /// With no flags set, any two instances count as equal; each set flag adds one check, and the
    /// first mismatch returns false.
    /// </summary>
    public bool IsDataEqual(DateTimeInvariant other, ContentConfig config)
    {
        if (config.HasFlag(ContentConfig.Value))
            if (Value.Equals(other.Value) == false)
                return false;
        if (config.HasFlag(ContentConfig.RenderedValue))
            if (Value.Equals(other.Value) == false)
                return false;
        if (config.HasFlag(ContentConfig.ValueFormat))
            if (Format.IsDataEqual(other.Format) == false)
                return false;
        return true;
    }

    public sealed class Serializer : CompositeSerializer<DateTimeInvariant>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<DateTime>(0, nameof(_value));
            RegisterMember<DateTimeInvariantFormat>(1, nameof(_format));
        }
    }
}
