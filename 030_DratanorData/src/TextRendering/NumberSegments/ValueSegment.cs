/*
 * Parses digit placeholders, decimal points and commas in a number format pattern into segments,
 * and renders digits and separators. Parse maps '0', '#' and '?' to shared placeholder instances.
 * It turns '.' into a decimal separator until state reports one, and into a literal period after
 * that. Commas go to ParseGroupAndNumberScale, which looks at the character before the comma and
 * the characters after it. From these it decides whether the comma turns on grouping, scales the
 * value down by whole groups, is ignored, or is literal text. RenderDigit appends each digit and,
 * when grouping is on, a group separator after every third position.
 */
using System;
using System.Text;

namespace Dratanor.Data.TextRendering.NumberSegments
{
    public static class ValueSegment
    {
        // https://support.microsoft.com/en-sg/office/number-format-codes-5026bbd6-04bc-48cd-bf33-80f18b4eae68

        public enum Kind
        {
            Zero,
            Hash,
            QuestionMark
        }

        public sealed record DecimalSeparator : INumberParsingSegment;
        public sealed record GroupSeparator : INumberParsingSegment;
        /// <summary>
        /// Offset is minus the group size times the number of commas consumed.
        /// </summary>
        public sealed record ScaleIndicator (int Offset) : INumberParsingSegment;
        public sealed record ValuePlaceholder (Kind Kind) : INumberParsingSegment;

        /// <summary>
        /// Used when a comma does not follow a placeholder or a decimal point.
        /// </summary>
        static readonly TextSegment.CharacterResult s_commaCharacter = new (Character: ',', IsVisible: true, IsRepeated: false);
        static readonly DecimalSeparator s_decimalSeparator = new ();
        static readonly GroupSeparator s_groupSeparator = new ();
        static readonly ValuePlaceholder s_hash = new (Kind.Hash);
        static readonly TextSegment.CharacterResult s_periodCharacter = new (Character: '.', IsVisible: true, IsRepeated: false);
        static readonly ValuePlaceholder s_questionMark = new (Kind.QuestionMark);
        static readonly ValuePlaceholder s_zero = new (Kind.Zero);

        /// <summary>
        /// '#' maps to '\0', which RenderDigit treats as "append nothing".
        /// </summary>
        public static char GetFallbackCharacter (ValuePlaceholder placeholder) =>
            placeholder.Kind switch
            {
                Kind.Zero => '0',
                Kind.QuestionMark => ' ',
                _ => '\0'
            };

        public static INumberParsingSegment Parse (
            ReadOnlySpan<char> pattern,
            ref int index,
            IParsingState state
        )
        {
            var character = pattern[index];
            return character switch
            {
                '0' => s_zero,
                '#' => s_hash,
                '?' => s_questionMark,
                '.' => state.HasDecimalSeparator ? s_periodCharacter : s_decimalSeparator,
                ',' => ParseGroupAndNumberScale (pattern, ref index, state),
                _ => throw new InvalidOperationException ($"Unknown value placeholder: [{character}]")
            };
        }

        public static void RenderDecimalSeparator (LocalizationInfo localizationInfo, StringBuilder builder)
        {
            var separator = localizationInfo.DecimalSeparator;
            builder.Append (separator);
        }

        public static void RenderDigit (
            char digit,
            int position,
            LocalizationInfo localizationInfo,
            bool useThousandSeperator,
            StringBuilder builder
        )
        {
            // '\0' is the fallback for '#', so that position produces no output.
            if (digit == '\0')
                return;

            builder.Append (digit);

            // A separator follows positions 4, 7, 10 and so on. If position counts from the units
            // digit as 1, then 1234 renders as 1,234.
            if (useThousandSeperator && position > 1 && ((position - 1) % 3) == 0) {
                // A space digit from '?' gets a space as its separator, so padded positions stay
                // blank.
                var thousandSeparator = digit == ' ' ? " " : localizationInfo.GroupSeparator;
                builder.Append (thousandSeparator);
            }
        }

