using Dratanor.Data.Infrastructure;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;


namespace Dratanor.Data.Parsing;


/// <summary>
/// Best-effort parser for converting a string into an <see cref="IInline"/> by probing for number and date formats.
/// </summary>
public sealed class StringToInlineParser
{
	private readonly DateTimeParser _dateTimeParser;


	/// <summary>
	/// Creates a parser configured with sensible default date-order inference services.
	/// </summary>
	public static StringToInlineParser CreateDefault()
	{
		// Wrapped in the cache, so repeated culture lookups reuse earlier date-order results.
		var hardCodedDateOrderInference = HardCodedDateOrderInference.CreateDefault(new CultureBasedDateOrderInference());
		var cached = new CachedDateOrderInference(hardCodedDateOrderInference);
		return new StringToInlineParser(cached);
	}


	/// <summary>
	/// Creates a parser with the specified date-order inference service.
	/// </summary>
	public StringToInlineParser(IDateOrderInference inferenceService)
	{
		_dateTimeParser = new DateTimeParser(inferenceService);
	}


	/// <summary>
	/// Attempts to parse a string into an <see cref="IInline"/>. The parser will try date/time first,
	/// then number formats, and finally fall back to plain text. An optional <see cref="TextStyle"/> may be
	/// applied to the resulting inline run.
	/// </summary>
	public bool TryParse(string source, CultureInfo cultureInfo, TextStyle style, [NotNullWhen(true)] out IInline inline)
	{
		// Null or empty input is the only failure path; any other string yields an inline.
		if (string.IsNullOrEmpty(source))
		{
			inline = null;
			return false;
		}

		// Date/time is probed before numbers so that text a number parser might also accept is
		// kept as a date.
		if (_dateTimeParser.TryParse(source, cultureInfo, out var dateTime))
		{
			inline = new DateTimeRun(dateTime, style);
			return true;
		}

		if (NumberParser.TryParse(source, cultureInfo, out var number))
		{
			inline = new NumberRun(number, style);
			return true;
		}

		// Text that is neither date nor number is kept unchanged as a text run, so parsing never
		// loses input.
		inline = new TextRun(source, style);
		return true;
	}


}
