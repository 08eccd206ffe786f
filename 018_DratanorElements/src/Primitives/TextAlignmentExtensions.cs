using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Elements.Primitives;

/// <summary>
///     Extension methods for the <see cref="TextAlignment" /> enum.
/// </summary>
public static class TextAlignmentExtensions
{
    /// <summary>
    ///     Converts the <see cref="TextAlignment" />, if possible, to its equivalent <see cref="HorizontalAlignment" />.
    ///     Throws a <see cref="NotSupportedException" /> if no mapping exists.
    /// </summary>
    public static HorizontalAlignment ToHorizontalAlignment(this TextAlignment textAlignment)
    {
        // Justify is the only text alignment that maps to Stretch. Values outside the four named
        // cases throw instead of falling back to a default alignment.
        return textAlignment switch
        {
            TextAlignment.Left => HorizontalAlignment.Left,
            TextAlignment.Center => HorizontalAlignment.Center,
            TextAlignment.Right => HorizontalAlignment.Right,
            TextAlignment.Justify => HorizontalAlignment.Stretch,
            var _ => throw new NotSupportedException($"The text alignment [{textAlignment}] is currently not supported.")
        };
    }
}
