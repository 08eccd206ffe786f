/*
 * An immutable cell interior made of an optional background color and cell borders. Equality and
 * hashing use both members, and IsDataEqual applies them only when the InteriorStyle flag is set.
 * The serializer fills in missing borders for older data.
 */
using Grunt.Chromatics;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

public sealed class InteriorStyle : IDataEquatable<InteriorStyle, ContentConfig>
{
    public static readonly InteriorStyle Empty = new(null, CellBorders.None);
    
    public InteriorStyle(Color? background, CellBorders borders)
    {
        Background = background;
        Borders = borders;
    }
    
    public Color? Background { get; }
    
    public CellBorders Borders { get; }

    public bool Equals(InteriorStyle? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not null &&
            Background.Equals(other.Background) &&
            Borders.Equals(other.Borders))
        {
            return true;
        }

        return false;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as InteriorStyle);
    }

    public override int GetHashCode()
    {
        // A null background hashes through a fixed constant, so styles without a background still
        // hash consistently.
        return HashCode.Combine(Background?.GetHashCode() ?? -89234891, Borders.GetHashCode());
    }

    public bool IsDataEqual(InteriorStyle? other, ContentConfig config)
    {
        // Without the InteriorStyle flag, every pair counts as data-equal, even one where the
        // other style is null.
        if (!config.HasFlag(ContentConfig.InteriorStyle))
        {
            return true;
        }

        return Equals(other);
    }

    public sealed class Serializer : CompositeSerializer<InteriorStyle>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<Color?>(0, nameof(Background));
            RegisterMember<CellBorders>(1, nameof(Borders));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Data written without member 1 gets CellBorders.None, which matches Empty.
            message.SetMigrationDefaultValue(1, CellBorders.None);
        }
    }
}
