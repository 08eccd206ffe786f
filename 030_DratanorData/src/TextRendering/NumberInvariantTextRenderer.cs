/*
 * Formats a numeric value with a spreadsheet-style pattern of up to three ';'-separated sections.
 * Render picks a section by the value's sign and parses it into segments with a fresh
 * ParsingBuilder, which also serves as the parsing state. The result then goes to the fraction
 * formatter, the general renderer or the digit-mask renderer. The mask renderer walks the segments
 * once and fills placeholders from a digit buffer, starting at the highest integer position and
 * moving down.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.TextRendering.NumberSegments;
using Dratanor.Library.Extensions;
using System.Collections.Immutable;
using System.Text;
using static Dratanor.Data.TextRendering.NumberSegments.ValueSegment;

namespace Dratanor.Data.TextRendering;

public sealed class NumberInvariantTextRenderer : INumberInvariantTextRenderer
{
	/// <summary>
	/// Counts of value placeholders before and after the first decimal separator.
	/// </summary>
	private sealed record ValueMaskInfo(int IntegerPlaceholderCount, int DecimalPlaceholderCount);

	/// <summary>
	/// Placeholders before the first DecimalSeparator count as integer places and all later ones as
	/// decimal places, so the segments 0, 0, '.', 0 give (2, 1).
	/// </summary>
	private static ValueMaskInfo AnalyzeValueMask(ImmutableList<INumberParsingSegment> segments)
	{
		int decimalCount = 0;
		int integerCount = 0;
		var hasDecimal = false;

		foreach (INumberParsingSegment segment in segments)
		{
			if (segment is ValuePlaceholder)
			{
				if (!hasDecimal)
					integerCount++;
				else if (hasDecimal)
					decimalCount++;
			}
			else if (segment is DecimalSeparator)
			{
				hasDecimal = true;
			}
		}

		return new ValueMaskInfo(integerCount, decimalCount);
	}

	/// <summary>
	/// Returns the offset just past the section-th ';', or 0 (the first section) when that section
	/// does not exist or holds an '@' not preceded by '\\'; for "0;(0);-" and section 2 the result
	/// is 6.
	/// </summary>
	private static int FindSectionStartIndex(ReadOnlySpan<char> format, int section)
	{
		if (section < 0)
			throw new ArgumentOutOfRangeException(nameof(section), "must be positive");

		if (section == 0)
			return 0;

		int found = 0;
		for (int i = 0; i < format.Length; i++)
		{
			if (format[i] == ';')
			{
				if (++found == section)
				{
					int start = i + 1;
					for (int j = start; j < format.Length; j++)
					{
						if (format[j] == ';')
							break;

						if (format[j] == '@')
							if (j == 0 || format[j - 1] != '\\')
								return 0;
					}

					return start;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Segment parsers take the index by ref so they can move it past what they read. Parsing stops
	/// at the first ';', so only the selected section is read.
	/// </summary>
	private static void Parse(ReadOnlySpan<char> pattern, NumberInvariant number, ParsingBuilder parser)
	{
		IParsingState state = parser;

		for (int index = 0; index < pattern.Length; index++)
		{
			switch (pattern[index])
			{
				case ';':
					return;

				case '#':
				case ',':
				case '.':
				case '0':
				case '?':
					INumberParsingSegment valueSegment = ValueSegment.Parse(pattern, ref index, state);
					parser.AddSegment(valueSegment);
					break;

				case '%':
					INumberParsingSegment percentSegment = PercentSegment.Parse(pattern, ref index, state);
					parser.AddSegment(percentSegment);
					break;

				case '/':
					INumberParsingSegment fractionSegment = FractionSegment.Parse(pattern, ref index, state);
					parser.AddSegment(fractionSegment);
					break;

				case '[':
					INumberParsingSegment bracketSegment = BracketSegment.Parse(pattern, ref index, state);
					parser.AddSegment(bracketSegment);
					break;

				case 'G':
				case 'g':
					INumberParsingSegment? general = GeneralSegment.Parse(pattern, ref index, state);
					if (general is not null)
					{
						parser.AddSegment(general);
						break;
					}

					// A 'G' that GeneralSegment does not accept is parsed as literal text.
					goto default;

				default:
					INumberParsingSegment textSegment = TextSegment.Parse(pattern, ref index, state);
					parser.AddSegment(textSegment);
					break;
			}
		}
	}

	/// <summary>
	/// Only general placeholders and text segments produce output here; any other segment type is
	/// skipped.
	/// </summary>
	private static string RenderGeneral(NumberInvariant number, ParsingBuilder parser, LocalizationInfo localizationInfo, IParsingState state)
	{
		var sb = new StringBuilder();

		foreach (INumberParsingSegment segment in parser.Segments)
		{
			switch (segment)
			{
				case GeneralSegment.GeneralValuePlaceholder:
					GeneralSegment.Render(number.Value, localizationInfo, state.HasGroupSeparator, sb);
					break;

				case TextSegment.StringResult sr:
					TextSegment.Render(sr, sb);
					break;

				case TextSegment.CharacterResult cr:
					TextSegment.Render(cr, sb);
					break;
			}
		}

		return sb.ToString();
	}

	private static string RenderValuePattern(NumberInvariant number, ParsingBuilder parser, LocalizationInfo localizationInfo, IParsingState state)
	{
		var sb = new StringBuilder();
		ValueMaskInfo valueMask = AnalyzeValueMask(parser.Segments);
		GrisuInfo buffer = GrisuAnalyzer.DoubleToAsciiShortest(number.Value, state.Scale, valueMask.DecimalPlaceholderCount);
		// Starting at the larger of the two counts lets the first placeholder emit surplus integer
		// digits: with 2 integer placeholders and buffer.Point 5, it writes positions 5, 4 and 3,
		// then its own position 2.
		int pointer = Math.Max(valueMask.IntegerPlaceholderCount, buffer.Point);

		foreach (INumberParsingSegment segment in parser.Segments)
		{
			switch (segment)
			{
				case ValuePlaceholder placeholder:
					while (pointer > valueMask.IntegerPlaceholderCount)
					{
						GrisuAnalyzer.BufferHasSignificantCharacter(buffer, pointer, out char c);
						RenderDigit(c, pointer, localizationInfo, state.HasGroupSeparator, sb);
						pointer--;
					}

					// Where the buffer has no significant digit, the placeholder's fallback
					// character is written in its place.
					if (!GrisuAnalyzer.BufferHasSignificantCharacter(buffer, pointer, out char d))
						d = GetFallbackCharacter(placeholder);

					RenderDigit(d, pointer, localizationInfo, state.HasGroupSeparator, sb);
					pointer--;
					break;

				case DecimalSeparator:
					RenderDecimalSeparator(localizationInfo, sb);
					break;

				case TextSegment.StringResult sr:
					TextSegment.Render(sr, sb);
					break;

				case TextSegment.CharacterResult cr:
					TextSegment.Render(cr, sb);
					break;
			}
		}

		return sb.ToString();
	}


	private ReadOnlySpan<char> SelectSequence(ReadOnlySpan<char> format, NumberInvariant number)
	{
		// Section 0 is for positive values, 1 for negative and 2 for values close to zero.
		int criteria = number.Value.IsCloseTo(0) ? 2 :
					   number.Value > 0 ?          0 :
					   /*less than*/               1;

		int index = FindSectionStartIndex(format, criteria);
		ReadOnlySpan<char> span = format[index..];

		// Falling back to the first section for a negative value adds a leading '-' to that
		// section.
		if (index == 0 && number.Value < 0)
			span = $"-{span}".AsSpan();

		return span;
	}

	public string Render(NumberInvariant number, LocalizationInfo localizationInfo)
	{
		ReadOnlySpan<char> chars = number.Format.Pattern.AsSpan();
		chars = SelectSequence(chars, number);

		var parser = new ParsingBuilder(3);
		Parse(chars, number, parser);
		// A group separator is passed only when the pattern asked for grouping.
		string? groupSeparator = parser.HasGroupSeparator ? localizationInfo.GroupSeparator : null;
		// The fraction formatter is tried first, and if it fails, rendering falls through to the
		// other paths.
		if (parser.IsFraction &&
			FractionFormatter.TryFormat(number.Value, parser.Scale, groupSeparator, parser.Segments, out string? fractionResult))
		{
			return fractionResult;
		}

		// The builder is passed both as the segment source and as the parsing state.
		if (parser.ValueKind != ValuePlaceholderKind.Pattern)
			return RenderGeneral(number, parser, localizationInfo, parser);

		return RenderValuePattern(number, parser, localizationInfo, parser);
	}

}
