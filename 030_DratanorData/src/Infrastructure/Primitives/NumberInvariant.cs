/*
 * Pairs a double with a NumberInvariantFormat and compares them exactly, without the tolerance
 * that Number uses. Equals requires the same format pattern and the same double. IsDataEqual
 * checks only the value and format parts selected by ContentConfig flags. The nested Serializer
 * stores the value in slot 0 and the format in slot 1 without calling the constructor.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure.Primitives;

public sealed class NumberInvariant
    : IDataEquatable<NumberInvariant, ContentConfig>,
        IEquatable<NumberInvariant>
{
    private readonly NumberInvariantFormat _format;

    private readonly double _value;

    public NumberInvariant(double value, NumberInvariantFormat format)
    {
        _value = value;
        _format = format;
    }

    public NumberInvariantFormat Format => _format;

    public double Value => _value;

    public bool Equals(NumberInvariant? other)
    {
        if (other == null)
            return false;

        return Format.Equals(other.Format) && Value.Equals(other.Value);
    }

    public override bool Equals(object? obj)
    {
        return obj is not NumberInvariant value ? false : Equals(value);
    }

    public override int GetHashCode()
    {
        // Only the value is hashed, which stays consistent with Equals because equal instances
        // have equal values.
        return Value.GetHashCode();
    }

    public bool IsDataEqual(NumberInvariant other, ContentConfig config)
    {
        if (config.HasFlag(ContentConfig.Value))
            if (Value.Equals(other.Value) == false)
                return false;
        if (config.HasFlag(ContentConfig.ValueFormat))
            if (Format.IsDataEqual(other.Format) == false)
                return false;
        return true;
    }

    public sealed class Serializer : CompositeSerializer<NumberInvariant>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<double>(0, "_value");
            RegisterMember<NumberInvariantFormat>(1, "_format");
        }
    }
}
