/*
 * Decides from its two neighbours whether a '/' at index is a fraction bar or a literal slash.
 */
namespace Dratanor.Data.TextRendering.NumberSegments;

public static class FractionSegment
{
    private static readonly FractionSeparator s_fractionSeparator = new();

    public static INumberParsingSegment Parse(ReadOnlySpan<char> pattern, ref int index, IParsingState state)
    {
        // The character before must be one of ?, # or 0, while the one after may also be a fixed
        // digit. So "#/4" and "?/?" are fractions, but "a/b" is text, and so is a '/' at either
        // end of the pattern, because of the bounds checks.
        return IsNumeratorCharacter(pattern, index - 1) && IsDenominatorCharacter(pattern, index + 1)
            ? s_fractionSeparator
            : new TextSegment.CharacterResult('/', true, false);
    }

    private static bool IsNumeratorCharacter(ReadOnlySpan<char> pattern, int index)
    {
        return index >= 0 && index < pattern.Length && IsPlaceholder(pattern[index]);
    }

    private static bool IsDenominatorCharacter(ReadOnlySpan<char> pattern, int index)
    {
        return index >= 0 && index < pattern.Length && (IsPlaceholder(pattern[index]) || char.IsAsciiDigit(pattern[index]));
    }

    private static bool IsPlaceholder(char character)
    {
        return character switch
        {
            '?' or '#' or '0' => true,
            _ => false,
        };
    }

    public sealed record FractionSeparator : INumberParsingSegment
    {
    }
}
