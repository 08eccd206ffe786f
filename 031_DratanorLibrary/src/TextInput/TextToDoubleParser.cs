/*
 * Turns user-typed numbers into a result object: a plain value, a percentage scaled to a fraction,
 * or a faulty result when parsing fails.
 */
using System;
using System.Globalization;

namespace Dratanor.Library.TextInput
{
    public sealed class TextToDoubleParser : ITextToDoubleParser
    {
        public IDoubleParseResult Parse(string input, CultureInfo culture)
        {
            input = input.Replace(" ", "");
            // Commas become decimal points, so "1,5" and "1.5" both parse; a grouped "1,234.5"
            // becomes "1.234.5" and fails.
            input = input.Replace(",", ".");

            bool isPercentage = false;
            if (input.Length > 0 && input[^1] == '%')
            {
                isPercentage = true;
                input = input.Substring(0, input.Length - 1);
            }

            const NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite
                | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint;

            if (!double.TryParse(input, styles, CultureInfo.InvariantCulture, out double value))
            {
                return new FaultyDoubleParseResult();
            }

            if (!isPercentage)
            {
                return new PointParseResult(value);
            }

            // Example: "12,5 %" becomes "12.5" with the percentage flag set and returns 0.125.
            return new PercentageParseResult(value / 100d);
        }
    }
}
