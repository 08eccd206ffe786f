/*
 * Checks number formatting through three entry points: NumberInvariantTextRenderer with an
 * explicit pattern and culture, ExcelDataParser.ParseDouble with a cell format string, and a
 * BlendedNumberFormatValue laid over a parsed format. The pattern tests pass their culture in; the
 * ExcelDataParser tests set CultureInfo.CurrentCulture to the invariant culture and restore it
 * afterwards, so the expected separators do not depend on the machine. The cases cover sections
 * for negatives and zero, scaling by a trailing comma, literals, fractions, times and a malformed
 * pattern.
 */
using System.Globalization;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Data.TextRendering.NumberSegments;
using Dratanor.Data.TextRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Xunit;

namespace Dratanor.Tests.Data;

public sealed class NumberFormatTests
{
    /// <summary>
    /// An empty culture name gives CultureInfo.InvariantCulture, with a comma for grouping and a
    /// point for decimals; the renderer takes its separators from the LocalizationInfo built from
    /// that culture.
    /// </summary>
    private static string RenderInvariant(double value, string pattern, string culture = "") =>
        new NumberInvariantTextRenderer().Render(
            new NumberInvariant(value, new NumberInvariantFormat(pattern)),
            LocalizationInfoFactory.CreateFromCulture(CultureInfo.GetCultureInfo(culture)));

    /// <summary>
    /// Worked cases: 0.256 under 0% is multiplied by 100 and rounded to 26; -1.5 takes the second
    /// section, whose parentheses replace the minus; 0 takes the third section, a quoted text; 2000
    /// under 0,\k is divided by a thousand for the trailing comma and followed by the escaped k.
    /// </summary>
    [Theory]
    [InlineData(1234.567, "#,##0.00", "1,234.57")]
    [InlineData(0.256, "0%", "26%")]
    [InlineData(-1.5, "0.0;(0.0)", "(1.5)")]
    [InlineData(12, "0 \"kg\"", "12 kg")]
    [InlineData(7, "000", "007")]
    [InlineData(0, "0.0;(0.0);\"zero\"", "zero")]
    [InlineData(1.5, "[$USD] 0.00", "USD 1.50")]
    [InlineData(2000, "0,\\k;-0", "2k")]
    public void An_invariant_number_pattern_is_applied_to_a_value(double value, string pattern, string expected)
    {
        Assert.Equal(expected, RenderInvariant(value, pattern));
    }

    [Fact]
    public void Separators_come_from_the_culture()
    {
        // The same value and pattern as the first theory case, but de-DE swaps the marks: a point
        // groups thousands and a comma starts the decimals.
        Assert.Equal("1.234,57", RenderInvariant(1234.567, "#,##0.00", "de-DE"));
    }

    [Fact]
    public void A_fraction_pattern_writes_the_remainder_as_a_fraction()
    {
        // 1.5 splits into the whole 1 and the remainder 1/2, which fits the one-digit numerator
        // and denominator.
        Assert.Equal("1 1/2", RenderInvariant(1.5, "# ?/?"));
    }

    [Fact]
    public void A_fraction_pattern_shows_zero_for_a_value_whose_fraction_rounds_away()
    {
        // 0.01 is too small for any one-digit fraction, so the remainder rounds away; the literal
        // space and the three ?/? positions become blanks, and the whole part shows 0 although the
        // pattern uses #.
        Assert.Equal("0    ", RenderInvariant(0.01, "# ?/?"));
    }

    [Fact]
    public void An_unclosed_bracket_is_refused()
    {
        // ThrowsAny accepts any exception type, so only the refusal of an unclosed [ is pinned,
        // not the kind of error.
        Assert.ThrowsAny<Exception>(() => RenderInvariant(1, "0["));
    }

    [Fact]
    public void A_cell_format_with_sections_shows_negatives_without_sign_and_zero_as_its_own_text()
    {
        var previous = CultureInfo.CurrentCulture;
        // ParseDouble takes no culture argument, so the current culture is pinned to invariant to
        // make the expected comma grouping and decimal point hold.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var parser = new ExcelDataParser(new ExcelNumberFormatParser());
            string Show(double value) => parser.ParseDouble(value, TextStyle.Empty, "#,##0.0;(#,##0.0);\"zero\"").ToPlainText();

            // 1234.56 takes the first section rounded to one decimal, -1.5 the second, in
            // parentheses without a minus, and 0 the third, a literal text.
            Assert.Equal(["1,234.6", "(1.5)", "zero"], new[] { Show(1234.56), Show(-1.5), Show(0) });
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    [Fact]
    public void A_thousands_scaled_section_with_an_escaped_suffix_stays_scaled_before_another_section()
    {
        var previous = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var parser = new ExcelDataParser(new ExcelNumberFormatParser());

            // The trailing comma in the first section divides by a thousand, so 1500000 shows as
            // 1500 with a literal K; the scaling must survive although a second section follows
            // the semicolon.
            Assert.Equal("1500K", parser.ParseDouble(1500000, TextStyle.Empty, "0,\\K;-0,\\K").ToPlainText());
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    [Fact]
    public void A_cell_time_format_with_fractional_seconds_shows_the_value_as_a_time()
    {
        var previous = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var parser = new ExcelDataParser(new ExcelNumberFormatParser());

            // Values count in days: 0.5 is noon and 1.5 / 86400 adds one and a half seconds, so
            // the .00 part shows 50 hundredths.
            Assert.Equal("12:00:01.50", parser.ParseDouble(0.5 + 1.5 / 86400, TextStyle.Empty, "hh:mm:ss.00").ToPlainText());
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    [Fact]
    public void A_new_suffix_with_negatives_in_parentheses_replaces_the_old_suffix_after_the_closing_bracket()
    {
        // The source format writes kg straight after the number, with no space.
        var source = new CompositeNumberFormatParser().Parse("0\"kg\"", NumberFormatLocalizationInfo.FromCulture(CultureInfo.InvariantCulture));
        // The number format settings a user picks: negatives in parentheses and the suffix " t".
        var blended = new BlendedNumberFormatValue(PropertyOrigin.Default, postfix: " t", negativeDisplay: NegativeDisplayMode.Parentheses)
            .BlendFormat(source);

        // -5 renders as (5) t: the parentheses wrap the number, the new suffix follows the closing
        // one and kg is gone.
        Assert.Equal("(5) t", NumberTextRenderer.Render(new Number(-5, blended)));
    }
}
