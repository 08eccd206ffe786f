/*
 * Wraps a value with a mode that tells where it comes from. The non-generic class is a factory
 * front plus the shared value comparison; ModableValue<TValue> uses SettingMode, and
 * ModableValue<TValue, TMode> takes any enum as its mode. Both generic kinds are immutable, and
 * their With methods return copies. Equals compares values with default equality and backs
 * GetHashCode, while IsDataEqual compares values by data through IsValueDataEqual.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification;


/// <summary>
/// Creates modable values: a value together with the mode that says where it comes from.
/// </summary>
public static class ModableValue
{
    public static ModableValue<TValue> Create<TValue>(TValue value, SettingMode mode) => ModableValue<TValue>.Create(value, mode);

    public static ModableValue<TValue, TMode> Create<TValue, TMode>(TValue value, TMode mode)
        where TMode : struct, Enum => ModableValue<TValue, TMode>.Create(value, mode);

    public static ModableValue<TValue> Manual<TValue>(TValue value) => ModableValue<TValue>.Manual(value);

    public static ModableValue<TValue> Inherit<TValue>() => ModableValue<TValue>.Inherit();

    /// <summary>
    /// Values compare by data where they can, else by plain equality.
    /// </summary>
    internal static bool IsValueDataEqual<TValue>(TValue x, TValue y)
    {
        // Data comparison is used only when x implements IDataEquatable of its own type and y is
        // not null. A null x, a null y or a plain value falls through to the default comparer, so
        // two nulls are equal and null never equals a non-null value.
        if (x is IDataEquatable<TValue> equatable && y is not null)
        {
            return equatable.IsDataEqual(y);
        }

        return EqualityComparer<TValue>.Default.Equals(x, y);
    }
}


/// <summary>
/// A value set by the user (Manual), left to the program (Automatic) or taken from further up
/// (Inherit).
/// </summary>
public sealed class ModableValue<TValue> : IDataEquatable<ModableValue<TValue>>, IEquatable<ModableValue<TValue>>
{
    /// <summary>
    /// The constructor is private, so instances come only from the factories below.
    /// </summary>
    private ModableValue(TValue value, SettingMode mode)
    {
        Value = value;
        Mode = mode;
    }

    public static ModableValue<TValue> Create(TValue value, SettingMode mode) => new(value, mode);

    public static ModableValue<TValue> Manual(TValue value) => new(value, SettingMode.Manual);

    /// <summary>
    /// Without an argument, Value is default(TValue), which is null for reference types.
    /// </summary>
    public static ModableValue<TValue> Inherit() => new(default!, SettingMode.Inherit);

    public static ModableValue<TValue> Inherit(TValue value) => new(value, SettingMode.Inherit);

    public static ModableValue<TValue> Automatic() => new(default!, SettingMode.Automatic);

    public static ModableValue<TValue> Automatic(TValue value) => new(value, SettingMode.Automatic);

    public SettingMode Mode { get; }

    public TValue Value { get; }

    public ModableValue<TValue> WithMode(SettingMode mode) => new(Value, mode);

    public ModableValue<TValue> WithValue(TValue value) => new(value, Mode);

    public bool IsDataEqual(ModableValue<TValue>? other)
    {
        if (ReferenceEquals(this, other)) return true;
        // Mode must match exactly, so an Inherit wrapper and a Manual wrapper around the same
        // value are not data-equal.
        return other is not null && Mode == other.Mode && ModableValue.IsValueDataEqual(Value, other.Value);
    }

    public bool Equals(ModableValue<TValue>? other)
    {
        if (ReferenceEquals(this, other)) return true;
        // Unlike IsDataEqual, this uses the value's default equality, so values whose data check
        // is looser than their Equals can be data-equal yet not Equal.
        return other is not null && Mode == other.Mode && EqualityComparer<TValue>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object? obj) => obj is ModableValue<TValue> other && Equals(other);

    /// <summary>
    /// The hash matches Equals, not IsDataEqual, so hashed collections group wrappers by default
    /// equality.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Mode, Value);

    public override string ToString() => $"{Mode}: {Value}";

    public sealed class Serializer : CompositeSerializer<ModableValue<TValue>>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Value is stored as member 0 and Mode as member 1.
            RegisterMember<TValue>(0, nameof(Value));
            RegisterMember<SettingMode>(1, nameof(Mode));
        }
    }
}


/// <summary>
/// A value with a mode of its own kind, such as AxisValueMode or SizeSettingMode.
/// </summary>
public sealed class ModableValue<TValue, TMode> : IDataEquatable<ModableValue<TValue, TMode>>, IEquatable<ModableValue<TValue, TMode>>
    where TMode : struct, Enum
{
    private ModableValue(TValue value, TMode mode)
    {
        Value = value;
        Mode = mode;
    }

    public static ModableValue<TValue, TMode> Create(TValue value, TMode mode) => new(value, mode);

    /// <summary>
    /// Value is left as default(TValue); only the mode is set.
    /// </summary>
    public static ModableValue<TValue, TMode> Create(TMode mode) => new(default!, mode);

    public TMode Mode { get; }

    public TValue Value { get; }

    public ModableValue<TValue, TMode> WithMode(TMode mode) => new(Value, mode);

    public ModableValue<TValue, TMode> WithValue(TValue value) => new(value, Mode);

    public bool IsDataEqual(ModableValue<TValue, TMode>? other)
    {
        if (ReferenceEquals(this, other)) return true;
        // EqualityComparer is used because == is not defined on a generic enum type parameter.
        return other is not null && EqualityComparer<TMode>.Default.Equals(Mode, other.Mode) && ModableValue.IsValueDataEqual(Value, other.Value);
    }

    public bool Equals(ModableValue<TValue, TMode>? other)
    {
        if (ReferenceEquals(this, other)) return true;
        return other is not null && EqualityComparer<TMode>.Default.Equals(Mode, other.Mode) && EqualityComparer<TValue>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object? obj) => obj is ModableValue<TValue, TMode> other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(Mode, Value);

    public override string ToString() => $"{Mode}: {Value}";

    public sealed class Serializer : CompositeSerializer<ModableValue<TValue, TMode>>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<TValue>(0, nameof(Value));
            RegisterMember<TMode>(1, nameof(Mode));
        }
    }
}
