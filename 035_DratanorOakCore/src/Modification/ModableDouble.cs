using Dratanor.Dynamic.Settings;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// A number the renderers read as set by hand (Manual) or left to them (Automatic).
/// </summary>
public readonly struct ModableDouble : IEquatable<ModableDouble>
{
    private ModableDouble(ModableState state, double value)
    {
        State = state;
        Value = value;
    }

    public static ModableDouble Automatic => new(ModableState.Automatic, 0d);

    public static ModableDouble Manual(double value) => new(ModableState.Manual, value);

    /// <summary>
    /// Only a manual value keeps its number; any other mode leaves the number to the renderer.
    /// </summary>
    public static ModableDouble FromModableValue(ModableValue<double> value) =>
        value.Mode == SettingMode.Manual ? Manual(value.Value) : Automatic;

    public ModableState State { get; }

    public double Value { get; }

    public bool Equals(ModableDouble other) => State == other.State && Value.Equals(other.Value);

    public override bool Equals(object? obj) => obj is ModableDouble other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(State, Value);

    public override string ToString() => State == ModableState.Manual ? Value.ToString() : State.ToString();

    public sealed class Serializer : CompositeSerializer<ModableDouble>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ModableState>(0, nameof(State));
            RegisterMember<double>(1, nameof(Value));
        }
    }
}
