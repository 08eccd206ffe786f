using System.Collections.Immutable;
using System.Text;

namespace Dratanor.Data.NumberFormatting;

public static class NumberFormatSectionExtensions
{
    /// <summary>
    /// Gives the value of the section exactly <paramref name="decimals"/> decimals: the value
    /// mask keeps its integer placeholders and gets a decimal point with that many zeros (none
    /// for 0); a general value becomes "0" with those decimals.
    /// </summary>
    public static NumberFormatSection DictateDecimalCount(this NumberFormatSection section, int decimals)
    {
        ArgumentNullException.ThrowIfNull(section);

        ImmutableArray<IValueMaskPlaceholder> WithDecimals(IEnumerable<IValueMaskPlaceholder> integerPart)
        {
            var mask = integerPart.ToList();
            if (decimals > 0)
            {
                mask.Add(DecimalPointPlaceholder.Instance);
                mask.AddRange(Enumerable.Repeat<IValueMaskPlaceholder>(NumberPlaceholder.Zero, decimals));
            }

            return [.. mask];
        }

        var segments = section.Segments.Select(segment => segment switch
        {
            NumberFormatValueSegment value => new NumberFormatValueSegment(
                WithDecimals(value.ValueMask.TakeWhile(p => p is not DecimalPointPlaceholder))),
            NumberFormatGeneralSegment => new NumberFormatValueSegment(WithDecimals([NumberPlaceholder.Zero])),
            _ => segment,
        });

        return section.WithSegments([.. segments]);
    }
    /// <summary>
    /// The text the section shows before and after its value: visible text, the currency symbol and the percent
    /// sign on either side of the value (or general) segment.
    /// </summary>
    public static (string Prefix, string Postfix) GetDecorators(this NumberFormatSection section, NumberFormatLocalizationInfo localizationInfo)
    {
        ArgumentNullException.ThrowIfNull(section);

        var prefix = new StringBuilder();
        var postfix = new StringBuilder();
        var target = prefix;
        foreach (var segment in section.Segments)
        {
            switch (segment)
            {
                case NumberFormatValueSegment or NumberFormatGeneralSegment:
                    target = postfix;
                    break;
                case NumberFormatTextSegment { IsVisible: true } text:
                    target.Append(text.Text);
                    break;
                case NumberFormatCurrencySegment:
                    target.Append(localizationInfo.CurrencySymbol);
                    break;
                case NumberFormatPercentSegment:
                    target.Append('%');
                    break;
            }
        }

        return (prefix.ToString(), postfix.ToString());
    }
}
