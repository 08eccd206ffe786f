/*
 * Renders a number as a fraction such as 1 3/4 from a parsed number format, or returns false with
 * an empty result when the format is not a supported fraction. Each public TryFormat flattens its
 * input, either a segment list or a value mask, into an array of Token values, and the shared
 * private TryFormat works only on those tokens. It finds the single separator and grows the
 * numerator and denominator outward from it. It then computes the fraction from a fixed or
 * searched denominator and writes the integer region, the fraction or blanks, and the trailing
 * text in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Text;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.TextRendering.NumberSegments;
using Dratanor.Library.Extensions;

namespace Dratanor.Data.TextRendering;

/// <summary>
/// Renders SML's documented fraction syntax: one or more whole-number digits,
/// followed by a slash, followed by the denominator target. The denominator
/// target is either one fixed integer (e.g. 2 for halves) or a fixed number of
/// # placeholders (e.g. ### for up to three digits).
/// </summary>
internal static class FractionFormatter
{
    /// <summary>
    /// Maps each segment to one token in order; any unsupported segment kind makes the whole format
    /// fail. Invisible characters become a single space so the layout width is kept.
    /// </summary>
    public static bool TryFormat(double value, int scale, string? groupSeparator,
                                 ImmutableList<INumberParsingSegment> segments, out string result)
    {
        Token[] tokens = new Token[segments.Count];
        var count = 0;
        foreach (INumberParsingSegment segment in segments)
        {
            switch (segment)
            {
                case ValueSegment.ValuePlaceholder valuePlaceholder:
                    tokens[count++] = new Token(TokenKind.Placeholder,
                                                ValueSegment.GetFallbackCharacter(valuePlaceholder));
                    break;

                case FractionSegment.FractionSeparator:
                    tokens[count++] = new Token(TokenKind.Separator);
                    break;

                // Checked before the general CharacterResult case so repeated characters become
                // RepeatedText tokens, which carry no text; every later append step writes nothing
                // for them.
                case TextSegment.CharacterResult { IsRepeated: true }:
                    tokens[count++] = new Token(TokenKind.RepeatedText);
                    break;

                case TextSegment.CharacterResult character:
                    tokens[count++] = new Token(TokenKind.Text,
                                                Text: character.IsVisible ? character.Character.ToString() : " ");
                    break;

                case TextSegment.StringResult text:
                    tokens[count++] = new Token(TokenKind.Text, Text: text.Content);
                    break;

                default:
                    result = string.Empty;
                    return false;
            }
        }

        return TryFormat(value, scale, groupSeparator, tokens.AsSpan(), out result);
    }

    /// <summary>
    /// Only a visible text placeholder whose content is exactly "/" becomes the separator, and
    /// invisible text is replaced by as many spaces as it has characters.
    /// </summary>
    public static bool TryFormat(double value, int scale, string? groupSeparator,
                                 ImmutableArray<IValueMaskPlaceholder> valueMask, out string result)
    {
        Token[] tokens = new Token[valueMask.Length];
        var count = 0;
        foreach (IValueMaskPlaceholder placeholder in valueMask)
        {
            switch (placeholder)
            {
                case NumberPlaceholder numberPlaceholder:
                    tokens[count++] = new Token(TokenKind.Placeholder, numberPlaceholder.FallbackValue);
                    break;

                case TextPlaceholder { IsVisible: true, Content: "/" }:
                    tokens[count++] = new Token(TokenKind.Separator);
                    break;

                case TextPlaceholder text:
                    tokens[count++] = new Token(TokenKind.Text,
                                                Text: text.IsVisible ? text.Content : new string(' ', text.Content.Length));
                    break;

                default:
                    result = string.Empty;
                    return false;
            }
        }

        return TryFormat(value, scale, groupSeparator, tokens.AsSpan(), out result);
    }

    /// <summary>
    /// Requires exactly one separator; zero or several return false.
    /// </summary>
    private static bool TryFormat(double value, int scale, string? groupSeparator,
                                  ReadOnlySpan<Token> tokens, out string result)
    {
        result = string.Empty;
        var separatorPosition = -1;
        for (var i = 0; i < tokens.Length; i++)
        {
            if (tokens[i].Kind == TokenKind.Separator)
            {
                if (separatorPosition >= 0)
                {
                    // SML does not define any interpretation for more than one
                    // fraction slash inside a segment.
                    return false;
                }

                separatorPosition = i;
            }
        }

        if (separatorPosition < 0)
        {
            return false;
        }

        // Walks left from the slash over placeholders and all-digit text, and everything before
        // integerStart is the integer region. For "# ?/?" the tokens are #, space text, ?, slash
        // and ?, so the walk stops at the space and the numerator is the single ?.
        var integerStart = separatorPosition - 1;
        while (integerStart >= 0 && IsFractionOperand(tokens[integerStart]))
        {
            integerStart--;
        }

        integerStart++;

        // Walks right the same way; digit text is included, so a fixed denominator written as
        // literal text, like "/4", is picked up.
        var denominatorEnd = separatorPosition + 1;
        while (denominatorEnd < tokens.Length && IsFractionOperand(tokens[denominatorEnd]))
        {
            denominatorEnd++;
        }

        var numeratorTokens = tokens[integerStart..separatorPosition];
        var denominatorTokens = tokens[(separatorPosition + 1)..denominatorEnd];

        // The numerator may hold only placeholders, while TryGetDenominator both validates and
        // classifies the denominator.
        if (!IsValidNumerator(numeratorTokens) ||
            !TryGetDenominator(denominatorTokens, out var fixedDenominator, out var maximumDenominator))
        {
            return false;
        }

        // With no placeholders before the numerator, the whole value goes into the numerator: 1.75
        // over 4 becomes 7/4 rather than 1 3/4.
        var hasIntegerPlaceholders = ContainsPlaceholder(tokens[..integerStart]);
        var absoluteValue = Math.Abs(value * Math.Pow(10d, scale));
        // With an integer part, the whole number must fit a long. Without one, the value times the
        // largest denominator must fit an int, because the numerator is an int.
        if (double.IsNaN(absoluteValue) || double.IsInfinity(absoluteValue) ||
            (hasIntegerPlaceholders && absoluteValue > long.MaxValue) ||
            (!hasIntegerPlaceholders && absoluteValue > (double)int.MaxValue / maximumDenominator))
        {
            return false;
        }

        var integerValue = hasIntegerPlaceholders ? (long)Math.Floor(absoluteValue) : 0L;
        var fraction = hasIntegerPlaceholders ? absoluteValue - integerValue : absoluteValue;

        int numerator;
        int denominator;
        // A fixed denominator rounds the numerator half away from zero, so fraction 0.75 over 4
        // gives 3; otherwise the closest fraction up to maximumDenominator is searched.
        if (fixedDenominator is { } fixedDenominatorValue)
        {
            denominator = fixedDenominatorValue;
            numerator = checked((int)Math.Round(fraction * denominator, MidpointRounding.AwayFromZero));
        }
        else
        {
            (numerator, denominator) = FindClosestFraction(fraction, maximumDenominator);
        }

        // Rounding can reach a whole: 1.99 over 4 rounds to 4/4, so 1 is carried into the integer
        // and the numerator becomes 0, which renders blanks. Without an integer part the improper
        // fraction is kept.
        if (hasIntegerPlaceholders && numerator >= denominator)
        {
            integerValue += numerator / denominator;
            numerator %= denominator;
        }

        StringBuilder builder = new();
        // A zero integer is printed only when the value is zero or no fraction is shown; for 0.5
        // the integer placeholders take their fallbacks instead of showing 0.
        AppendIntegerRegion(builder, tokens, 0, integerStart, integerValue, absoluteValue.IsCloseTo(0d) || numerator == 0, groupSeparator);

        // A zero numerator replaces the numerator, slash and denominator with spaces so columns
        // still line up.
        if (numerator == 0)
        {
            AppendEmptyFraction(builder, tokens, integerStart, denominatorEnd);
        }
        else
        {
            AppendRightAligned(builder, numeratorTokens, numerator);
            builder.Append('/');
            AppendDenominator(builder, denominatorTokens, denominator);
        }

        AppendText(builder, tokens, denominatorEnd, tokens.Length);
        result = builder.ToString();
        return true;
    }

    /// <summary>
    /// A Fallback of char zero means the slot writes nothing when it gets no digit.
    /// </summary>
    private sealed record Token(TokenKind Kind, char Fallback = '\0', string Text = "");

    private static bool IsFractionOperand(Token token)
        => token.Kind == TokenKind.Placeholder || (token.Kind == TokenKind.Text && IsAsciiDigits(token.Text));

    private static bool IsValidNumerator(ReadOnlySpan<Token> tokens)
    {
        if (tokens.Length == 0)
        {
            return false;
        }

        foreach (Token token in tokens)
        {
            if (token.Kind != TokenKind.Placeholder)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// All-placeholder denominators allow a search up to 9, 99 or 999 for one to three places, and
    /// more places fail. Otherwise the tokens must be digit text mixed only with placeholders whose
    /// fallback is '0', with at least one text token. Their concatenation must parse to a positive
    /// int; text 1 followed by a '0' placeholder gives 10.
    /// </summary>
    private static bool TryGetDenominator(ReadOnlySpan<Token> tokens, out int? fixedDenominator,
                                          out int maximumDenominator)
    {
        fixedDenominator = null;
        maximumDenominator = 0;
        if (tokens.Length == 0)
        {
            return false;
        }

        var allPlaceholders = true;
        foreach (Token token in tokens)
        {
            allPlaceholders &= token.Kind == TokenKind.Placeholder;
        }

        if (allPlaceholders)
        {
            if (tokens.Length > 3)
            {
                return false;
            }

            maximumDenominator = checked((int)Math.Pow(10d, tokens.Length) - 1);
            return maximumDenominator > 0;
        }

        var hasText = false;
        StringBuilder builder = new(tokens.Length);
        foreach (Token token in tokens)
        {
            switch (token.Kind)
            {
                case TokenKind.Text:
                    hasText = true;
                    builder.Append(token.Text);
                    break;

                case TokenKind.Placeholder when token.Fallback == '0':
                    builder.Append('0');
                    break;

                default:
                    return false;
            }
        }

        if (!hasText || !int.TryParse(builder.ToString(), out var denominator) || denominator <= 0)
        {
            return false;
        }

        fixedDenominator = denominator;
        maximumDenominator = denominator;
        return true;
    }

    /// <summary>
    /// Tries each denominator from 1 upward and keeps the smallest difference; the strict less-than
    /// keeps the smaller denominator on ties. For 0.5 with maximum 9, denominator 2 gives an exact
    /// 1/2 and ends the loop. The result can be a whole: 0.97 with maximum 9 keeps 1/1, which the
    /// caller carries when an integer part exists.
    /// </summary>
    private static (int Numerator, int Denominator) FindClosestFraction(double value, int maximumDenominator)
    {
        if (value.IsCloseTo(0d))
        {
            return (0, 1);
        }

        var bestNumerator = 0;
        var bestDenominator = 1;
        var bestDifference = double.MaxValue;
        // Round to a nearby decimal significance to avoid preferring a
        // mathematically larger double caused by binary representation.
        var significantDigits = maximumDenominator.ToString(CultureInfo.InvariantCulture).Length;

        for (var denominator = 1; denominator <= maximumDenominator; denominator++)
        {
            var numerator = checked((int)Math.Round(value * denominator, MidpointRounding.AwayFromZero));
            var difference = Math.Abs(value - ((double)numerator / denominator));
            if (difference < bestDifference)
            {
                bestNumerator = numerator;
                bestDenominator = denominator;
                bestDifference = difference;
            }

            // Increasing the denominator allows convergents to get
            // arbitrarily close. Stop when another step cannot change a render
            // expressed with practical decimal precision. The absolute cutoff
            // bounds denominator repetitions on IEEE-754 boundary cases.
            var rounded = Math.Round(difference, significantDigits + 1);
            var approximatedValue = Math.Round((double)numerator / denominator, significantDigits,
                                               MidpointRounding.AwayFromZero);
            // These exits test the current candidate, not the best so far. The rounding tests
            // apply only for maximum denominators of 9 or 99, while the 0.000012 cutoff applies to
            // all.
            if ((significantDigits <= 2 &&
                 (rounded.IsCloseTo(0d) || approximatedValue.IsCloseTo(value))) ||
                difference < 0.000012d)
            {
                break;
            }
        }

        return (bestNumerator, bestDenominator);
    }

    /// <summary>
    /// Fills placeholders with digits from the right; placeholders without a digit use their
    /// fallback, and text tokens are copied between them. A zero value yields no digits unless
    /// forceZero is set.
    /// </summary>
    private static void AppendIntegerRegion(StringBuilder builder, ReadOnlySpan<Token> tokens,
                                            int start, int end, long value, bool forceZero,
                                            string? groupSeparator)
    {
        var placeholders = new int[end - start];
        var placeholderCount = 0;
        for (var i = start; i < end; i++)
        {
            if (tokens[i].Kind == TokenKind.Placeholder)
            {
                placeholders[placeholderCount++] = i;
            }
        }

        if (placeholderCount == 0)
        {
            AppendText(builder, tokens, start, end);
            return;
        }

        ReadOnlySpan<char> digits = value.ToString(CultureInfo.InvariantCulture).AsSpan();
        if (value == 0 && !forceZero)
        {
            digits = [];
        }

        var firstPlaceholder = placeholders[0];

        // Digits beyond the placeholder count are written before the first placeholder, after the
        // text preceding it, and the loop below then starts at that placeholder. For 12345 in
        // three placeholders, 1 and 2 go here and 345 fill the slots.
        if (digits.Length > placeholderCount)
        {
            AppendText(builder, tokens, start, firstPlaceholder);
            var overflow = digits.Length - placeholderCount;
            for (var i = 0; i < overflow; i++)
            {
                // Positions count from the units digit as 1, as in the placeholder loop below, so
                // grouping runs continuously across both parts.
                var position = digits.Length - i;
                AppendIntegerCharacter(builder, digits[i], position, groupSeparator);
            }

            start = firstPlaceholder;
            var remainingPlaceholderCount = placeholderCount;
            digits = digits[^remainingPlaceholderCount..];
        }

        var digitIndex = digits.Length - 1;
        var assignments = new Dictionary<int, char>();
        for (var i = placeholderCount - 1; i >= 0; i--)
        {
            var placeholderIndex = placeholders[i];
            assignments[placeholderIndex] = digitIndex >= 0
                ? digits[digitIndex--]
                : tokens[placeholderIndex].Fallback;
        }

        var position2 = 0;
        for (var i = start; i < end; i++)
        {
            if (tokens[i].Kind == TokenKind.Placeholder)
            {
                var character = assignments[i];
                var groupedPosition = placeholderCount - position2++;
                AppendIntegerCharacter(builder, character, groupedPosition, groupSeparator);
            }
            else
            {
                builder.Append(tokens[i].Text);
            }
        }
    }

    /// <summary>
    /// Appends a separator after the digits at positions 4, 7 and so on, so 12345 with a comma
    /// becomes 12,345. A blank fallback gets a space instead, and a char zero writes neither digit
    /// nor separator.
    /// </summary>
    private static void AppendIntegerCharacter(StringBuilder builder, char character, int position,
                                               string? groupSeparator)
    {
        if (character == '\0')
        {
            return;
        }

        builder.Append(character);
        if (groupSeparator is not null && position > 1 && (position - 1) % 3 == 0)
        {
            builder.Append(character == ' ' ? " " : groupSeparator);
        }
    }

    /// <summary>
    /// Right-aligns digits into the numerator slots. Digits that do not fit go before all slots, so
    /// 12 in one slot renders as 12, and unused slots take their fallbacks.
    /// </summary>
    private static void AppendRightAligned(StringBuilder builder, ReadOnlySpan<Token> tokens, int value)
    {
        ReadOnlySpan<char> digits = value.ToString(CultureInfo.InvariantCulture).AsSpan();
        var digitIndex = digits.Length - 1;
        var renderedTokens = new string[tokens.Length];
        for (var i = tokens.Length - 1; i >= 0; i--)
        {
            var character = digitIndex >= 0 ? digits[digitIndex--] : tokens[i].Fallback;
            renderedTokens[i] = character == '\0' ? string.Empty : character.ToString();
        }

        if (digitIndex >= 0)
        {
            builder.Append(digits[..(digitIndex + 1)]);
        }

        foreach (var token in renderedTokens)
        {
            builder.Append(token);
        }
    }

    /// <summary>
    /// A denominator made only of text is copied as written. Otherwise digits fill the slots left
    /// to right, so 7 in three slots gives 7 followed by two fallbacks.
    /// </summary>
    private static void AppendDenominator(StringBuilder builder, ReadOnlySpan<Token> tokens, int denominator)
    {
        var isFixedTextDenominator = true;
        foreach (Token token in tokens)
        {
            isFixedTextDenominator &= token.Kind == TokenKind.Text;
        }

        if (isFixedTextDenominator)
        {
            foreach (Token token in tokens)
            {
                builder.Append(token.Text);
            }

            return;
        }

        ReadOnlySpan<char> digits = denominator.ToString(CultureInfo.InvariantCulture).AsSpan();
        var digitIndex = 0;
        foreach (Token token in tokens)
        {
            if (digitIndex < digits.Length)
            {
                builder.Append(digits[digitIndex++]);
            }
            else if (token.Fallback != '\0')
            {
                builder.Append(token.Fallback);
            }
        }
    }

    /// <summary>
    /// Writes one space per visible position so a whole number takes the same width as one with a
    /// fraction; char zero fallbacks stay empty.
    /// </summary>
    private static void AppendEmptyFraction(StringBuilder builder, ReadOnlySpan<Token> tokens,
                                           int start, int end)
    {
        for (var i = start; i < end; i++)
        {
            switch (tokens[i].Kind)
            {
                case TokenKind.Placeholder:
                    if (tokens[i].Fallback != '\0')
                    {
                        builder.Append(' ');
                    }

                    break;
                case TokenKind.Separator:
                    builder.Append(' ');
                    break;
                case TokenKind.Text:
                    builder.Append(' ', tokens[i].Text.Length);
                    break;
            }
        }
    }

    /// <summary>
    /// Writes only Text tokens and ignores placeholders, separators and repeat tokens.
    /// </summary>
    private static void AppendText(StringBuilder builder, ReadOnlySpan<Token> tokens, int start, int end)
    {
        for (var i = start; i < end; i++)
        {
            if (tokens[i].Kind == TokenKind.Text)
            {
                builder.Append(tokens[i].Text);
            }
        }
    }

    private static bool ContainsPlaceholder(ReadOnlySpan<Token> tokens)
    {
        foreach (Token token in tokens)
        {
            if (token.Kind == TokenKind.Placeholder)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An empty string is not digit text, so empty text tokens never extend the fraction operands.
    /// </summary>
    private static bool IsAsciiDigits(string text)
    {
        if (text.Length == 0)
        {
            return false;
        }

        foreach (var character in text)
        {
            if (!char.IsAsciiDigit(character))
            {
                return false;
            }
        }

        return true;
    }

    private enum TokenKind
    {
        Placeholder,
        Text,
        RepeatedText,
        Separator
    }
}
