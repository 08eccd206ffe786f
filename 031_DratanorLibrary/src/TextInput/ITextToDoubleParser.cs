/*
 * Parses input text under a caller-chosen culture into an IDoubleParseResult.
 */
using System.Globalization;

namespace Dratanor.Library.TextInput;

public interface ITextToDoubleParser
{
	IDoubleParseResult Parse(string input, CultureInfo culture);
}
