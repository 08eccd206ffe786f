using Grunt.Chromatics;

namespace Dratanor.Elements.Primitives;

/// <summary>
///     Defines a brush of a single <see cref="Color" />, which paints an area with a solid color.
/// </summary>
public sealed class SolidColorBrush : IBrush, IEquatable<SolidColorBrush>
{
    /// <summary>
    ///     Create a <see cref="SolidColorBrush" /> with a transparent <see cref="Color" />.
    /// </summary>
    public static SolidColorBrush Transparent => new(Colors.Transparent);

    /// <summary>
    ///     Creates an instance of the <see cref="SolidColorBrush" /> class.
    /// </summary>
    /// <param name="color">The <see cref="Color" /> of the brush.</param>
    public SolidColorBrush(Color color)
    {
        Color = color;
    }

    /// <summary>
    /// Through IBrush, the background color is the brush's single color.
    /// </summary>
    Color IBrush.BackgroundColor => Color;

    /// <summary>
    ///     Gets the <see cref="Color" /> of the <see cref="SolidColorBrush" />.
    /// </summary>
    public Color Color { get; }

    public bool Equals(SolidColorBrush? other)
    {
        return other is not null &&
               Color.Equals(other.Color);
    }

    /// <summary>
    /// Equality depends on the color alone, so two Transparent brushes are equal even though each
    /// access creates a new instance.
    /// </summary>
    public override bool Equals(object? obj) => obj is SolidColorBrush brush && Equals(brush);

    /// <summary>
    /// Hashes the four channels of Color.
    /// </summary>
    public override int GetHashCode()
        => HashCode.Combine(Color.A, Color.R, Color.G, Color.B);
}
