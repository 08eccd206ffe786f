/*
 * Represents one parsed spreadsheet cell as inline text runs plus style, data type, formatting,
 * merge spans and formula. Helpers build blank cells and flatten the runs into one string.
 */
using Dratanor.SpreadsheetML;
using System.Collections.Immutable;

namespace Grunt.Sources.XmlSpreadsheet;

public sealed record SmlCell(
    ImmutableArray<IInline>? Inlines,
    Style Style,
    DataType DataType,
    string? NumberFormat,
    Font? Font,
    Interior? Interior,
    ulong MergeAcross,
    ulong MergeDown,
    string? formula)
{

    /// <summary>
    /// A single shared blank cell with a "Default" style, string type, no text, no merge span and
    /// no formula.
    /// </summary>
    public static SmlCell Empty { get; } = new(Inlines: null, Style: new Style("Default", null, null, null, null, null, ImmutableArray<Border>.Empty, null), DataType: DataType.String, NumberFormat: null, Font: null, Interior: null, MergeAcross: 0, MergeDown: 0, formula: null);

    /// <summary>
    /// Builds the same blank shape as Empty, but with the caller's style.
    /// </summary>
    public static SmlCell EmptyWithStyle(Style style)
    {
        return new(Inlines: null, Style: style, DataType: DataType.String, NumberFormat: null, Font: null, Interior: null, MergeAcross: 0, MergeDown: 0, formula: null);
    }

    /// <summary>
    /// Returns null only when the cell has no inline list; an empty list gives an empty string.
    /// </summary>
    public string? InlinesToString()
    {
        if (this.Inlines == null)
        {
            return null;
        }
        else
        {
            return InlinesToString(this.Inlines.Value);
        }
    }

    public static string InlinesToString(ImmutableArray<IInline> inlines)
    {
        return inlines.Aggregate("", (total, next) =>
        {
            // Any element that is not an Inline becomes one newline, so the runs "a", break, "b"
            // give "a\nb".
            if (next is Inline inline)
            {
                return total + inline.Value;
            }
            else
            {
                return total + "\n";
            }
        });
    }
}
