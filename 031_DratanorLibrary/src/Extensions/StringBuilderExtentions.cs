/*
 * Appends text fragments to a StringBuilder: colors in CSS-style rgb(), rgba() or #hex form,
 * numbers capped to a fixed count of fractional digits, space-separated point lists, and text with
 * markup characters escaped. Number output goes through s_svgNumberFormat, so the decimal
 * separator is always '.' whatever the current culture is. Each method returns the builder it was
 * given, so calls can be chained.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using Dratanor.Library.Conversion;
using Dratanor.Library.Geometry;
using Grunt.Chromatics;

namespace Dratanor.Library.Extensions;

public static class StringBuilderExtentions
{
    /// <summary>
    /// AppendEscapeText's IndexOfAny scans only for these characters, so a character must appear
    /// here to be escaped at all.
    /// </summary>
    private const string EscapeChars = "<>\"'&\u000B";
    /// <summary>
    /// Flat pairs in which each even index holds a one-character key and the next index holds its
    /// replacement. Only the key's first character is compared, and the first matching key wins.
    /// </summary>
    private static readonly string[] EscapeStringPairs = new string[]
    {
        "<", "&lt;",
        ">", "&gt;",
        "\"", "&quot;",
        "'", "&apos;",
        "&", "&amp;",
        "\u200B", "", // This is a zero width space character.
        "\u000B", "\r\n"
    };

    /// <summary>
    /// A newly constructed NumberFormatInfo is culture-independent, and the decimal separator is
    /// also set explicitly.
    /// </summary>
    private static readonly NumberFormatInfo s_svgNumberFormat = new()
    {
        NumberDecimalSeparator = "."
    };

    /// <summary>
    /// R, G and B are written as integer bytes, and alpha is scaled to the range 0..1 with at most
    /// two decimals. For example, (255,0,0,128) gives 128/255 ≈ 0.50196, so the output is
    /// "rgba(255,0,0,0.5)".
    /// </summary>
    public static StringBuilder AppendColorRgba(this StringBuilder sb, Color color)
    {
        sb.Append("rgba(");
        sb.AppendOpacity(color.R);
        sb.Append(',');
        sb.AppendOpacity(color.G);
        sb.Append(',');
        sb.AppendOpacity(color.B);
        sb.Append(',');
        // Without the cast to double, integer division would give only 0 or 1.
        sb.AppendOpacity((double)color.A / byte.MaxValue);
        sb.Append(')');
        return sb;
    }

    /// <summary>
    /// Writes the channels as integers, for example "rgb(255,0,0)"; the alpha channel is ignored.
    /// </summary>
    public static StringBuilder AppendColorRgb(this StringBuilder sb, Color color)
    {
        sb.Append("rgb(");
        sb.AppendOpacity(color.R);
        sb.Append(',');
        sb.AppendOpacity(color.G);
        sb.Append(',');
        sb.AppendOpacity(color.B);
        sb.Append(')');
        return sb;
    }

    /// <summary>
    /// Appends text[startIdx..startIdx+length) with each escapable character replaced. For "a&lt;b"
    /// with start 0 and length 3, the first hit is at position 1, so "a" and "&amp;lt;" are
    /// appended and the window moves to start 2, length 1. No further hits are found, "b" is
    /// appended, and the result is "a&amp;lt;b". A window that runs outside the text throws from
    /// AsSpan.
    /// </summary>
    public static StringBuilder AppendEscapeText(this StringBuilder sb, string text, int startIdx, int length)
    {
        // Searches the pairs linearly and returns the character itself when no key matches.
        string GetEscapeSequence(char c)
        {
            for (int i = 0; i < EscapeStringPairs.Length; i += 2)
            {
                string key = EscapeStringPairs[i];
                string replacement = EscapeStringPairs[i + 1];
                if (key[0] == c)
                    return replacement;
            }
            return c.ToString();
        }

        int position;
        // The span is rebuilt from the updated startIdx and length on each pass, so position is
        // relative to the current window.
        while ((position = text.AsSpan(startIdx, length).IndexOfAny(EscapeChars.AsSpan())) >= 0)
        {
            sb.Append(text, startIdx, position).Append(GetEscapeSequence(text[startIdx + position]));
            // Advancing both values by position+1 skips the escaped character and keeps the
            // window's end fixed.
            startIdx += position + 1;
            length -= position + 1;
        }

        // Appends whatever follows the last escaped character; this may be empty.
        sb.Append(text, startIdx, length);
        return sb;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static StringBuilder AppendGeometry(this StringBuilder sb, double value)
    {
        // Uses up to four fractional digits with no trailing zeros, for example 1.23456 → "1.2346"
        // and 2.0 → "2".
        return sb.AppendFormat(s_svgNumberFormat, "{0:0.####}", value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static StringBuilder AppendGeometryPrecise(this StringBuilder sb, double value)
    {
        // Uses up to eight fractional digits, for example 0.123456789 → "0.12345679".
        return sb.AppendFormat(s_svgNumberFormat, "{0:0.########}", value);
    }

    /// <summary>
    /// Writes the two values with the separator between them, for example (1.5, 2) → "1.5 2".
    /// </summary>
    public static StringBuilder AppendGeometryPrecise(this StringBuilder sb, double value1, double value2, char separator = ' ')
    {
        sb.AppendGeometryPrecise(value1);
        sb.Append(separator);
        sb.AppendGeometryPrecise(value2);
        return sb;
    }

    public static StringBuilder AppendGeometryPrecise(this StringBuilder sb, Point point, char separator = ' ')
    {
        sb.AppendGeometryPrecise(point.X);
        sb.Append(separator);
        sb.AppendGeometryPrecise(point.Y);
        return sb;
    }

    /// <summary>
    /// Writes the values with the same separator between each pair and none at either end.
    /// </summary>
    public static StringBuilder AppendGeometry(this StringBuilder sb, double value1, double value2, char separator = ' ')
    {
        sb.AppendGeometry(value1);
        sb.Append(separator);
        sb.AppendGeometry(value2);
        return sb;
    }

    public static StringBuilder AppendGeometry(this StringBuilder sb, double value1, double value2, double value3, char separator = ' ')
    {
        sb.AppendGeometry(value1);
        sb.Append(separator);
        sb.AppendGeometry(value2);
        sb.Append(separator);
        sb.AppendGeometry(value3);
        return sb;
    }

    public static StringBuilder AppendGeometry(this StringBuilder sb, double value1, double value2, double value3, double value4, char separator = ' ')
    {
        sb.AppendGeometry(value1);
        sb.Append(separator);
        sb.AppendGeometry(value2);
        sb.Append(separator);
        sb.AppendGeometry(value3);
        sb.Append(separator);
        sb.AppendGeometry(value4);
        return sb;
    }

    /// <summary>
    /// AppendPoints passes ',' as the separator, which yields "x,y".
    /// </summary>
    public static StringBuilder AppendGeometry(this StringBuilder sb, Point point, char separator = ' ')
    {
        sb.AppendGeometry(point.X);
        sb.Append(separator);
        sb.AppendGeometry(point.Y);
        return sb;
    }

    /// <summary>
    /// Writes id as big-endian bytes in hex, dropping leading zero bytes but keeping at least one.
    /// For example, 0x00001A2B gives the bytes 00 00 1A 2B, start becomes 2, and WriteHex receives
    /// 1A 2B. An id of 0 gives just the last byte, 00. A negative id keeps all four bytes because
    /// its top byte is nonzero.
    /// </summary>
    public static unsafe StringBuilder AppendHexId(this StringBuilder sb, int id)
    {
        // The stack buffer avoids a heap allocation; each shift followed by a truncating cast
        // extracts one byte.
        byte* span = stackalloc byte[4];
        span[0] = (byte)(id >> 24);
        span[1] = (byte)(id >> 16);
        span[2] = (byte)(id >> 8);
        span[3] = (byte)id;

        Span<byte> idSpan = new(span, 4);

        // Skip preceding zero bytes.
        int start = 0;
        for (int i = 0; i < idSpan.Length - 1; i++) // NOTE: Always append at least the last byte.
        {
            // Skipping stops at the first nonzero byte, so later zero bytes stay; 0x00010000 keeps
            // 01 00 00.
            if (idSpan[i] != 0) break;
            start++;
        }

        sb.WriteHex(idSpan.Slice(start));

        return sb;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static StringBuilder AppendOpacity(this StringBuilder sb, byte value)
    {
        // Writes the byte as a decimal integer; the color methods use this for their channels.
        return sb.Append(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static StringBuilder AppendOpacity(this StringBuilder sb, double value)
    {
        // Uses at most two decimals with a '.' separator, for example 0.333 → "0.33".
        return sb.AppendFormat(s_svgNumberFormat, "{0:0.##}", value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static StringBuilder AppendOpacityNormalized(this StringBuilder sb, double value)
    {
        // Scales a 0..255 value to 0..1 first, for example 51 → 0.2 → "0.2".
        return sb.AppendFormat(s_svgNumberFormat, "{0:0.##}", value / byte.MaxValue);
    }

    /// <summary>
    /// Writes "x,y" pairs separated by single spaces, with no trailing space. For example, (1,2)
    /// and (3.5,4) give "1,2 3.5,4".
    /// </summary>
    public static StringBuilder AppendPoints(this StringBuilder sb, ReadOnlySpan<Point> points)
    {
        // This guard is required because the final append after the loop reads points[i] and would
        // go out of range on an empty span.
        if (points.Length == 0)
            return sb;

        int i = 0;
        for (; i < points.Length - 1; i++)
            sb.AppendGeometry(points[i], ',').Append(' ');

        sb.AppendGeometry(points[i], ',');
        return sb;
    }

    /// <summary>
    /// Writes '#' followed by R, G and B as three bytes through WriteHex. Unlike AppendHexId, no
    /// leading zero bytes are dropped, and alpha is ignored.
    /// </summary>
    public static unsafe StringBuilder AppendRgbHex(this StringBuilder sb, Color color)
    {
        sb.Append('#');

        byte* span = stackalloc byte[3];
        span[0] = color.R;
        span[1] = color.G;
        span[2] = color.B;

        Span<byte> idSpan = new(span, 3);
        sb.WriteHex(idSpan);

        return sb;
    }
}
