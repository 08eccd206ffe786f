/*
 * Holds a fixed catalog of date and time display presets and turns a chosen preset into a
 * DateTimeInvariantFormat. The constructor materializes Create's sequence once into Presets, in
 * yield order. GetPresetsBy filters that list by granularity flags, and GetFormat maps a preset's
 * numeric key to a pattern. The key id is the only link between the catalog and GetFormat, so a
 * new preset needs both a yield line and a matching case, or GetFormat throws for it.
 */
using System.Globalization;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.TextRendering;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.DocumentManagers;

/// <summary>
/// Wraps the numeric id. Because it is a record, two keys with the same Id compare equal.
/// </summary>
public sealed record DateTimePresetKey(int Id);

/// <summary>
/// IsSeparated is true only for 101, 201, 301, 401, 501 and 601, each the first preset yielded for
/// its Type. It is false for every other preset.
/// </summary>
public sealed record DateTimePreset(DateTimePresetKey Key, string DisplayName, DatePresetGranularityType Type, bool IsSeparated = false);

public sealed class DateTimePresetContainer : IDateTimePresetContainer
{
    public DateTimePresetContainer()
    {
        // Create runs only here. Presets then stays fixed: it has only a private init setter and
        // holds an immutable array.
        Presets = Create().ToImmutableArray();
    }

    public ImmutableArray<DateTimePreset> Presets { get; private init; }

        /// <summary>
        /// Ids are grouped by hundreds per granularity: 1–5 for culture or ISO date patterns, 1xx
        /// year, 2xx quarter, 3xx month, 4xx week, 5xx day and 6xx time. Presets follows yield
        /// order, not id order.
        /// </summary>
        static IEnumerable<DateTimePreset> Create()
        {
            yield return new DateTimePreset(new DateTimePresetKey(1), "Full datetime", DatePresetGranularityType.Date, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(2), "Long date", DatePresetGranularityType.Date, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(3), "Short date", DatePresetGranularityType.Date, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(4), "Year month", DatePresetGranularityType.Date, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(5), "Year month day (ISO-8601)", DatePresetGranularityType.Date, IsSeparated: false);


            yield return new DateTimePreset(new DateTimePresetKey(101), "Year, two digits", DatePresetGranularityType.Year, IsSeparated: true);
            yield return new DateTimePreset(new DateTimePresetKey(102), "Year, four digits", DatePresetGranularityType.Year, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(201), "Quarter", DatePresetGranularityType.Quarter, IsSeparated: true);
            yield return new DateTimePreset(new DateTimePresetKey(202), "Quarter year, two digits", DatePresetGranularityType.Quarter, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(203), "Quarter year, four digits", DatePresetGranularityType.Quarter, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(301), "Month, no leading zero", DatePresetGranularityType.Month, IsSeparated: true);
            yield return new DateTimePreset(new DateTimePresetKey(302), "Month, leading zero", DatePresetGranularityType.Month, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(303), "Month, abbr.", DatePresetGranularityType.Month, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(304), "Month", DatePresetGranularityType.Month, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(305), "Month, first letter", DatePresetGranularityType.Month, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(401), "Week", DatePresetGranularityType.Week, IsSeparated: true);
            // Presets 402 and 404 carry Type Disabled, so GetPresetsBy returns them only for a
            // mask that contains every bit of Disabled.
            yield return new DateTimePreset(new DateTimePresetKey(402), "Week, leading zero", DatePresetGranularityType.Disabled, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(403), "Week, with prefix", DatePresetGranularityType.Week, IsSeparated: false);
            // This is yielded inside the week block, so Presets lists 506 between 403 and 404
            // whatever its id.
            yield return new DateTimePreset(new DateTimePresetKey(506), "Week, first Day", DatePresetGranularityType.Week, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(404), "Week, with prefix, leading zero", DatePresetGranularityType.Disabled, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(405), "Week year, two digits", DatePresetGranularityType.Week, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(406), "Week year, four digits", DatePresetGranularityType.Week, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(407), "Week, with text", DatePresetGranularityType.Week, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(501), "Day, no leading zero", DatePresetGranularityType.Day, IsSeparated: true);
            yield return new DateTimePreset(new DateTimePresetKey(502), "Day, leading zero", DatePresetGranularityType.Day, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(503), "Day of Week, abbr.", DatePresetGranularityType.Day, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(504), "Day of Week", DatePresetGranularityType.Day, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(505), "Day, first letter", DatePresetGranularityType.Day, IsSeparated: false);
            yield return new DateTimePreset(new DateTimePresetKey(601), "Long time", DatePresetGranularityType.Time, IsSeparated: true);
            yield return new DateTimePreset(new DateTimePresetKey(602), "Short time", DatePresetGranularityType.Time, IsSeparated: false);
        }

