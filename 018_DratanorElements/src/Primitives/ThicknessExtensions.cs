namespace Dratanor.Elements.Primitives;

/// <summary>
///     Contains extension methods for <see cref="Thickness" />.
/// </summary>
public static class ThicknessExtensions
{
    /// <summary>
    ///     Restricts the <see cref="Thickness" /> to be no smaller than the specified minimum values on each side.
    ///     If the <see cref="Thickness" /> already meets or exceeds all minimum values, it is returned unchanged.
    /// </summary>
    /// <param name="padding">The source thickness.</param>
    /// <param name="minLeft">The minimum left value.</param>
    /// <param name="minTop">The minimum top value.</param>
    /// <param name="minRight">The minimum right value.</param>
    /// <param name="minBottom">The minimum bottom value.</param>
    /// <returns>The clamped <see cref="Thickness" />.</returns>
    public static Thickness RestrictMinimumValues(this Thickness padding, double minLeft, double minTop, double minRight, double minBottom)
    {
        // When every side already meets its minimum, the original value is returned as is and no
        // new Thickness is built.
        if (padding.Left >= minLeft && padding.Top >= minTop && padding.Right >= minRight && padding.Bottom >= minBottom)
        {
            return padding;
        }

        // Each side is raised on its own, and sides above their minimum keep their value. Example:
        // (2, 10, 0, 5) with a minimum of 4 on all sides gives (4, 10, 4, 5).
        return new Thickness(
            Math.Max(padding.Left, minLeft),
            Math.Max(padding.Top, minTop),
            Math.Max(padding.Right, minRight),
            Math.Max(padding.Bottom, minBottom)
        );
    }

    /// <summary>
    ///     Restricts the <see cref="Thickness" /> to be no smaller than the specified minimum value on all sides.
    ///     If the <see cref="Thickness" /> already meets or exceeds all minimum values, it is returned unchanged.
    /// </summary>
    /// <param name="padding">The source thickness.</param>
    /// <param name="minValue">The minimum value for all sides.</param>
    /// <returns>The clamped <see cref="Thickness" />.</returns>
    public static Thickness RestrictMinimumValues(this Thickness padding, double minValue)
    {
        return RestrictMinimumValues(padding, minValue, minValue, minValue, minValue);
    }
}
