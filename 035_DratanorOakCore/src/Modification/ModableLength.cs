using Dratanor.Dynamic.Settings;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// A length as the renderers read it: automatic, an absolute size, a percentage of the space given
/// (Relative), or fitted to the size or to the content.
/// </summary>
public readonly struct ModableLength : IEquatable<ModableLength>
{
    private ModableLength(ModableLengthState state, double length)
    {
        State = state;
        Length = length;
    }

    public static ModableLength Automatic => new(ModableLengthState.Automatic, 0d);

    public static ModableLength FitToSize => new(ModableLengthState.FitToSize, 0d);

    public static ModableLength FitToContent => new(ModableLengthState.FitToContent, 0d);

    public static ModableLength Absolute(double length) => new(ModableLengthState.Absolute, length);

    /// <summary>
    /// A percentage of the available space: 50 takes half of it.
    /// </summary>
    public static ModableLength Relative(double percentage) => new(ModableLengthState.Relative, percentage);

    /// <summary>
    /// Inherit has no length of its own and reads as Automatic.
    /// </summary>
    public static ModableLength FromModableValue(ModableValue<double, SizeSettingMode> value) => value.Mode switch
    {
        SizeSettingMode.Absolute => Absolute(value.Value),
        SizeSettingMode.Relative => Relative(value.Value),
        SizeSettingMode.FitToSize => FitToSize,
        SizeSettingMode.FitToContent => FitToContent,
        _ => Automatic,
    };

    public double Length { get; }

    public ModableLengthState State { get; }

    public bool Equals(ModableLength other) => State == other.State && Length.Equals(other.Length);

    public override bool Equals(object? obj) => obj is ModableLength other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(State, Length);

    public override string ToString() => State is ModableLengthState.Absolute or ModableLengthState.Relative ? $"{State} {Length}" : State.ToString();

    public static bool operator ==(ModableLength left, ModableLength right) => left.Equals(right);

    public static bool operator !=(ModableLength left, ModableLength right) => !left.Equals(right);

    public sealed class Serializer : CompositeSerializer<ModableLength>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ModableLengthState>(0, nameof(State));
            RegisterMember<double>(1, nameof(Length));
        }
    }
}
