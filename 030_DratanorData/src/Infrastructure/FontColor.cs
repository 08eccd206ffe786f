/*
 * A value type pairing a color with a high-contrast flag. Apart from default(FontColor), only the
 * two factories can create one, and equality, hashing and serialization all use both members.
 */
using Grunt.Chromatics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

public readonly struct FontColor : IEquatable<FontColor>
{
    public static FontColor FromColor(Color color)
    {
        return new FontColor(color, false);
    }

    public static FontColor HighContrast()
    {
        // High contrast always carries black with the flag set, so FromColor(Colors.Black) is not
        // equal to HighContrast() because the flags differ.
        return new FontColor(Colors.Black, true);
    }

    private FontColor(Color color, bool isHighContrast)
    {
        Color = color;
        IsHighContrast = isHighContrast;
    }

    public Color Color { get; }

    public bool IsHighContrast { get; }

    public bool Equals(FontColor other)
    {
        if (!Color.Equals(other.Color))
        {
            return false;
        }

        if (!IsHighContrast.Equals(other.IsHighContrast))
        {
            return false;
        }

        return true;
    }

    public override bool Equals(object? obj)
    {
        if (obj is FontColor other)
        {
            return Equals(other);
        }

        return false;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Color, IsHighContrast);
    }

    public sealed class Serializer : CompositeSerializer<FontColor>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<Color>(0, nameof(Color));
            RegisterMember<bool>(1, nameof(IsHighContrast));
        }
    }
}
