/*
 * Maps every '%' in a pattern to one shared PercentIndicator, ignoring position and state;
 * ParsingBuilder then applies the scaling.
 */
namespace Dratanor.Data.TextRendering.NumberSegments;

public sealed class PercentSegment
{
    private static readonly PercentIndicator s_percentSeparator = new();

    public static INumberParsingSegment Parse(ReadOnlySpan<char> pattern, ref int index, IParsingState state)
    {
        return s_percentSeparator;
    }

    public sealed record PercentIndicator : INumberParsingSegment
    {
    }
}
