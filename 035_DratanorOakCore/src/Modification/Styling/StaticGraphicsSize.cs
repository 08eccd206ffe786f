/*
 * Stores an immutable width and height, each a value paired with a SizeSettingMode, with value
 * equality over both dimensions and a serializer that writes them to two slots.
 */
using Dratanor.Oak.Core.Enums;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class StaticGraphicsSize : IEquatable<StaticGraphicsSize>
{
    public StaticGraphicsSize(ModableValue<double, SizeSettingMode> width,
        ModableValue<double, SizeSettingMode> height)
    {
        Width = width;
        Height = height;
    }

    public ModableValue<double, SizeSettingMode> Width { get; }
    public ModableValue<double, SizeSettingMode> Height { get; }

    /// <summary>
    /// Builds a size whose two dimensions both use SizeSettingMode.Absolute; for example,
    /// Fixed(800, 600) gives an absolute 800 by 600 size.
    /// </summary>
    public static StaticGraphicsSize Fixed(double width, double height)
    {
        return new StaticGraphicsSize(
            ModableValue<double, SizeSettingMode>.Create(width, SizeSettingMode.Absolute),
            ModableValue<double, SizeSettingMode>.Create(height, SizeSettingMode.Absolute));
    }

    /// <summary>
    /// Null gives false; otherwise both dimensions must match by their own Equals, the same two
    /// values GetHashCode combines.
    /// </summary>
    public bool Equals(StaticGraphicsSize? other)
    {
        return other != null && Width.Equals(other.Width) && Height.Equals(other.Height);
    }

    public override bool Equals(object? obj) => obj is StaticGraphicsSize that && Equals(that);
    public override int GetHashCode() => HashCode.Combine(Width, Height);

    /// <summary>
    /// Slot 0 holds Width and slot 1 holds Height; reading skips the constructor and assigns the
    /// two properties by name.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<StaticGraphicsSize> 
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ModableValue<double, SizeSettingMode>>(0, nameof(Width));
            RegisterMember<ModableValue<double, SizeSettingMode>>(1, nameof(Height));
        }
    }
}
