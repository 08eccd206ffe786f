/*
 * Maps a NumberFormat element's Format attribute either to a built-in Format member or to a custom
 * format string. The static constructor builds a lookup from each Format member's Description text
 * to the member. Read HTML-decodes the attribute, removes backslashes that escape a space, and
 * then looks the result up. On a hit the string is replaced by NumberFormatMap's text for that
 * member; on a miss the normalised string is kept as Custom.
 */
using System.Collections.Frozen;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Dratanor.SpreadsheetML;

public partial class NumberFormat
{
    static NumberFormat()
    {
        var formatDictionaryBuilder = ImmutableDictionary.CreateBuilder<string, Format>();

        foreach (Format format in Enum.GetValues<Format>())
        {
            string name = Enum.GetName(format)!;
            // Every Format member needs a DescriptionAttribute, and all descriptions must be
            // distinct. Otherwise the indexing or the Add throws, and the type fails to initialise
            // on first use.
            string description = ((DescriptionAttribute)typeof(Format).GetMember(name)[0]
                .GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description;

            formatDictionaryBuilder.Add(description, format);
        }

        s_formats = formatDictionaryBuilder.ToFrozenDictionary();
    }

    public NumberFormat(Format format, string customFormat)
    {
        CustomFormat = customFormat;
        Format = format;
    }

    public string CustomFormat { get; }
    public Format Format { get; }

    public static NumberFormat Read(XElement numberFormat)
    {
        if (numberFormat.Name != s_numberFormatName)
            throw new ArgumentException("Can only parse NumberFormat XElement types.");

        // A missing or empty attribute is treated as "General", which then goes through the same
        // lookup as any other value.
        string format = numberFormat.Attribute(s_format)?.Value!;
        if (string.IsNullOrEmpty(format))
            format = "General";

        string lookup = WebUtility.HtmlDecode(format);
        // The regex removes a backslash only when it directly precedes a space and follows a
        // character other than a backslash. For example, 0.00\ x becomes 0.00 x, while a leading
        // backslash or the second backslash of \\ is kept.
        lookup = SpaceEscapeRegex().Replace(lookup, "");

        if (s_formats.TryGetValue(lookup, out var mapped))
            lookup = NumberFormatMap.GetFor(mapped);
        else
            mapped = Format.Custom;

        return new(mapped, lookup);
    }

    [GeneratedRegex(@"(?<=[^\\])[\\](?=[ ])")]
    private static partial Regex SpaceEscapeRegex();

    private static readonly XName s_format
        = XName.Get("Format", "urn:schemas-microsoft-com:office:spreadsheet");

    private static readonly FrozenDictionary<string, Format> s_formats;

    private static readonly XName s_numberFormatName
        = XName.Get("NumberFormat", "urn:schemas-microsoft-com:office:spreadsheet");
}
