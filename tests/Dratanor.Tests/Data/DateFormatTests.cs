using System.Globalization;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Parsing;
using Dratanor.Data.TextRendering;
using Xunit;

namespace Dratanor.Tests.Data;

/// <summary>
/// Dates shown through their spreadsheet patterns, as date axes and date cells show them.
/// </summary>
public sealed class DateFormatTests
{
    private static readonly DateTime s_date = new(2024, 3, 5, 14, 7, 9, 456);

    private static string Render(string pattern, string culture = "en-US")
        => DateTimeInvariantTextRenderer.Render(new DateTimeInvariant(s_date, new DateTimeInvariantFormat(pattern)), CultureInfo.GetCultureInfo(culture));

    [Theory]
    // 'm' is the month unless it follows an hour or precedes a second.
    [InlineData("m/d/yy", "3/5/24")]
    [InlineData("h:mm", "14:07")]
    [InlineData("mm:ss", "07:09")]
    [InlineData("dddd, mmmm d, yyyy", "Tuesday, March 5, 2024")]
    [InlineData("mmmmm", "M")]
    // An AM/PM marker anywhere puts the hour on a 12-hour clock.
    [InlineData("h:mm AM/PM", "2:07 PM")]
    // Quoted and escaped text is written as it stands; brackets write nothing.
    [InlineData("\"Q\"q yyyy", "Q1 2024")]
    [InlineData("[$-409]\\W w", "W 10")]
    // Upper-case 'W' writes the word for week, lower-case 'w' its number.
    [InlineData("Ww", "W10")]
    [InlineData("WWW ww", "Week 10")]
    public void A_pattern_shows_each_part_of_the_date(string pattern, string expected)
    {
        Assert.Equal(expected, Render(pattern));
    }

    [Fact]
    public void Month_names_come_from_the_culture_and_a_capital_M_capitalizes_them()
    {
        Assert.Equal("mars", Render("mmmm", "fr-FR"));
        Assert.Equal("Mars", Render("Mmmm", "fr-FR"));
    }

    [Fact]
    public void A_system_date_code_takes_the_culture_short_date()
    {
        Assert.Equal("05.03.2024", Render("[$-x-sysdate-short]m/d/yyyy", "de-DE"));
    }

    [Fact]
    public void A_digit_placeholder_is_refused()
    {
        Assert.Throws<ArgumentException>(() => Render("yyyy 0"));
    }

    [Fact]
    public void A_date_written_in_other_digits_than_0_to_9_is_not_parsed_and_throws_nothing()
    {
        var parser = new DateTimeParser(new CultureBasedDateOrderInference());

        Assert.False(parser.TryParse("٢٠٢٤-٠٣-٠٥", CultureInfo.GetCultureInfo("en-US"), out _));
    }
}
