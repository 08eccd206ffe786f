using Grunt.Chromatics;

namespace Dratanor.Elements.Primitives;

/// <summary>
///     Defines a brush that fills with a hatch pattern.
/// </summary>
public sealed class HatchBrush : IBrush, IEquatable<HatchBrush>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="HatchBrush" /> class.
    /// </summary>
    /// <param name="style">The hatch style.</param>
    /// <param name="foreground">The foreground color.</param>
    public HatchBrush(HatchStyle style, Color foreground)
    {
        Style = style;
        ForegroundColor = foreground;
        // The two-argument form uses a Transparent background, so the area between the hatch lines
        // shows what lies beneath.
        BackgroundColor = Colors.Transparent;
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="HatchBrush" /> class.
    /// </summary>
    /// <param name="style">The hatch style.</param>
    /// <param name="foreground">The foreground color.</param>
    /// <param name="background">The background color.</param>
    public HatchBrush(HatchStyle style, Color foreground, Color background)
    {
        Style = style;
        ForegroundColor = foreground;
        BackgroundColor = background;
    }

    /// <summary>
    ///     Gets the background color.
    /// </summary>
    public Color BackgroundColor { get; }

    /// <summary>
    ///     Gets the foreground color.
    /// </summary>
    public Color ForegroundColor { get; }

    /// <summary>
    ///     Gets the hatch style.
    /// </summary>
    public HatchStyle Style { get; }

    /// <summary>
    /// Style and both colors must all match. A brush built without a background equals one built
    /// with an explicit Transparent background.
    /// </summary>
    public bool Equals(HatchBrush? other)
    {
        if (other is null)
        {
            return false;
        }

        if (!Style.Equals(other.Style))
        {
            return false;
        }

        if (!BackgroundColor.Equals(other.BackgroundColor))
        {
            return false;
        }

        if (!ForegroundColor.Equals(other.ForegroundColor))
        {
            return false;
        }

        return true;
    }
    public override bool Equals(object? obj) => obj is HatchBrush brush && Equals(brush);

    /// <summary>
    /// Hashes the same three members that Equals compares, so equal brushes get equal hash codes.
    /// </summary>
    public override int GetHashCode()
        => HashCode.Combine(Style, ForegroundColor, BackgroundColor);
}
