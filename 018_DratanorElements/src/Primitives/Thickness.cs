using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Primitives;

/// <summary>
///     Defines a rectangle with four sides around an element (like margin, padding, or borders).
/// </summary>
public readonly struct Thickness
{
    /// <summary>
    ///     Implicitly converts a <see cref="double" /> representing a uniform thickness value into a <see cref="Thickness" />
    ///     instance.
    /// </summary>
    /// <param name="thickness">The thickness value to apply to the top, bottom, left, and right of the resulting instance.</param>
    /// <returns>A <see cref="Thickness" /> instance with identical values for top, bottom, left, and right.</returns>
    /// <remarks>
    ///     Use this implicit conversion when specifying padding with a single value that applies equally to all sides. For
    ///     example: Padding padding = 5.0;
    /// </remarks>
    public static implicit operator Thickness(double thickness)
    {
        // Lets a single number stand for a uniform thickness. For example, 5.0 becomes (5, 5, 5,
        // 5).
        return new Thickness(thickness);
    }

    /// <summary>
    ///     Gets a constant <see cref="Thickness" /> instance where the left, right, top, and bottom values are all zero.
    /// </summary>
    public static Thickness Zero
    {
        get { return new Thickness(thickness: 0); }
    }

    /// <summary>
    ///     Initialize a <see cref="Thickness" /> instance defined by a horizontal and a vertical thickness value.
    /// </summary>
    /// <param name="horizontal">The horizontal value for the resulting thickness.</param>
    /// <param name="vertical">The vertical value for the resulting thickness.</param>
    public Thickness(double horizontal, double vertical)
        : this(horizontal, vertical, horizontal, vertical)
    {
    }

    /// <summary>
    ///     Initializes a <see cref="Thickness" /> instance defined by a separate thickness value for each side.
    /// </summary>
    /// <param name="left">The left thickness value for the resulting thickness.</param>
    /// <param name="top">The top thickness value for the resulting thickness.</param>
    /// <param name="right">The right thickness value for the resulting thickness.</param>
    /// <param name="bottom">The bottom thickness value for the resulting thickness.</param>
    public Thickness(double left, double top, double right, double bottom)
    {
        // Parameters run Left, Top, Right, Bottom, the same order ToString prints. The two-value
        // constructor passes horizontal to Left and Right and vertical to Top and Bottom. No sign
        // check is made, so negative sides are kept, and unary minus depends on that.
        Top = top;
        Right = right;
        Bottom = bottom;
        Left = left;
    }

    /// <summary>
    ///     Initializes a <see cref="Thickness" /> instance defined by the same thickness value for all sides.
    /// </summary>
    /// <param name="thickness">The thickness value to apply to the left, top, right, and bottom sides.</param>
    public Thickness(double thickness)
        : this(thickness, thickness, thickness, thickness)
    {
    }

    /// <summary>
    ///     Gets the bottom thickness.
    /// </summary>
    /// <returns>The bottom thickness of the <see cref="Thickness" />, in measurement units.</returns>
    public double Bottom { get; }

    /// <summary>
    ///     Gets a value that indicates whether the uniform thickness values are uniform for both left and right.
    /// </summary>
    public bool IsHorizontalUniform => Left.IsCloseTo(Right);

    /// <summary>
    ///     Gets a value that indicates whether the uniform thickness values are uniform for every side.
    /// </summary>
    public bool IsUniform => Left.IsCloseTo(Top) && Left.IsCloseTo(Right) && Left.IsCloseTo(Bottom);

    /// <summary>
    ///     Gets a value that indicates whether the uniform thickness values are uniform for both top and bottom.
    /// </summary>
    public bool IsVerticalUniform => Top.IsCloseTo(Bottom);

    /// <summary>
    ///     Gets a value that indicates Left equal to 0, Top equal to 0, Right equal to 0,
    ///     and Bottom equal to 0.
    /// </summary>
    public bool IsZero => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;

    /// <summary>
    ///     Gets the left thickness.
    /// </summary>
    /// <returns>The left thickness of the <see cref="Thickness" />, in measurement units.</returns>
    public double Left { get; }

    /// <summary>
    ///     Gets the right thickness.
    /// </summary>
    /// <returns>The right thickness of the <see cref="Thickness" />, in measurement units.</returns>
    public double Right { get; }

    /// <summary>
    ///     Gets a <see cref="Point" /> based on the left and top members.
    /// </summary>
    public Point TopLeft => new(Left, Top);

    /// <summary>
    ///     Gets the top thickness.
    /// </summary>
    /// <returns>The top thickness of the <see cref="Thickness" />, in measurement units.</returns>
    public double Top { get; }

    /// <summary>
    ///     Gets a <see cref="Size" /> based on the left, top, right, and bottom members.
    /// </summary>
    public Size ToSize => new(Left + Right, Top + Bottom);

    /// <summary>
    ///     Determines whether the specified <see cref="Thickness" /> value is close to the current Thickness.
    /// </summary>
    /// <returns>
    ///     true if the two values are close to each other according to the implementation of the
    ///     IsCloseTo method; otherwise, false.
    /// </returns>
    /// <param name="value">The <see cref="Thickness" /> to compare with the current Thickness.</param>
    public bool AreClose(Thickness value)
    {
        // AreClose allows for rounding through IsCloseTo on each side. By contrast, ==, Equals and
        // IsZero compare exact values.
        return Top.IsCloseTo(value.Top) &&
               Right.IsCloseTo(value.Right) &&
               Bottom.IsCloseTo(value.Bottom) &&
               Left.IsCloseTo(value.Left);
    }

    /// <summary>
    ///     Compares a <see cref="Thickness" /> instance to this instance.
    /// </summary>
    /// <param name="obj">The instance to test for equality.</param>
    public override bool Equals(object? obj)
    {
        // Equals delegates to the exact == operator, which matches the per-side hashing in
        // GetHashCode. Values that are only AreClose can still hash differently.
        return obj is Thickness && this == (Thickness) obj;
    }

    /// <summary>
    ///     Gets a hash code for this <see cref="Thickness" /> instance.
    /// </summary>
    public override int GetHashCode()
    {
        //  http://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-an-overridden-system-object-gethashcode
        var hashCode = unchecked((int) 2166136261);
        // Every multiplication below wraps on overflow instead of throwing, even in a checked
        // build.
        unchecked
        {
            // Starting from the seed, each side in Top, Right, Bottom, Left order multiplies the
            // running value by 16777619 and XORs in that side's hash. The result therefore depends
            // on which side holds which value.
            hashCode = (hashCode * 16777619) ^ Top.GetHashCode();
            hashCode = (hashCode * 16777619) ^ Right.GetHashCode();
            hashCode = (hashCode * 16777619) ^ Bottom.GetHashCode();
            hashCode = (hashCode * 16777619) ^ Left.GetHashCode();
        }

        return hashCode;
    }

    /// <summary>
    ///     Creates a <see cref="string" /> representation of this <see cref="Thickness" /> instance, using current culture.
    /// </summary>
    public override string ToString()
    {
        const string format = "[{0}, {1}, {2}, {3}]";

        // Formatting uses the current culture, so decimal separators follow it. Example: new
        // Thickness(1, 2) prints "[1, 2, 1, 2]".
        return string.Format(format, Left, Top, Right, Bottom);
    }

    /// <summary>
    ///     Accepts a new Bottom and creates a new instance of Thickness using the new value and the existing, unchanged
    ///     Thickness values.
    /// </summary>
    public Thickness WithBottom(double value)
    {
        // Like the other With methods, this returns a new value and leaves the readonly original
        // unchanged.
        return new Thickness(Left, Top, Right, value);
    }

    /// <summary>
    ///     Accepts a new Left or Right and creates a new instance of Thickness using the new value and the existing, unchanged
    ///     Thickness values.
    /// </summary>
    public Thickness WithHorizontal(double value)
    {
        // Left and Right receive the same value, so the result is always horizontally uniform.
        return new Thickness(value, Top, value, Bottom);
    }

    /// <summary>
    ///     Accepts a new Left and creates a new instance of Thickness using the new value and the existing, unchanged Thickness
    ///     values.
    /// </summary>
    public Thickness WithLeft(double value)
    {
        return new Thickness(value, Top, Right, Bottom);
    }

    /// <summary>
    ///     Accepts a new Right and creates a new instance of Thickness using the new value and the existing, unchanged
    ///     Thickness values.
    /// </summary>
    public Thickness WithRight(double value)
    {
        return new Thickness(Left, Top, value, Bottom);
    }

    /// <summary>
    ///     Accepts a new Top and creates a new instance of Thickness using the new value and the existing, unchanged
    ///     Thickness values.
    /// </summary>
    public Thickness WithTop(double value)
    {
        return new Thickness(Left, value, Right, Bottom);
    }

    /// <summary>
    ///     Accepts a new Top or Bottom and creates a new instance of Thickness using the new value and the existing, unchanged
    ///     Thickness values.
    /// </summary>
    public Thickness WithVertical(double value)
    {
        // Top and Bottom receive the same value, so the result is always vertically uniform.
        return new Thickness(Left, value, Right, value);
    }

    /// <summary>
    ///     Compares two <see cref="Thickness" /> instances for exact equality.
    /// </summary>
    /// <param name="a">The first <see cref="Thickness" /> instance.</param>
    /// <param name="b">The second <see cref="Thickness" /> instance.</param>
    public static bool operator ==(Thickness a, Thickness b)
    {
        // Compares exact doubles with no tolerance. A NaN on any side makes == false, even against
        // the same value.
        return a.Top == b.Top &&
               a.Right == b.Right &&
               a.Bottom == b.Bottom &&
               a.Left == b.Left;
    }

    /// <summary>
    ///     Compares two <see cref="Thickness" /> instances for exact inequality.
    /// </summary>
    /// <param name="a">The first <see cref="Thickness" /> instance.</param>
    /// <param name="b">The second <see cref="Thickness" /> instance.</param>
    public static bool operator !=(Thickness a, Thickness b)
    {
        // Each side test is the logical negation of the matching == test, so != is always the
        // opposite of ==, NaN included.
        return a.Top != b.Top ||
               a.Right != b.Right ||
               a.Bottom != b.Bottom ||
               !(a.Left == b.Left);
    }

    /// <summary>
    ///     Negates the values of the specified <see cref="Thickness" /> instance.
    /// </summary>
    /// <param name="thickness">The value to negate.</param>
    public static Thickness operator -(Thickness thickness)
    {
        // Flips every side. For finite values, t + (-t) is zero on every side.
        return new Thickness(
            -thickness.Left,
            -thickness.Top,
            -thickness.Right,
            -thickness.Bottom);
    }

    /// <summary>
    ///     Adds the <see cref="Thickness" /> values of two <see cref="Thickness" /> instances.
    /// </summary>
    /// <param name="a">The first <see cref="Thickness" /> instance to add.</param>
    /// <param name="b">The second <see cref="Thickness" /> instance to add.</param>
    public static Thickness operator +(Thickness a, Thickness b)
    {
        // Adds side by side. With the implicit conversion from double, (1, 2, 3, 4) + 1 gives (2,
        // 3, 4, 5).
        return new Thickness(
            a.Left + b.Left,
            a.Top + b.Top,
            a.Right + b.Right,
            a.Bottom + b.Bottom);
    }
}
