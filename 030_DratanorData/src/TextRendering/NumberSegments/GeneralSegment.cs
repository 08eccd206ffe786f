/*
 * Recognises the word "general" in a pattern, ignoring case, and renders values for that
 * placeholder. A value close to zero prints as "0". Any other value is rounded by GrisuAnalyzer
 * and written digit by digit through ValueSegment.RenderDigit. Small values get a leading "0", the
 * separator and zeros, and large values get their trimmed integer zeros back.
 */
using Dratanor.Library.Extensions;
using System.Text;

namespace Dratanor.Data.TextRendering.NumberSegments;

public sealed class GeneralSegment
{
    private static readonly ReadOnlyMemory<char> s_generalPattern = "general".AsMemory();

    private static readonly GeneralValuePlaceholder s_instance = new();

    public static INumberParsingSegment? Parse(ReadOnlySpan<char> pattern, ref int index, IParsingState state)
    {
        if (pattern[index..].StartsWith(s_generalPattern.Span, StringComparison.OrdinalIgnoreCase))
        {
            // 'general' has 7 characters, and this parser is run after
            // checking if the character is 'g'. We need to move the index
            // 6 characters ahead, +1 of the increment on the execution method.
            index += s_generalPattern.Length - 1;
            return s_instance;
        }

        // Returning null instead of a segment signals that the text at index is not "general".
        return null;
    }

    // https://blogs.msdn.microsoft.com/excel/2006/05/31/number-formatting-general-format/
    // https://support.microsoft.com/en-za/help/213922/description-of-gener-custom-number-format-code
    internal static void Render(double value, LocalizationInfo localizationInfo, bool hasGroupSeparator, StringBuilder builder)
    {
        if (value.IsCloseTo(0.0))
        {
            builder.Append('0');
            return;
        }

        // Keeps three significant digits but never rounds away integer digits: 12.345 gives 12.3,
        // 0.0012345 gives 0.00123, and 1234.5 gives 1235.
        var info = GrisuAnalyzer.DoubleToAsciiSignificantDigits(value, 0, 3);

        // A negative point means there are zeros between the separator and the first digit: with
        // point -2, "0.00" is written before the digits "123".
        if (info.Point < 0)
        {
            builder.Append('0');
            builder.Append(localizationInfo.DecimalSeparator);

            for (var i = info.Point; i < 0; i += 1)
            {
                builder.Append('0');
            }
        }
        else if (info.Point == 0)
        {
            builder.Append('0');
        }

        for (var i = 0; i < info.Length; i += 1)
        {
            if (i == info.Point)
            {
                builder.Append(localizationInfo.DecimalSeparator);
            }

            // info.Point - i counts places left of the separator, with 1 being the units, so
            // RenderDigit knows each digit's place.
            ValueSegment.RenderDigit(info.Buffer[i], info.Point - i, localizationInfo, hasGroupSeparator, builder);
        }

        if (info.Point < info.Length)
        {
            return;
        }

        // Restores integer zeros trimmed from the buffer: 1200 arrives as the digits "12" with
        // point 4, so zeros are added at places 2 and 1.
        for (var i = info.Length; i < info.Point; i += 1)
        {
            ValueSegment.RenderDigit('0', info.Point - i, localizationInfo, hasGroupSeparator, builder);
        }
    }

    public sealed record GeneralValuePlaceholder : INumberParsingSegment
    {
    }
}