        static bool CanPeek (ReadOnlySpan<char> pattern, int index, int offset)
        {
            var nextIndex = index + offset;
            return nextIndex >= 0 && nextIndex < pattern.Length;
        }

        static INumberParsingSegment ParseGroupAndNumberScale (
            ReadOnlySpan<char> pattern,
            ref int index,
            IParsingState state
        )
        {
            const char zero = '\0';
            // At the start of the pattern the previous character is taken as '\0', which leads to
            // the literal-comma branch.
            var previous = CanPeek (pattern, index, -1) ? Peek (pattern, index, -1) : zero;
            switch (previous) {
                case '0':
                case '#':
                case '?':
                case '.':
                    // Count all the comma characters.
                    // Each of them scales the displayed value down by one group (a thousand).

                    if (!CanPeek (pattern, index, +1))
                        return new ScaleIndicator (-state.GroupSize);

                    // offset already counts this comma; i is the look-ahead distance from index.
                    var offset = -state.GroupSize;
                    var i = +1;
                    var hasCharactersUseThousands = false;
                    var continue_ = true;
                    while (continue_ && CanPeek (pattern, index, i)) {
                        var current = Peek (pattern, index, i);
                        switch (current) {
                            // Once a decimal separator exists, a later '.' counts as text.
                            case '.' when state.HasDecimalSeparator:
                                hasCharactersUseThousands = true;
                                i++;
                                break;
                            // A '.' after other text makes the comma be ignored.
                            case '.' when hasCharactersUseThousands:
                                return IgnoreSegment.Instance;
                            case '.':
                                continue_ = false;
                                i++;
                                break;
                            // Each further comma adds one more group, and index moves onto it so
                            // the caller skips it. The i-- and i++ pair leaves i as it was, and it
                            // now points one character further on. Example with group size 3: 0,,
                            // gives offsets -3 and then -6, ending at the pattern end as
                            // ScaleIndicator(-6).
                            case ',':
                                offset -= state.GroupSize;
                                i--;
                                index++;
                                i++;
                                break;
                            // j counts from index, not from i, so the scan restarts just after the
                            // comma and runs to the next ';'. A '0', '#' or '?' found there makes
                            // the comma ignored; a backslash makes the character after it be
                            // skipped.
                            case '\\': {
                                // Handle escaping

                                // Escape loop
                                for (var j = 1; CanPeek (pattern, index, j); j++) {
                                    var escaped = Peek (pattern, index, j);
                                    if (escaped == ';')
                                        break;
                                    if (escaped is '0' or '#' or '?')
                                        return IgnoreSegment.Instance;

                                    // https://xkcd.com/1638/
                                    if (escaped == '\\')
                                        j++;
                                }

                                continue_ = false;
                                break;
                            }
                            // A placeholder after the comma turns on grouping, as in #,##0. If
                            // text came first or a decimal separator was already parsed, the comma
                            // is ignored instead.
                            case '#' or '0' or '?':
                                var conflicting = hasCharactersUseThousands || state.HasDecimalSeparator;
                                return conflicting ? IgnoreSegment.Instance : s_groupSeparator;
                            // ';' ends the section, so the commas seen so far scale the value.
                            case ';':
                                continue_ = false;
                                break;
                            // Any other character is text; the scan steps past it.
                            default:
                                hasCharactersUseThousands = true;
                                i++;
                                break;
                        }
                    }

                    // Reached when no placeholder follows the comma. For example, 0,"K" scales by
                    // one group.
                    return new ScaleIndicator (offset);
                default:
                    // i stays 1 while index advances, so a run of commas collapses into one
                    // literal comma.
                    i = +1;
                    while (CanPeek (pattern, index, i) && Peek (pattern, index, i) == ',') {
                        index++;
                    }

                    return s_commaCharacter;
            }
        }

        /// <summary>
        /// There is no bounds check here; callers test CanPeek first.
        /// </summary>
        static char Peek (ReadOnlySpan<char> pattern, int index, int offset)
        {
            var nextIndex = index + offset;
            return pattern[nextIndex];
        }
    }
}
