// Stand-in for the GrisuDotNet library (shortest round-trip digits of a double), which no
// registry serves. It takes the digits from the runtime's own shortest round-trip formatting.
using System.Globalization;

namespace GrisuDotNet
{
    public static class Grisu
    {
        /// <summary>
        /// Writes the shortest text that reads back as the same double.
        /// </summary>
        public static void DoubleToString(double value, TextWriter writer)
        {
            writer.Write(value.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The shortest digits of |value| with no leading or trailing zeros, and the place of the
        /// decimal point: value = 0.d1d2...dn x 10^point (1500 gives "15", point 4; 0 gives "0", point 1).
        /// </summary>
        public static void DoubleToAsciiShortest(double value, out char[] buffer, out bool sign, out int length, out int point)
        {
            sign = value < 0 || (value == 0 && double.IsNegative(value));
            var shortest = Math.Abs(value).ToString("R", CultureInfo.InvariantCulture);
            var exponentAt = shortest.IndexOfAny(new[] { 'E', 'e' });
            var exponent = 0;
            if (exponentAt >= 0)
            {
                exponent = int.Parse(shortest.Substring(exponentAt + 1), CultureInfo.InvariantCulture);
                shortest = shortest.Substring(0, exponentAt);
            }

            var dot = shortest.IndexOf('.');
            var digits = dot < 0 ? shortest : shortest.Remove(dot, 1);
            point = (dot < 0 ? shortest.Length : dot) + exponent;

            var leading = 0;
            while (leading < digits.Length - 1 && digits[leading] == '0')
            {
                leading++;
            }

            digits = digits.Substring(leading).TrimEnd('0');
            point -= leading;
            if (digits.Length == 0)
            {
                digits = "0";
                point = 1;
            }

            buffer = digits.ToCharArray();
            length = buffer.Length;
        }
    }
}
