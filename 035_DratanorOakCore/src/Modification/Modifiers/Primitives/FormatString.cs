/*
 * Builds spreadsheet-style number format codes, with the prefix and postfix text put in quotes.
 */
using Dratanor.Library.Extensions;
using Dratanor.Logging;
using System;
using System.Text;

namespace Dratanor.Oak.Core.Modification.Modifiers.Primitives
{
	static class FormatString
	{
		public static string CleanDecorator(string value)
		{
			// Each quote becomes quote, backslash, quote, quote, so a"b turns into a"\""b.
			return value.Replace("\"", "\"\\\"\"");
		}

		public static string Create(int decimals, bool hasThousandSeparator, int magnitude, string prefix, string postfix)
		{
			var sb = new StringBuilder();
			if (!prefix.Equals(string.Empty))
			{
				sb.Append("\"").Append(prefix).Append("\"");
			}
			if (hasThousandSeparator)
			{
				sb.Append("#,##0");
			}
			else
			{
				sb.Append("0");
			}
			if (decimals > 0)
			{
				sb.Append(".").Append(new string('0', decimals));
			}

			// Magnitude 2 appends a percent sign; other multiples of three add one trailing comma
			// per thousand scaled down, so -6 gives two commas, and 0 or positive values give
			// none.
			if (magnitude == 2)
			{
				sb.Append(" %");
			}
			else if (magnitude % 3 == 0)
			{
				sb.Append(new string(',', Math.Max(0, magnitude / -3)));
			}

			if (!postfix.Equals(string.Empty))
			{
				sb.Append("\"").Append(postfix).Append("\"");
			}

			return sb.ToString();
		}

	}
}
