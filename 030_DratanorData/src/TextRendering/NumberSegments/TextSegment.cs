/*
 * Turns the literal-text parts of a number format pattern into segments and writes them back out.
 * Parse looks at the character at index and picks a parser: a double quote yields a StringResult
 * holding the quoted content, while a backslash, underscore or asterisk yields a CharacterResult
 * for the character after it. Any other character yields a CharacterResult for itself. Render
 * writes quoted content unchanged and writes a character as itself, as a space when hidden, or not
 * at all when it is the repeated one.
 */
using System;
using System.Text;

namespace Dratanor.Data.TextRendering.NumberSegments
{
    public static class TextSegment
    {
        public sealed record CharacterResult (char Character, bool IsVisible, bool IsRepeated) : INumberParsingSegment;
        public sealed record StringResult (string Content) : INumberParsingSegment;

        /// <summary>
        /// Returns the position of the first double quote at or after startIndex. It throws
        /// ArgumentException when none remains, reporting startIndex - 1 as where the opening quote
        /// sits.
        /// </summary>
        internal static int FindQuote (ReadOnlySpan<char> pattern, int startIndex)
        {
            for (var index = startIndex; index < pattern.Length; index++)
                if (pattern[index] == '"')
                    return index;

            throw new ArgumentException (
                $"Unmatched quote starting at index = {startIndex - 1} in pattern: '{pattern.ToString ()}'"
            );
        }

        /// <summary>
        /// Searches backward from startIndex for a double quote and throws
        /// InvalidOperationException when none is found.
        /// </summary>
        internal static int FindQuoteReversed (ReadOnlySpan<char> pattern, int startIndex)
        {
            for (var index = startIndex; index >= 0; index--)
                if (pattern[index] == '"')
                    return index;

            throw new InvalidOperationException (
                $"Unmatched quote ending at index = {startIndex + 1} in pattern: '{pattern.ToString ()}'"
            );
        }

        /// <summary>
        /// index must point at the segment's first character; on return it points at the segment's
        /// last character, so the next one to read is index + 1.
        /// </summary>
        public static INumberParsingSegment Parse (
            ReadOnlySpan<char> pattern,
            ref int index,
            IParsingState state
        )
        {
            // Only the first asterisk is marked repeated; once state reports a repeated character,
            // later asterisks give plain visible characters.
            return pattern[index] switch
            {
                '"' => ParseQuotedText (pattern, ref index),
                '\\' => ParseEscapedText (pattern, ref index, isVisible: true, isRepeated: false),
                '_' => ParseEscapedText (pattern, ref index, isVisible: false, isRepeated: false),
                '*' => ParseEscapedText (pattern, ref index, isVisible: true, isRepeated: !state.HasRepeatedCharacter),
                _ => ParseSingleCharacter (pattern, ref index)
            };
        }

        public static void Render (CharacterResult result, StringBuilder builder)
        {
            // A repeated character adds nothing here.
            if (result.IsRepeated)
                return;

            var character = result.IsVisible ? result.Character : ' ';
            builder.Append (character);
        }

        public static void Render (StringResult result, StringBuilder builder) => builder.Append (result.Content);

        static INumberParsingSegment ParseEscapedText (
            ReadOnlySpan<char> pattern,
            ref int index,
            bool isVisible,
            bool isRepeated
        )
        {
            // For escaped texts like "\%" or "_%", advance + capture the follow letter.
            index++;
            // index moves onto the escaped character, so that character is the one captured.
            return new CharacterResult (pattern[index], isVisible, isRepeated);
        }

        static INumberParsingSegment ParseQuotedText (ReadOnlySpan<char> pattern, ref int index)
        {
            var start = index;

            // Quoted texts are for example: “m"/"d"/"yyyy;@”
            var endIndex = FindQuote (pattern, index + 1);
            index = endIndex;
            // Example: for "kg" in quotes starting at index 0, the closing quote is at 3, so the
            // length is 3 - 0 - 1 = 2, the content is kg, and index is left on 3.
            var length = endIndex - start - 1;
            return new StringResult (pattern.Slice (start + 1, length).ToString ());
        }

        static INumberParsingSegment ParseSingleCharacter (ReadOnlySpan<char> pattern, ref int index)
        {
            // index is not moved, because the character is a segment by itself.
            return new CharacterResult (pattern[index], IsVisible: true, IsRepeated: false);
        }
    }
}
