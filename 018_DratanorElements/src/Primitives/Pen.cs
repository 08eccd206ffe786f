using Grunt.Chromatics;

namespace Dratanor.Elements.Primitives;

/// <summary>
///     Defines a cross-platform graphics pen that is used to draw lines and curves.
/// </summary>
public sealed class Pen
{
    /// <summary>
    ///     Gets a none pen.
    /// </summary>
    public static Pen None => new(Colors.Transparent, 0);

    /// <summary>
    ///     Gets the color of the <see cref="Pen" />.
    /// </summary>
    public Color Color { get; }

    /// <summary>
    ///     Gets the thickness of the <see cref="Pen" />.
    /// </summary>
    public double Thickness { get; }

    /// <summary>
    ///     Creates a new instance of the <see cref="Pen" /> class.
    /// </summary>
    /// <param name="color">The <see cref="Color" /> of the pen.</param>
    /// <param name="thickness">The <see cref="Thickness" /> of the pen.</param>
    /// <returns>A new instance.</returns>
    public static Pen Create(Color color, double thickness)
    {
        // The constructor is private, so Create and None are the only ways to get a Pen. None
        // builds a new instance on every access, transparent and with thickness 0.
        return new Pen(color, thickness);
    }

    private Pen(Color color, double thickness)
    {
        Color = color;
        Thickness = thickness;
    }
}
