/*
 * Turns a Number into text by choosing a format section for its value and writing that section's
 * segments in order: literal text, currency symbol, percent sign, repeater character, and the
 * value itself through either a placeholder mask or a general form. Digits come from Grisu's
 * shortest form as a digit buffer plus a point (123.45 gives digits 12345 and point 3). The
 * section's scale then shifts the point, RoundBuffer cuts to a decimal count with half-up carry,
 * and TruncateBuffer strips trailing zeros. Digits are written by position counted from the
 * decimal point, with 1 for the units digit and 0 for the first decimal.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Library.Extensions;
using GrisuDotNet;
using System.Collections.Frozen;
using System.Collections.Immutable;
using System.Text;

namespace Dratanor.Data.TextRendering;

public static class NumberTextRenderer
{
    /// <summary>
    /// Appends one digit and, when grouping is on, a group separator after every digit at position
    /// 4, 7, 10 and so on, so 1234 comes out as 1,234. A '\0' character writes nothing at all.
    /// </summary>
    private static void AppendValueCharacter(StringBuilder sb, char character, int position, NumberFormatLocalizationInfo localizationInfo, bool useThousandSeperator)
    {
        if (character == '\0')
            return;

        sb.Append(character);

        if (useThousandSeperator && (position - 1) % 3 == 0 && position > 1)
            sb.Append(localizationInfo.GroupSeparator);
    }

    /// <summary>
    /// Finds the digit at a position. It returns false with '\0' for an integer position left of
    /// the first digit, or for a decimal position past the last one. Otherwise it returns true,
    /// with '0' for a decimal position before the first digit and the buffer digit at point -
    /// position elsewhere. For 0.005 (digits 5, point -2), positions 0 and -1 give '0' and -2 gives
    /// '5'.
    /// </summary>
    private static bool BufferHasSignificantCharacter(char[] buffer, int length, int point, int position, out char c)
    {
        if (position > 0 && position > point || position <= 0 && position <= point - length)
        {
            c = '\0';

            return false;
        }

        if (position <= 0 && position > point)
        {
            c = '0';

            return true;
        }

        // For 1200 (digits 12, point 4), position 2 maps to index 2, past the buffer.
        int index = point - position;

        // The last significant decimal which does not contain a value should be 0
        c = index >= length ? '0' : buffer[index];

        return true;
    }

    /// <summary>
    /// Writes the value in general form by rounding to 3 - point decimals. This keeps three
    /// significant digits for values below 1000 and rounds larger ones to whole numbers, so 12.3456
    /// becomes 12.3 and 0.00012345 becomes 0.000123.
    /// </summary>
    private static void RenderGeneralSegment(StringBuilder sb, double value, bool useThousandSeperator, int scale, NumberFormatLocalizationInfo localizationInfo)
    {
        // Values accepted by IsCloseTo(0) print a single 0 before Grisu runs.
        if (value.IsCloseTo(0))
        {
            sb.Append('0');

            return;
        }

        Grisu.DoubleToAsciiShortest(value, out char[] buffer, out bool _, out int length, out int point);

        // Scale moves the decimal point, multiplying by a power of ten: scale 2 turns 0.25 (digits
        // 25, point 0) into 25.
        point += scale;

        if (point > 3)
            RoundBuffer(ref buffer, ref length, ref point, 0);
        else
            RoundBuffer(ref buffer, ref length, ref point, 3 - point); // This represents the default max decimals for general format

        TruncateBuffer(ref buffer, ref length, ref point);

        // A negative point needs zeros between the separator and the first digit, so point -2
        // writes 0.00 before the digits. Point 0 needs only the leading 0, because the loop below
        // adds the separator at index 0.
        if (point < 0)
        {
            sb.Append('0');
            sb.Append(localizationInfo.DecimalSeparator);

            for (int i = point; i < 0; i++)
                sb.Append('0');
        }
        else if (point == 0)
            sb.Append('0');

        // Digit i sits at position point - i, so the separator goes in front of index point and
        // grouping counts from the units digit.
        for (int i = 0; i < length; i++)
        {
            if (i == point)
                sb.Append(localizationInfo.DecimalSeparator);

            AppendValueCharacter(sb, buffer[i], point - i, localizationInfo, useThousandSeperator);
        }

        // When the integer part is longer than the trimmed digits, as with 1200 (digits 12, point
        // 4), the remaining positions are written as zeros, still grouped.
        if (point >= length)
        {
            for (int i = length; i < point; i++)
                AppendValueCharacter(sb, '0', point - i, localizationInfo, useThousandSeperator);
        }
    }

    /// <summary>
    /// Writes the value through a placeholder mask. Number placeholders before the first decimal
    /// point are counted in minDecimals, and those after it in maxDecimals, which is the rounding
    /// target. Trace for mask 0.00 and 1234.5: digits 12345, point 4, position starts at 4. The
    /// first placeholder writes 123 and then 4, the separator follows, then 5, then the fallback
    /// for the missing second decimal, giving 1234.50.
    /// </summary>
    private static void RenderValueSegment(StringBuilder sb, NumberFormatValueSegment valueSegment, double value, bool useThousandSeperator, int scale, NumberFormatLocalizationInfo localizationInfo)
    {
        ImmutableArray<IValueMaskPlaceholder> valueMask = valueSegment.ValueMask;

        string? groupSeparator = useThousandSeperator ? localizationInfo.GroupSeparator : null;

        // A visible "/" text placeholder routes to fraction formatting; if that fails, the same
        // mask is rendered as a decimal below.
        if (ContainsFractionSeparator(valueMask) && FractionFormatter.TryFormat(value, scale, groupSeparator, valueMask, out string? fractionText))
        {
            sb.Append(fractionText);

            return;
        }

        int maxDecimals = 0;
        int minDecimals = 0;

        {
            bool hitfirstDecimalPoint = false;

            foreach (IValueMaskPlaceholder placeholder in valueMask)
            {
                if (placeholder is NumberPlaceholder)
                {
                    if (hitfirstDecimalPoint)
                        maxDecimals++;
                    else if (!hitfirstDecimalPoint)
                        minDecimals++;
                }
                else if (placeholder is DecimalPointPlaceholder)
                    hitfirstDecimalPoint = true;
            }
        }

        Grisu.DoubleToAsciiShortest(value, out char[] buffer, out bool _, out int length, out int point);

        point += scale;

        RoundBuffer(ref buffer, ref length, ref point, maxDecimals);

        TruncateBuffer(ref buffer, ref length, ref point);

        int minPosition = minDecimals;

        // Starts at the larger of the integer digit count and the integer placeholder count. A
        // value of 5 under two integer placeholders therefore first meets position 2, which has no
        // digit and takes the fallback.
        int position = Math.Max(minDecimals, point);

        foreach (IValueMaskPlaceholder placeholder in valueMask)
        {
            if (placeholder is TextPlaceholder textPlaceholder)
            {
                // An invisible text placeholder becomes a single space, whatever the length of its
                // content.
                if (!textPlaceholder.IsVisible)
                {
                    sb.Append(' ');

                    continue;
                }

                sb.Append(textPlaceholder.Content);

                continue;
            }
            else if (placeholder is NumberPlaceholder numberPlaceholder)
            {
                char c;

                // Only the first number placeholder does work here: it drains every position above
                // minPosition, so each later placeholder handles exactly one position.
                while (position > minPosition)
                {
                    BufferHasSignificantCharacter(buffer, length, point, position, out c);

                    AppendValueCharacter(sb, c, position, localizationInfo, useThousandSeperator);

                    position--;
                }

                // Outside the digits, the placeholder's FallbackValue is used; a '\0' fallback
                // then writes nothing.
                if(!BufferHasSignificantCharacter(buffer, length, point, position, out c))
                    c = numberPlaceholder.FallbackValue;

                AppendValueCharacter(sb, c, position, localizationInfo, useThousandSeperator);

                position--;
            }
            else if (placeholder is DecimalPointPlaceholder)
            {
                sb.Append(localizationInfo.DecimalSeparator);
            }
        }
    }

    /// <summary>
    /// True only for a visible text placeholder whose content is exactly "/".
    /// </summary>
    private static bool ContainsFractionSeparator(ImmutableArray<IValueMaskPlaceholder> pattern)
    {
        foreach (IValueMaskPlaceholder placeholder in pattern)
        {
            if (placeholder is TextPlaceholder textPlaceholder
                    && textPlaceholder.IsVisible
                    && textPlaceholder.Content == "/")
                return true;
        }

        return false;
    }

    /// <summary>
    /// Keeps requestedDigits decimals and rounds half up on the first dropped digit, whose index is
    /// point + requestedDigits. Nothing changes when the buffer has no decimals or no more than
    /// requested. A negative index means the value is below half a unit of the last kept decimal,
    /// so the buffer empties. A carry through all nines prepends 1 and moves the point, so 9996
    /// with point 3 and zero decimals becomes 1000 with point 4.
    /// </summary>
    private static void RoundBuffer(ref char[] buffer, ref int length, ref int point, int requestedDigits)
    {
        int totalDigits = length - point;
        int decimalPoint = point + requestedDigits;

        if (totalDigits <= 0 || requestedDigits >= totalDigits)
            return;

        if (decimalPoint < 0)
        {
            length = 0;

            return;
        }

        // This equals decimalPoint: only the digits before the dropped one are kept.
        length = length - (length - decimalPoint);

        // For 2.996 to two decimals, the digits are 2996 and index 3 holds 6. The nines turn to 0
        // and 2 becomes 3, leaving 300, which TruncateBuffer trims to 3.
        if (buffer[decimalPoint] >= '5')
        {
            int i = decimalPoint - 1;

            for (; i >= 0; i--)
            {
                if (buffer[i] == '9')
                {
                    buffer[i] = '0';
                }
                else
                {
                    buffer[i]++;

                    return;
                }
            }

            char[] newBuffer = new char[length + 1];

            Array.Copy(buffer, 0, newBuffer, 1, length);

            newBuffer[0] = '1';

            buffer = newBuffer;

            point++;
            length++;
        }
    }

    /// <summary>
    /// Drops trailing zero digits by shortening length only; the array keeps its size. If no digit
    /// remains, point is reset to 0 so the value reads as zero.
    /// </summary>
    private static void TruncateBuffer(ref char[] buffer, ref int length, ref int point)
    {
        for (int i = length - 1; i >= 0 && buffer[i] == '0'; i--)
            length--;

        if (length == 0)
            point = 0;
    }

    /// <summary>
    /// Writes each segment of the section that GetFormat returns for the value, in order; segment
    /// types not listed add nothing. Currency symbol and separators come from the format's own
    /// localization info, not from any culture.
    /// </summary>
    public static string Render(Number number)
    {
        NumberFormatLocalizationInfo localizationInfo = number.CompositeFormat.LocalizationInfo;

        var section = number.CompositeFormat.GetFormat(number.Value);

        var value = number.Value;

        StringBuilder sb = new StringBuilder();

        foreach (INumberFormatSegment segment in section.Segments)
        {
            if (segment is NumberFormatTextSegment textSegment)
            {
                // Hidden text keeps its width as spaces.
                if(textSegment.IsVisible)
                    sb.Append(textSegment.Text);
                else
                    sb.Append(new string(' ', textSegment.Text.Length));
            }
            else if (segment is NumberFormatCurrencySegment _)
            {
                sb.Append(localizationInfo.CurrencySymbol);
            }
            else if (segment is NumberFormatPercentSegment _)
            {
                sb.Append('%');
            }
            else if (segment is NumberFormatValueSegment valueSegment)
            {
                RenderValueSegment(sb, valueSegment, value, section.UseThousandSeperator, section.Scale, localizationInfo);
            }
            else if (segment is NumberFormatGeneralSegment _)
            {
                RenderGeneralSegment(sb, value, section.UseThousandSeperator, section.Scale, localizationInfo);
            }
            else if (segment is NumberFormatRepeaterSegment repeaterSegment)
            {
                // A repeater writes its character once.
                sb.Append(repeaterSegment.Character);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Returns how many decimals the value shows when kept to significantDigits significant digits,
    /// using the general form's rounding and trimming. 12.3456 with 4 gives digits 1235 and point
    /// 2, so 2. 1200 gives digits 12 and point 4, so 2 - 4, which Math.Max floors to 0.
    /// </summary>
    public static int RequiredDecimals(double value, int significantDigits)
    {
        Grisu.DoubleToAsciiShortest(value, out char[] buffer, out bool _, out int length, out int point);

        if (point > significantDigits)
            RoundBuffer(ref buffer, ref length, ref point, 0);
        else
            RoundBuffer(ref buffer, ref length, ref point, significantDigits - point);

        TruncateBuffer(ref buffer, ref length, ref point);

        return Math.Max(0, length - point);
    }
}
