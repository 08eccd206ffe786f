/*
 * Parses a number with invariant culture and Float style, so "1.5e3" gives 1500; null or bad text
 * throws FormatException.
 */
using System.Globalization;

namespace Dratanor.SpreadsheetML;

public static class DoubleParser
{
    public static double? Parse(string? value)
    {
        if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result)) return result;

        throw new FormatException($"Could not parse value {value} with current culture {CultureInfo.CurrentCulture}");
    }
}
