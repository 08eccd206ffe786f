/*
 * Describes an immutable cell graphic that repeats one icon a given number of times, five by
 * default. WithIcon and WithIconCount build new instances instead of changing this one. Equality
 * and hashing both use the icon and the count, and the nested serializer stores these two values
 * as members 0 and 1.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// A cell graphic (see <see cref="IStaticCellGraphics"/>) made of a number of icons.
/// </summary>
public sealed class RatingGaugeStaticCellGraphics :
    IStaticCellGraphics,
    IEquatable<RatingGaugeStaticCellGraphics>
{
    public const int DefaultIconCount = 5;
    public const int DefaultIconIndex = 2;

    /// <summary>
    /// The count is stored as passed; nothing here limits its range.
    /// </summary>
    public RatingGaugeStaticCellGraphics(IconKey icon, int iconCount = DefaultIconCount)
    {
        Icon = icon;
        IconCount = iconCount;
    }

    public IconKey Icon { get; }

    public int IconCount { get; }

    public RatingGaugeStaticCellGraphics WithIcon(IconKey icon)
        => new(icon, IconCount);

    public RatingGaugeStaticCellGraphics WithIconCount(int iconCount)
        => new(Icon, iconCount);

    public bool Equals(RatingGaugeStaticCellGraphics? other)
        => other is not null && Icon == other.Icon && IconCount == other.IconCount;

    public override bool Equals(object? obj)
        => obj is RatingGaugeStaticCellGraphics other && Equals(other);

    /// <summary>
    /// Combines the same two values that Equals compares, so equal graphics hash alike.
    /// </summary>
    public override int GetHashCode()
        => HashCode.Combine(Icon, IconCount);

    public sealed class Serializer : CompositeSerializer<RatingGaugeStaticCellGraphics>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<IconKey>(0, nameof(Icon));
            RegisterMember<int>(1, nameof(IconCount));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Registers DefaultIconCount as the migration default of member 1, IconCount.
            message.SetMigrationDefaultValue(1, DefaultIconCount);
        }
    }
}
