/*
 * Wraps the shortest round-trip digits from GrisuDotNet and rounds them to a requested number of
 * fraction digits or significant digits. Each result is a GrisuInfo whose Buffer holds Length
 * digits and whose Point counts the digits before the decimal point, so "123" with Point 1 means
 * 1.23. The scale argument moves Point before rounding. Rounding rounds half up on those digits,
 * and trailing zeros are then trimmed.
 */
using GrisuDotNet;

namespace Dratanor.Data.TextRendering.NumberSegments;

internal static class GrisuAnalyzer
{
    /// <summary>
    /// Position counts places from the decimal point, with 1 being the units and 0 the first
    /// fraction digit. The method gives the digit shown at that place, or false when the place lies
    /// outside the number. For 1200 (digits "12", Point 4), position 2 yields '0', while positions
    /// 5 and 0 yield false.
    /// </summary>
    public static bool BufferHasSignificantCharacter(GrisuInfo info, int position, out char c)
    {
        var point = info.Point;
        var length = info.Length;
        var buffer = info.Buffer;

        if ((position > 0 && position > point) || (position <= 0 && position <= point - length))
        {
            c = '\0';
            return false;
        }

        // Fraction places before the first digit are zeros, as in 0.05, which has Point -1.
        if (position <= 0 && position > point)
        {
            c = '0';
        }
        else
        {
            var ix = point - position;
            // Integer places past the end of the buffer hold zeros that were trimmed.
            c = ix >= length ? '0' : buffer[ix];
        }

        return true;
    }

    public static GrisuInfo DoubleToAsciiShortest(double value, int scale, int requestedDigits)
    {
        Grisu.DoubleToAsciiShortest(value, out var buffer, out var sign, out var length, out var point);
        point += scale;
        RoundBuffer(ref buffer, ref length, ref point, requestedDigits);
        TruncateBuffer(ref buffer, ref length, ref point);
        return new GrisuInfo(buffer, length, sign, point);
    }

    public static GrisuInfo DoubleToAsciiSignificantDigits(double value, int scale, int significantDigits)
    {
        if (significantDigits < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(significantDigits), @"Cannot be negative");
        }

        Grisu.DoubleToAsciiShortest(value, out var buffer, out var sign, out var length, out var point);
        point += scale;

        // When the integer places already reach the wanted count, only the fraction is dropped.
        // Otherwise enough fraction digits are kept to total significantDigits.
        if (point >= significantDigits)
        {
            RoundBuffer(ref buffer, ref length, ref point, 0);
        }
        else
        {
            RoundBuffer(ref buffer, ref length, ref point, significantDigits - point);
        }

        TruncateBuffer(ref buffer, ref length, ref point);
        return new GrisuInfo(buffer, length, sign, point);
    }

    private static void RoundBuffer(ref char[] buffer, ref int length, ref int point, int requestedDigits)
    {
        // lostDigits is how many fraction digits the buffer holds, and roundingPosition is the
        // index of the first digit to drop.
        var lostDigits = length - point;
        var roundingPosition = point + requestedDigits;

        if (lostDigits <= 0 || requestedDigits >= lostDigits)
        {
            return;
        }

        // Rounding at a place above the first digit leaves no digits, which TruncateBuffer then
        // treats as zero.
        if (roundingPosition < 0)
        {
            length = 0;
            return;
        }
        else
        {
            length -= (length - roundingPosition);
        }

        if (buffer[roundingPosition] >= '5')
        {
            var position = roundingPosition - 1;

            while (position >= 0)
            {
                if (buffer[position] == '9')
                {
                    buffer[position] = '0';
                    position -= 1;
                }
                else
                {
                    buffer[position] += (char)1;
                    return;
                }
            }

            // Every kept digit was a 9, so a leading '1' is added and Point grows: 9.99 rounded to
            // one fraction digit becomes "100" with Point 2, later trimmed to "1", meaning 10.
            var newBuffer = new char[length + 1];
            Array.Copy(buffer, 0, newBuffer, 1, length);
            newBuffer[0] = '1';
            buffer = newBuffer;
            point += 1;
            length += 1;
        }
    }

    private static void TruncateBuffer(ref char[] buffer, ref int length, ref int point)
    {
        // Remove trailing zeros.
        for (var i = length - 1; i >= 0 && buffer[i] == '0'; --i)
        {
            length -= 1;
        }

        // An empty buffer means zero; resetting Point makes BufferHasSignificantCharacter report
        // no digit at any place.
        if (length == 0)
        {
            point = 0;
        }
    }
}