        /// <summary>
        /// Dispatches on preset.Key.Id alone; DisplayName, Type and IsSeparated play no part, so
        /// any preset with a known id gets that id's pattern. dtf is read only by the culture-based
        /// cases.
        /// </summary>
        public DateTimeInvariantFormat GetFormat(DateTimePreset preset, DateTimeFormatInfo dtf)
        {
            switch (preset.Key.Id)
            {
                case 1:
                    // Culture-based cases put a bracketed tag in front of the culture's own
                    // pattern after converting it with
                    // DateTimeInvariantFormatConverter.FromSystemPattern. The tag differs per
                    // case, so cases sharing a source pattern, such as 3 and 703, still produce
                    // different strings.
                    return new DateTimeInvariantFormat("[$-x-sysdate-full]" + DateTimeInvariantFormatConverter.FromSystemPattern(dtf.FullDateTimePattern));
                case 2:
                    return new DateTimeInvariantFormat("[$-x-sysdate]" + DateTimeInvariantFormatConverter.FromSystemPattern(dtf.LongDatePattern));
                case 3:
                    return new DateTimeInvariantFormat("[$-x-sysdate-short]" + DateTimeInvariantFormatConverter.FromSystemPattern(dtf.ShortDatePattern));
                case 4:
                    return new DateTimeInvariantFormat("[$-x-sysdate-ym]" + DateTimeInvariantFormatConverter.FromSystemPattern(dtf.YearMonthPattern));
                case 5:
                    // Key 5 reuses the pattern of the shared ISO8601 format, so it ignores dtf.
                    return new DateTimeInvariantFormat(DateTimeInvariantFormat.ISO8601.Pattern);
                case 101:
                    // Cases 101 through 506 return fixed literal patterns that do not depend on
                    // dtf. For example, key 203 always yields "\"Q\"q yyyy".
                    return new DateTimeInvariantFormat("yy");
                case 102:
                    return new DateTimeInvariantFormat("yyyy");
                case 201:
                    return new DateTimeInvariantFormat("\"Q\"q");
                case 202:
                    return new DateTimeInvariantFormat("\"Q\"q yy");
                case 203:
                    return new DateTimeInvariantFormat("\"Q\"q yyyy");
                case 301:
                    return new DateTimeInvariantFormat("m");
                case 302:
                    return new DateTimeInvariantFormat("mm");
                case 303:
                    return new DateTimeInvariantFormat("Mmm");
                case 304:
                    return new DateTimeInvariantFormat("Mmmm");
                case 305:
                    return new DateTimeInvariantFormat("Mmmmm");
                case 401:
                    return new DateTimeInvariantFormat("w");
                case 402:
                    return new DateTimeInvariantFormat("ww");
                case 403:
                    return new DateTimeInvariantFormat("Ww");
                case 404:
                    return new DateTimeInvariantFormat("Www");
                case 405:
                    return new DateTimeInvariantFormat("Ww yy");
                case 406:
                    return new DateTimeInvariantFormat("Ww yyyy");
                case 407:
                    return new DateTimeInvariantFormat("WWW w");
                case 501:
                    return new DateTimeInvariantFormat("d");
                case 502:
                    return new DateTimeInvariantFormat("dd");
                case 503:
                    return new DateTimeInvariantFormat("ddd");
                case 504:
                    return new DateTimeInvariantFormat("dddd");
                case 505:
                    return new DateTimeInvariantFormat("ddddd");
                case 506:
                    return new DateTimeInvariantFormat("dd.");
                case 601:
                    return new DateTimeInvariantFormat("[$-x-systime]" + DateTimeInvariantFormatConverter.FromSystemPattern(dtf.LongTimePattern));
                case 602:
                    return new DateTimeInvariantFormat("[$-x-systime-short]" + DateTimeInvariantFormatConverter.FromSystemPattern(dtf.ShortTimePattern));
                case 701:
                    return new DateTimeInvariantFormat("[$-x-sysdate-monthday]" + DateTimeInvariantFormatConverter.FromSystemPattern(dtf.MonthDayPattern));
                case 702:
                    return new DateTimeInvariantFormat("[$-x-sysdate-monthdayshort]" + DateTimeInvariantFormatConverter.FromSystemPattern(dtf.MonthDayPattern));
                case 703:
                    return new DateTimeInvariantFormat("[$-x-sysdate-shortdate-noyear]" + DateTimeInvariantFormatConverter.FromSystemPattern(dtf.ShortDatePattern));
                default:
                    break;
            }

            // Any id without a case leaves the switch through the default break and ends here with
            // a NotSupportedException that names the id.
            throw new NotSupportedException($"Could not find preset with key '{preset.Key.Id}'");
        }

    /// <summary>
    /// Treats the argument as a flag mask: a preset passes when every bit of its Type is also set
    /// in granularityType. A mask combining Year and Month keeps each preset whose Type is made
    /// only of those bits, and a Type with no bits set passes any mask. Results keep Presets order.
    /// </summary>
    public ImmutableArray<DateTimePreset> GetPresetsBy(DatePresetGranularityType granularityType)
    {
        return Presets.Where(p => (granularityType & p.Type) == p.Type).ToImmutableArray();
    }
}
