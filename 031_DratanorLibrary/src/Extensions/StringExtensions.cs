namespace Dratanor.Library.Extensions;

/// <summary>
/// String helpers that throw ArgumentNullException on null arguments.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Determines whether a substring appears in a given string given some string comparison.
    /// </summary>
    public static bool Contains(this string source, string substring, StringComparison comparison)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(substring);
        return source.Contains(substring, comparison);
    }

    /// <summary>
    /// Trims a string to maximally <paramref name="maxChars"/> characters.
    /// <param name="maxChars">
    /// The maximum count of characters including any possible ellipsis.
    /// </param>
    /// <param name="addEllipsis">
    /// If set to <code>true</code> three dots is added on to indicate the string has been trimmed.
    /// The length of the result string is limited to <paramref name="maxChars"/>.
    /// </param>
    /// </summary>
    /// <returns>
    /// The <paramref name="value"/> if the string length is less than <paramref name="maxChars"/>.
    /// Otherwise a substring of <paramref name="value"/> limited to <paramref name="maxChars"/> characters.
    /// </returns>
    public static string Truncate(this string value, int maxChars, bool addEllipsis)
    {
        ArgumentNullException.ThrowIfNull(value);
        // Strings at or under maxChars are returned as they are.
        if (value.Length > maxChars)
        {
            if (!addEllipsis) return value[..maxChars];
            // The ellipsis counts toward maxChars, so maxChars below 3 makes the range invalid and
            // throws.
            return value[..(maxChars - 3)] + "...";
        }

        return value;
    }
}
