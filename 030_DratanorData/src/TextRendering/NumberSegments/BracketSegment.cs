/*
 * Parses a bracketed group in a number pattern, starting with index on the '['. A group that
 * begins with '$' yields its text up to a '-' or ']' as a StringResult. An empty group, or a group
 * starting with any other character, yields IgnoreSegment. A ';' inside a group, or a missing ']'
 * while skipping, throws InvalidFormatException. Apart from the empty group, index is left on the
 * closing ']'.
 */
using Dratanor.Data.Parsing;

namespace Dratanor.Data.TextRendering.NumberSegments;

public sealed class BracketSegment
{
    public static INumberParsingSegment Parse(ReadOnlySpan<char> pattern, ref int index, IParsingState state)
    {
        // Steps past the '[' so that the first read sees the group's first character.
        index += 1;

        if (index >= pattern.Length)
        {
            throw new InvalidFormatException("A group section without a valid end group section was found.", pattern.ToString());
        }

        var firstCharacter = pattern[index++];

        if (firstCharacter == ']')
        {
            // Empty [], ignore it
            return IgnoreSegment.Instance;
        }

        if (firstCharacter != '$')
        {
            // A group that does not start with '$' is dropped whole, and the skip leaves index on
            // its ']'.
            SkipRemainingCharactersInGroup(pattern, ref index);
            return IgnoreSegment.Instance;
        }

        var start = index;
        var count = 0;
        var loop = true;

        while (loop && index < pattern.Length)
        {
            var segmentChar = pattern[index++];

            switch (segmentChar)
            {
                case '-':
                    // Text after a '-' is not kept: for "[$USD-x]" only U, S and D are counted,
                    // and the rest is skipped up to the ']'.
                    SkipRemainingCharactersInGroup(pattern, ref index);
                    loop = false;
                    break;

                case ';':
                    throw new InvalidFormatException(@"An invalid section divider character was found inside a group.", pattern.ToString());

                case ']':
                    // A ']' reached here means no '-' came first, so "[$USD]" is emitted as text;
                    // index steps back onto the ']' so the caller's own increment moves past it.
                    index--;
                    loop = false;
                    break;

                default:
                    count += 1;
                    break;
            }
        }

        // start is the index just after the '$', so the slice holds exactly the counted
        // characters.
        return new TextSegment.StringResult(pattern.Slice(start, count).ToString());

        // Leaves index on the ']' rather than past it, which matches the ']' case in the main
        // loop.
        static void SkipRemainingCharactersInGroup(ReadOnlySpan<char> pattern, ref int index)
        {
            while (index < pattern.Length)
            {
                var c = pattern[index];

                switch (c)
                {
                    case ';':
                        throw new InvalidFormatException(@"An invalid section divider character was found inside a group.", pattern.ToString());

                    case ']':
                        return;
                }

                index += 1;
            }

            throw new InvalidFormatException("A group section without a valid end group section was found.", pattern.ToString());
        }
    }
}
