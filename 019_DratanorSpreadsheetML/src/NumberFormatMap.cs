/*
 * Maps each Format value to a number format string through a lookup table. The table is built once
 * in the static constructor and frozen for fast reads, and GetFor only reads it.
 */
using System.Collections.Frozen;
using System.Collections.Immutable;

namespace Dratanor.SpreadsheetML;

public static class NumberFormatMap
{
    private static readonly FrozenDictionary<Format, string> s_map;

    /// <summary>
    ///     Static constructor for the FormatMap object
    ///     that initializes the mapping of Format.
    ///     structures to their Excel format strings.
    /// </summary>
    static NumberFormatMap()
    {
        // The builder's Add throws on a duplicate key, so listing one Format twice fails type
        // initialization.
        var map = ImmutableDictionary.CreateBuilder<Format, string>();
        // Several Format values share the same string; General, GeneralNumber and Standard all
        // give "General".
        map.Add(Format.General, "General");
        map.Add(Format.GeneralNumber, "General");
        map.Add(Format.GeneralDate, "m/d/yyyy h:mm");
        map.Add(Format.LongDate, "d-mmm-yyyy");
        map.Add(Format.MediumDate, "d-mmm-yy");
        map.Add(Format.ShortDate, "m/d/yyyy");
        map.Add(Format.LongTime, "h:mm:ss AM/PM");
        map.Add(Format.MediumTime, "h:mm AM/PM");
        map.Add(Format.ShortTime, "h:mm");
        map.Add(Format.Currency, "$#,##0.00_);[Red]($#,##0.00)");
        map.Add(Format.EuroCurrency, "[$€-2] #,##0.00_);[Red]([$€-2] #,##0.00)");
        map.Add(Format.Fixed, "0.00");
        map.Add(Format.Standard, "General");
        map.Add(Format.Percent, "0.00%");
        map.Add(Format.Scientific, "0.00E+00");
        map.Add(Format.YesNo, @"""Yes"";""Yes"";""No""");
        map.Add(Format.TrueFalse, @"""True"";""True"";""False""");
        map.Add(Format.OnOff, @"""On"";""On"";""Off""");

        s_map = map.ToFrozenDictionary();
    }

    /// <summary>
    /// A Format not added above throws KeyNotFoundException instead of returning a default.
    /// </summary>
    public static string GetFor(Format format) => s_map[format];
}
