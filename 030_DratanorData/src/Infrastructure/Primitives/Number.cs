/*
 * Pairs a double with a composite number format and treats values within a tolerance as equal.
 * Equals and IsDataEqual compare values with IsCloseTo, and IsDataEqual also compares formats when
 * the ValueFormat flag is set. The nested Serializer reads the value from slot 0 and the format
 * from slot 3. Slots 1 and 2 hold older format entries, which Migrate folds into slot 3 when
 * stored data lacks it.
 */
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.NumberFormatting;
using Dratanor.Library.Extensions;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure.Primitives;

public struct Number
    : IDataEquatable<Number, ContentConfig>,
        IEquatable<Number>
{
    private readonly ICompositeNumberFormat _compositeFormat;

    private readonly double _value;

    /// <summary>
    /// A null format throws here, but a default Number, made without any constructor, still has a
    /// null format, which GetHashCode and IsDataEqual allow for.
    /// </summary>
    public Number(double value, ICompositeNumberFormat compositeFormat)
    {
        _value = value;
        _compositeFormat =
            compositeFormat ?? throw new ArgumentNullException(nameof(compositeFormat));
    }

    /// <summary>
    /// A number in the default format.
    /// </summary>
    public Number(double value)
        : this(value, CompositeNumberFormat.Default)
    {
    }

    public ICompositeNumberFormat CompositeFormat => _compositeFormat;

    public double Value => _value;

    /// <summary>
    /// Values are compared approximately, so the hash is taken from the format alone and equal Number
    /// values always hash alike.
    /// </summary>
    public bool Equals(Number other)
    {
        return
            Value.IsCloseTo(other.Value)
            && object.Equals(CompositeFormat, other.CompositeFormat);
    }

    public override bool Equals(object? obj)
    {
        return obj is Number value && Equals(value);
    }

    public override int GetHashCode()
    {
        return _compositeFormat?.GetHashCode() ?? 0;
    }

    public bool IsDataEqual(Number other, ContentConfig config)
    {
        if (config.HasFlag(ContentConfig.Value))
            if (_value.IsCloseTo(other._value) == false)
                return false;
        // This branch returns its result directly, so the format check is always the last one;
        // with no flags set the method returns true.
        if (config.HasFlag(ContentConfig.ValueFormat))
        {
            if (_compositeFormat == null)
                return other._compositeFormat == null;

            return _compositeFormat.Equals(other._compositeFormat);
        }
        return true;
    }

    public sealed class Serializer : CompositeSerializer<Number>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<double>(0, "_value");
            RegisterMigration<ICompositeNumberFormat>(1);
            RegisterMigration<ICompositeNumberFormat>(2);
            RegisterMember<ICompositeNumberFormat>(3, "_compositeFormat");
        }

        /// <summary>
        /// Example: stored data with only slot 1 set to a GeneralCompositeNumberFormat ends up with
        /// CompositeNumberFormat.Default in slot 3; if slot 2 is also set, slot 2 wins over slot 1.
        /// Data that already has slot 3 is left unchanged.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            if (message.IsExplicitlySet(3) == false)
            {
                ICompositeNumberFormat? numberFormat = null;
                if (message.IsExplicitlySet(2))
                    numberFormat = message.GetMemberValue<ICompositeNumberFormat>(2);
                else if (message.IsExplicitlySet(1))
                    numberFormat = message.GetMemberValue<ICompositeNumberFormat>(1);
                if (numberFormat == null || numberFormat is GeneralCompositeNumberFormat)
                    numberFormat = CompositeNumberFormat.Default;
                message.OverwriteValue(3, numberFormat);
            }
        }
    }
}
