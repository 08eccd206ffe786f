/*
 * Pairs an icon key with a colour pointer. Each is a modable value, so either can be manual,
 * automatic or inherited on its own. The container is immutable, and WithColor copies it with a
 * new colour.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Calculation;

/// <summary>
/// The icon and its colour that an icon condition sets.
/// </summary>
public sealed class CalculatedValueIconContainer : IDataEquatable<CalculatedValueIconContainer>
{
    public CalculatedValueIconContainer(ModableValue<IconKey> iconKey, ModableValue<IColorPointer> color)
    {
        // Both parts are required, because IsDataEqual and the serializer read them without null
        // checks.
        IconKey = iconKey ?? throw new ArgumentNullException(nameof(iconKey));
        Color = color ?? throw new ArgumentNullException(nameof(color));
    }

    public ModableValue<IColorPointer> Color { get; }

    public ModableValue<IconKey> IconKey { get; }

    public bool IsDataEqual(CalculatedValueIconContainer? other)
    {
        if (ReferenceEquals(this, other)) return true;
        // Data equality holds only when the icon and the colour match in both mode and value.
        return other is not null && IconKey.IsDataEqual(other.IconKey) && Color.IsDataEqual(other.Color);
    }

    /// <summary>
    /// The icon key object is shared with the copy.
    /// </summary>
    public CalculatedValueIconContainer WithColor(ModableValue<IColorPointer> color) => new(IconKey, color);

    public sealed class Serializer : CompositeSerializer<CalculatedValueIconContainer>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ModableValue<IconKey>>(0, nameof(IconKey));
            RegisterMember<ModableValue<IColorPointer>>(1, nameof(Color));
        }
    }
}
