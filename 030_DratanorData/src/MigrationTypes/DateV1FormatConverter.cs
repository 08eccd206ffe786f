/*
 * Converts .NET-style date patterns into spreadsheet number-format patterns. A single-letter
 * standard pattern maps to a fixed string. A longer pattern is rewritten one character at a time:
 * quoted text is kept as a literal, t or tt becomes A/P or AM/PM, and date letters, time letters
 * and separators are copied as they are. Any other character is logged and thrown, and
 * FromV1PatternSafe returns a caller-supplied fallback on any exception.
 */
using Dratanor.Logging;
using System;
using System.Text;

namespace Dratanor.Data.MigrationTypes;

/// <summary>
/// A class for converting V1 system date format strings to spreadsheet date formats.
/// </summary>
public static class DateV1FormatConverter
{
    /// <summary>
    /// Converts the date pattern from V1 to a spreadsheet date pattern.
    /// </summary>
    /// <param name="systemFormat">The system pattern.</param>
    /// <exception cref="ArgumentException">Thrown if the format is incorrect.</exception>
    public static string FromV1Pattern(string systemFormat)
    {
        var systemFormatSpan = systemFormat.AsSpan();

        // Only these letters are standard patterns; any other single character, such as 'y', goes
        // on to the character loop.
        if (systemFormatSpan.Length == 1)
        {
            switch (systemFormatSpan[0])
            {
                case 'G':
                case 'D':
                    return "[$-x-sysdate]dddd, mmmm dd, yyyy"; // Monday, February 28, 2022
                case 'd':
                    return "m/d/yyyy"; // 2/28/2022
                case 'T':
                case 't':
                    return "[$-x-systime]h:mm:ss AM/PM"; // 12:01:28 PM
            }
        }

        var sb = new StringBuilder();
        for (var i = 0; i < systemFormatSpan.Length; i++)
        {
            var ch = systemFormatSpan[i];
            switch (ch)
            {
                // Example: "dd 'of' MMM" gives dd "of" MMM. The index jumps to the closing quote,
                // and a missing closing quote throws from FindCharacter.
                case '\'':
                    var start = i;
                    var end = FindCharacter('\'', systemFormatSpan, i + 1);
                    var literalText = systemFormatSpan[(start + 1)..end];
                    sb.Append('"')
                      .Append(literalText.ToString())
                      .Append('"');
                    i = end;
                    break;
                case 'T':
                case 't':
                    // "tt" becomes AM/PM and consumes both letters, while a single t, including
                    // one at the end, becomes A/P.
                    if (i < systemFormatSpan.Length - 1)
                    {
                        if (systemFormatSpan[i + 1] == 't' || systemFormatSpan[i + 1] == 'T')
                        {
                            sb.Append("AM/PM");
                            i++;
                        }
                        else
                        {
                            sb.Append("A/P");
                        }
                    }
                    else
                    {
                        sb.Append("A/P");
                    }

                    break;
                case 'D':
                case 'd':
                case 'Y':
                case 'y':
                case 'm':
                case 'M':
                case 'H':
                case 'h':
                case 's':
                case 'S':
                    // These letters pass through as they are, case included; for example,
                    // "yyyy-MM-dd" comes back unchanged.
                    sb.Append(ch);
                    break;
                case ' ':
                case '-':
                case ',':
                case '.':
                case '\\':
                case '/':
                case ':':
                    sb.Append(ch);
                    break;
                default:
                    // Letters outside the lists above, such as 'f' or 'z', end the conversion
                    // here.
                    var argEx = new ArgumentException($"Unrecognized character '{ch}' at index {i} in system pattern '{systemFormat}'");
                    Logger.Log(argEx);
                    throw argEx;
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Catches any exception from the conversion, logs it and returns the fallback.
    /// </summary>
    public static string FromV1PatternSafe(string systemFormat, string fallback)
    {
        try
        {
            return FromV1Pattern(systemFormat);
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
            return fallback;
        }
    }

    /// <summary>
    /// Returns the index of the first needle at or after startIndex. The error message reports
    /// startIndex - 1, which is the position of the opening quote.
    /// </summary>
    private static int FindCharacter(char needle, ReadOnlySpan<char> pattern, int startIndex)
    {
        for (var i = startIndex; i < pattern.Length; i++)
        {
            if (pattern[i] == needle)
            {
                return i;
            }
        }

        throw new ArgumentException($"Unmatched character '{needle}' starting at index = {startIndex - 1} in pattern: '{pattern.ToString()}'");
    }
}
