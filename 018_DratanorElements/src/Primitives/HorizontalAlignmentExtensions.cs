using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Elements.Primitives;

/// <summary>
///     Extension methods for the <see cref="HorizontalAlignment" /> enum.
/// </summary>
public static class HorizontalAlignmentExtensions
{
    /// <summary>
    ///     Converts the <see cref="HorizontalAlignment" />, if possible, to its equivalent <see cref="TextAlignment" />.
    ///     Throws a <see cref="NotSupportedException" /> if no mapping exists.
    /// </summary>
    public static TextAlignment ToTextAlignment(this HorizontalAlignment alignment)
    {
        // Stretch maps to Justify and back, so this and ToHorizontalAlignment are inverses for the
        // four named values. Any other value, including an undefined cast, throws
        // NotSupportedException.
        return alignment switch
        {
            HorizontalAlignment.Left => TextAlignment.Left,
            HorizontalAlignment.Center => TextAlignment.Center,
            HorizontalAlignment.Right => TextAlignment.Right,
            HorizontalAlignment.Stretch => TextAlignment.Justify,
            var _ => throw new NotSupportedException($"The alignment [{alignment}] is currently not supported.")
        };
    }
}
