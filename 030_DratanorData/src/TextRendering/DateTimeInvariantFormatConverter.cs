/*
 * Rewrites a .NET date/time format pattern in another syntax, one character at a time. Quoted
 * literals become double-quoted, date and time letters and separators are copied, and t or tt
 * becomes A/P or AM/PM. Any other character is logged and causes an ArgumentException.
 * FromSystemPatternSafe wraps the conversion and returns a caller-supplied fallback on any
 * exception.
 */
using System.Text;

using Dratanor.Logging;

namespace Dratanor.Data.TextRendering;

public static class DateTimeInvariantFormatConverter
{
    public static string FromSystemPattern(string systemFormat)
    {
        ReadOnlySpan<char> patternSpan = systemFormat.AsSpan();
        var builder = new StringBuilder();

        for (int i = 0; i < patternSpan.Length; ++i)
        {
            char c = patternSpan[i];

            switch (c)
            {
                // Takes the text up to the next single quote and wraps it in double quotes; for
                // example, "d 'de' MMMM" becomes d "de" MMMM.
                case '\'':
                {
                    int startIndex = i;
                    // Throws ArgumentException if the closing quote is missing; this path is not
                    // logged here.
                    int endIndex = FindCharacter(needle: '\'', patternSpan, i + 1);
                    var literal = patternSpan.Slice(startIndex + 1, endIndex - startIndex - 1);
                    builder.Append('\"');
                    builder.Append(literal.ToString());
                    builder.Append('\"');
                    // Jumps to the closing quote, and the loop increment then moves past it.
                    i = endIndex;
                    break;
                }
                case 'd':
                case 'D':
                case 'y':
                case 'Y':
                case 'h':
                case 'H':
                case 'M':
                case 'm':
                case 's':
                case 'S':
                {
                    builder.Append(c);
                    break;
                }
                case 't':
                case 'T':
                {
                    // "tt" becomes AM/PM and consumes both characters, while a lone t, including a
                    // final one, becomes A/P. For example, "h:mm tt" gives h:mm AM/PM, and "ttt"
                    // gives AM/PMA/P.
                    if (i < patternSpan.Length - 1)
                    {
                        char next = patternSpan[i + 1];

                        if (next == 't' || next == 'T')
                        {
                            builder.Append("AM/PM");
                            ++i;
                        }
                        else
                        {
                            builder.Append("A/P");
                        }
                    }
                    else
                    {
                        builder.Append("A/P");
                    }
                    break;
                }
                case '/':
                case '\\':
                case ':':
                case '.':
                case ',':
                case ' ':
                case '-':
                {
                    builder.Append(c);
                    break;
                }
                // The narrow no-break space is kept as is.
                case '\u202F':
                {
                    builder.Append(c);
                    break;
                }
                default:
                {
                    Exception exception = new ArgumentException($"Unrecognized character '{c}' at index {i} in system pattern '{systemFormat}'");
                    // Logged before throwing; FromSystemPatternSafe logs the same exception again
                    // when it catches it.
                    Logger.Log(exception);
                    throw exception;
                }
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Catches every exception from the conversion, logs it and returns fallback unchanged.
    /// </summary>
    public static string FromSystemPatternSafe(string systemFormat, string fallback)
    {
        try
        {
            return FromSystemPattern(systemFormat);
        }
        catch (Exception exc)
        {
            Logger.Log(exc);
            return fallback;
        }
    }

    /// <summary>
    /// Returns the index of the first needle found at or after startIndex, and throws otherwise.
    /// The message reports startIndex − 1, which is the opening quote's position.
    /// </summary>
    private static int FindCharacter(char needle, ReadOnlySpan<char> pattern, int startIndex)
    {
        for (int i = startIndex; i < pattern.Length; ++i)
        {
            if (pattern[i] == needle)
            {
                return i;
            }
        }

        throw new ArgumentException($"Unmatched character '{needle}' starting at index = {startIndex - 1} in pattern: '{pattern.ToString()}'");
    }
}
