using Dratanor.Library.Extensions;

namespace Dratanor.Library.Geometry;

/// <summary>
/// A width and a height. Sizes are not checked, so a difference may be negative; Max with
/// <see cref="Empty"/> clamps it to zero.
/// </summary>
public readonly record struct Size(double Width, double Height)
{
    public static readonly Size Empty = new(0, 0);
    public static readonly Size Infinite = new(double.PositiveInfinity, double.PositiveInfinity);

    public static bool IsNaN(Size size) => double.IsNaN(size.Width) || double.IsNaN(size.Height);

    public static bool IsInfinity(Size size) => double.IsInfinity(size.Width) || double.IsInfinity(size.Height);

    public static Size Max(Size a, Size b) => new(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));

    public static Size Min(Size a, Size b) => new(Math.Min(a.Width, b.Width), Math.Min(a.Height, b.Height));

    public Size WithWidth(double width) => this with { Width = width };

    public Size WithHeight(double height) => this with { Height = height };

    public bool IsCloseTo(Size other) => Width.IsCloseTo(other.Width) && Height.IsCloseTo(other.Height);

    public static Size operator +(Size a, Size b) => new(a.Width + b.Width, a.Height + b.Height);

    public static Size operator -(Size a, Size b) => new(a.Width - b.Width, a.Height - b.Height);

    public static Size operator *(Size a, double factor) => new(a.Width * factor, a.Height * factor);

    public static Size operator /(Size a, double divisor) => new(a.Width / divisor, a.Height / divisor);

    /// <summary>The size as a vector from a box's corner to its opposite corner.</summary>
    public static explicit operator Vector(Size size) => new(size.Width, size.Height);
}
