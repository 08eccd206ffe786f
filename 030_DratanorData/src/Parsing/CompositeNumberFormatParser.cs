/*
 * Turns Excel custom number format strings into CompositeNumberFormat values and back. Parse hands
 * the text to ExcelNumberFormatParser and converts the result with the given localization.
 * ToFormatString writes each section's segments as Excel format codes and joins the sections with
 * semicolons.
 */
using System.Linq;
using System.Text;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Data.Parsing;

/// <summary>
/// Reads a composite number format from an Excel custom format string and writes one back.
/// </summary>
public sealed class CompositeNumberFormatParser
{
    private readonly ExcelNumberFormatParser _excelNumberFormatParser = new();

    public CompositeNumberFormat Parse(string format, NumberFormatLocalizationInfo localizationInfo) =>
        ExcelNumberFormatConverter.CreateFromExcelFormat(_excelNumberFormatParser.Parse(format), localizationInfo);

    /// <summary>
    /// One section when the negative section is the positive one with a minus in front and there
    /// is no zero section; otherwise positive;negative and, when there is one, ;zero.
    /// </summary>
    public string ToFormatString(CompositeNumberFormat format)
    {
        var positive = ToFormatString(format.PositiveFormat);
        // A negative section equal to the positive one with a visible "-" text segment in front is
        // what a one-section format means, so it is dropped: positive "0.00" with negative "-0.00"
        // and no zero section gives just "0.00".
        var negativeFromPositive = format.PositiveFormat.InsertSegment(0, new NumberFormatTextSegment("-", true));

        if (format.ZeroFormat is null && format.NegativeFormat.Equals(negativeFromPositive))
        {
            return positive;
        }

        var result = positive + ";" + ToFormatString(format.NegativeFormat);
        // With a zero section the negative section is always written too, since the sections are
        // read by their position.
        return format.ZeroFormat is null ? result : result + ";" + ToFormatString(format.ZeroFormat);
    }

    /// <summary>
    /// The thousands separator goes after the first integer digit, and each power of a thousand
    /// the section divides by is a trailing comma after the value.
    /// </summary>
    private static string ToFormatString(NumberFormatSection section)
    {
        var builder = new StringBuilder();
        // Each percent sign stands for two powers of ten and each trailing comma for three, and
        // thousands is how many commas make up the rest of the scale. Scale -6 with no percent
        // gives (0 + 6) / 3 = 2 commas, and scale 2 with one percent gives 0. A remainder below
        // three is dropped, and a net positive scale gives no commas.
        var percentScale = 2 * section.Segments.OfType<NumberFormatPercentSegment>().Count();
        var thousands = Math.Max(0, (percentScale - section.Scale) / 3);

        foreach (var segment in section.Segments)
        {
            switch (segment)
            {
                case NumberFormatValueSegment value:
                    AppendValueMask(builder, value, section.UseThousandSeperator);
                    // The scaling commas go right after each value mask.
                    builder.Append(',', thousands);
                    break;
                case NumberFormatGeneralSegment:
                    builder.Append(ExcelNumberFormatReader.GeneralFormatString);
                    break;
                // Hidden text is written as '_' before each character, which in Excel leaves that
                // character's width blank.
                case NumberFormatTextSegment { IsVisible: false } text:
                    foreach (var character in text.Text)
                    {
                        builder.Append('_').Append(character);
                    }
                    break;
                case NumberFormatTextSegment text:
                    AppendText(builder, text.Text);
                    break;
                case NumberFormatRepeaterSegment repeater:
                    builder.Append('*').Append(repeater.Character);
                    break;
                case NumberFormatPercentSegment:
                    builder.Append('%');
                    break;
                // Always '$', whatever currency symbol the localization uses.
                case NumberFormatCurrencySegment:
                    builder.Append('$');
                    break;
            }
        }

        return builder.ToString();
    }

    private static void AppendValueMask(StringBuilder builder, NumberFormatValueSegment value, bool useThousandSeparator)
    {
        // Counts the digit placeholders before the decimal point, or in the whole mask when it has
        // no decimal point.
        var integerDigits = value.ValueMask.TakeWhile(x => x is not DecimalPointPlaceholder).Count(x => x is NumberPlaceholder);
        var digit = 0;

        // One integer digit cannot carry a separator after it, so "0" with grouping is written "#,0".
        if (useThousandSeparator && integerDigits == 1)
        {
            builder.Append("#,");
        }

        foreach (var placeholder in value.ValueMask)
        {
            switch (placeholder)
            {
                case NumberPlaceholder number:
                    builder.Append(number == NumberPlaceholder.Zero ? '0' : number == NumberPlaceholder.Hash ? '#' : '?');
                    // With two or more integer digits, a single comma goes after the first one, so
                    // "000" becomes "0,00". The decimal point sets digit to int.MinValue, so no
                    // later placeholder can bring it back to 1.
                    if (useThousandSeparator && integerDigits > 1 && ++digit == 1)
                    {
                        builder.Append(',');
                    }
                    break;
                case DecimalPointPlaceholder:
                    builder.Append('.');
                    digit = int.MinValue;
                    break;
                case TextPlaceholder { IsVisible: false } text:
                    foreach (var character in text.Content)
                    {
                        builder.Append('_').Append(character);
                    }
                    break;
                // Visible mask text is escaped with a backslash before each character.
                case TextPlaceholder text:
                    foreach (var character in text.Content)
                    {
                        builder.Append('\\').Append(character);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Text that holds a double quote cannot be quoted, so each of its characters is
    /// backslash-escaped instead: a"b becomes \a\"\b. Any other text is wrapped in quotes.
    /// </summary>
    private static void AppendText(StringBuilder builder, string text)
    {
        if (text.Contains('"'))
        {
            foreach (var character in text)
            {
                builder.Append('\\').Append(character);
            }
            return;
        }

        builder.Append('"').Append(text).Append('"');
    }
}
