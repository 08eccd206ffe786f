using System;
using System.Collections.Immutable;
using System.Globalization;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.TextRendering;

namespace Dratanor.Data.Parsing;


/// <summary>
/// Provides functionality to parse date and time values from a string input according 
/// to a specified culture and inference service.
/// </summary>
/// <remarks>Inputs must be between 3 and 30 characters long and may consist of the following parts:<br/> <br/>
/// Supported components<br/>
/// - Date day, month &amp; year part(s) (d/m/yy, dd/mm/yyyy, d.m.yyyy) for cultures ordering the day first<br/>
/// - Date month, day &amp; year part(s) (m/d/yy, mm-dd-yyyy) for cultures ordering the month first<br/>
/// - Date year, month &amp; day part(s) (yyyy-mm-dd), always accepted<br/>
/// - Time part (24-hour / AM/PM) (hh:mm, hh:mm:ss, hh:mm AM, hh:mm PM)<br/>
/// - Date-time part(s) (dd/mm/yy hh:mm, dd/mm/yy T hh:mm, dd/mm/yy @ hh:mm)<br/>
/// Separators may be surrounded by white-space.<br/> <br/>
/// Supported separators<br/>
/// - Date : 'forward slash', dash, dot<br/>
/// - Time : colon<br/>
/// - Date &amp; Time : 'uppercase t', 'at sign', whitespace<br/>
/// - Time &amp; AM/PM : whitespace (the designators accepted come from the culture, plus the common AM/PM spellings)<br/></remarks>
public sealed class DateTimeParser
{
    // valid hard-coded
    private static readonly ImmutableArray<char> s_validDateSeparators = ImmutableArray.Create('/', '-', '.');
    private static readonly ImmutableArray<char> s_validPartSeparators = ImmutableArray.Create('T', '@');
    private const char c_validTimeSeparator = ':';

    // inference service, responsible for inferring the date order based on the culture
    private readonly IDateOrderInference _inferenceService;

    public DateTimeParser(IDateOrderInference inferenceService)
    {
        _inferenceService = inferenceService;
    }

    /// <summary>
    /// Returns false, with parsedDate null, for any input shorter than 3 or longer than 30
    /// characters, for any character that no part parser consumes, and for input holding neither a
    /// full date nor an hour and minute. A time with no date is built on 1 January 1900, and a date
    /// with no time sits at midnight.
    /// </summary>
    public bool TryParse(string source, CultureInfo cultureInfo, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out DateTimeInvariant? parsedDate)
    {
        ReadOnlySpan<char> sourceSpan = source.AsSpan();

        // Three characters is the shortest accepted form, such as "1:2". The upper bound caps the
        // scan before any parsing starts.
        if (sourceSpan.Length < 3 || sourceSpan.Length > 30)
        {
            parsedDate = null;
            return false;
        }

        // The culture's day/month order is fixed once per call and decides which numeric date
        // layout is tried before year-month-day.
        DatePartOrder datePartOrder = _inferenceService.GetDateOrder(cultureInfo);

        // Create a builder to store the parsed date components
        DateBuilder builder = new DateBuilder(cultureInfo, datePartOrder);
        Int32 index = 0;

        // Every pass must either move index forward or return false. Each Try* method below
        // advances index only when it succeeds, so the loop cannot spin in place. A date and a
        // time may each be consumed once, in either order, separated by whitespace, 'T' or '@'.
        while (index < sourceSpan.Length)
        {
            // The order matters. A run of digits is offered to the date parsers first, so
            // "12.05.24" becomes a date. Digits that do not form a date, such as "12:05", fall
            // through to the time parser. Whitespace and part separators are consumed only when
            // neither part matches at this position.
            if (!builder.TryParseDatePart(sourceSpan, ref index)
                && !builder.TryParseTimePart(sourceSpan, ref index)
                && !builder.TryParseWhitespace(sourceSpan, ref index)
                && !builder.TryParsPartSeparator(sourceSpan, ref index))
            {
                // Nothing recognised at the current position
                parsedDate = null;
                return false;
            }
        }

        // Reaching this point means every character was consumed. TryBuild still rejects input
        // made only of whitespace or separators, and impossible day-of-month values.
        if (builder.TryBuild(cultureInfo, out parsedDate))
        {
            // We got there, successfully!
            return true;
        }

        parsedDate = null;
        return false;
    }

    // The 'DateBuilder' is responsible for constructing a valid date value
    // This builder is ephemeral and only used during the parsing process
    // This is a private class and not intended for external use (and is only one-way)
    private sealed class DateBuilder
    {
        /// <summary>
        /// Besides the ordinary space, this accepts no-break and thin spaces and similar Unicode
        /// spaces that spreadsheet cells and locale formatting often contain. It deliberately
        /// leaves out tabs and line breaks.
        /// </summary>
        private static readonly ReadOnlyMemory<char> s_allowedWhiteSpace = new ReadOnlyMemory<char>(new[] { ' ', '\u00A0', '\u202F', '\u2009', '\u2007', '\u2008', '\u205F', '\u3000' });

        /// <summary>
        /// Canonical AM suffixes recognised after the current culture's own designator fails.
        /// </summary>
        private static readonly string[] s_commonAmSuffixes = { "AM", "A.M.", "A M" };

        /// <summary>
        /// Canonical PM suffixes recognised after the current culture's own designator fails.
        /// </summary>
        private static readonly string[] s_commonPmSuffixes = { "PM", "P.M.", "P M" };

        // The culture used for the AM/PM designators, two-digit years and the resulting format.
        private readonly CultureInfo _cultureInfo;
        /// <summary>
        /// Chooses whether day-month-year or month-day-year is attempted. Year-month-day with a
        /// four-digit year is always tried afterwards.
        /// </summary>
        private readonly DatePartOrder _datePartOrder;
        /// <summary>
        /// The date fields default to 1 January 1900. This gives a time-only entry a valid DateTime
        /// and lets the DaysInMonth check pass when no date was parsed.
        /// </summary>
        private int _dt_day = 1;
        private int _dt_hour;
        private int _dt_millisecond;
        private int _dt_minute;
        private int _dt_month = 1;
        private int _dt_second;
        private int _dt_year = 1900;
        /// <summary>
        /// A bit set recording which components were found. Its layout is defined by State and read
        /// through State's getters, so it must only be changed through State's setters.
        /// </summary>
        private int _state;

        public DateBuilder(CultureInfo cultureInfo, DatePartOrder datePartOrder)
        {
            _cultureInfo = cultureInfo;
            _datePartOrder = datePartOrder;
        }

        /// <summary>
        /// Adjusts the hour value based on the AM/PM state and returns the adjusted hour.
        /// </summary>
        private Int32 AdjustHourToAmPmState(Int32 hour, Int32 state)
        {
            // 12-hour conversion works as follows: 1 to 11 PM adds 12 (3 PM becomes 15), and 12 AM
            // becomes 0. Hours 0 and 13 to 23 pass through unchanged whatever the marker says, so
            // "15:00 PM" stays 15.
            State.AmPmState amPmState = State.GetAmPmState(state);
            if (hour >= 1 && hour <= 11 && amPmState == State.AmPmState.Pm)
            {
                hour += 12;
            }
            else if (hour == 12 && amPmState == State.AmPmState.Am)
            {
                hour = 0;
            }

            return hour;
        }

        private String CalculateFormat(CultureInfo cultureInfo)
        {
            // The format follows what was parsed. A date alone gives the short date pattern, a
            // time alone gives the short time pattern, and both together give date, then a space,
            // then time.
            Boolean hasDate = State.HasValidDate(_state);
            if (!State.HasValidTime(_state))
            {
                return GetFormattedShortDate(cultureInfo);
            }
            else if (!hasDate)
            {
                return GetFormattedShortTime(cultureInfo);
            }
            return GetFormattedShortDateTime(cultureInfo);
        }

        /// <summary>
        /// Converts the short date pattern of the specified culture into an invariant format string,
        /// using "yyyy-MM-dd" as the fallback pattern.
        /// </summary>
        /// <param name="cultureInfo">The <see cref="CultureInfo"/> object containing the date formatting information to use.</param>
        /// <returns>The invariant format string for the culture's short date pattern.</returns>
        private static string GetFormattedShortDate(CultureInfo cultureInfo) =>
            DateTimeInvariantFormatConverter.FromSystemPatternSafe(cultureInfo.DateTimeFormat.ShortDatePattern, "yyyy-MM-dd");

        /// <summary>
        /// Returns a format string combining the short date and short time formats.
        /// </summary>
        /// <remarks>The returned format always places the short date first, followed by a space and the short time.</remarks>
        /// <param name="cultureInfo">The <see cref="CultureInfo"/> instance that determines the formatting conventions to use for the date and
        /// time.</param>
        /// <returns>A format string built from the short date and short time patterns of the given culture.</returns>
        private static string GetFormattedShortDateTime(CultureInfo cultureInfo)
        {
            string shortDateString = GetFormattedShortDate(cultureInfo);
            string shortTimeString = GetFormattedShortTime(cultureInfo);
            return shortDateString + " " + shortTimeString;
        }

        /// <summary>
        /// Converts the short time pattern of the specified culture into an invariant format string,
        /// using "hh:mm" as the fallback pattern.
        /// </summary>
        /// <param name="cultureInfo">The <see cref="CultureInfo"/> object containing the date and time formatting information to use.</param>
        /// <returns>The invariant format string for the culture's short time pattern.</returns>
        private static string GetFormattedShortTime(CultureInfo cultureInfo) =>
            DateTimeInvariantFormatConverter.FromSystemPatternSafe(cultureInfo.DateTimeFormat.ShortTimePattern, "hh:mm");

        private static int GetNumericValue(char digit)
        {
            // Only '0' to '9' map here. Callers check IsDigit first, and any other character
            // throws rather than returning a value.
            var numericValue = digit - '0'; // Simple conversion from char to int

            if (numericValue < 0 || numericValue > 9)
            {
                throw new InvalidOperationException($"The character '{digit}' is not a valid digit.");
            }

            return numericValue;
        }

        /// <summary>
        /// Determines whether the specified character is a valid date separator.
        /// </summary>
        private Boolean IsValidDateSeparatorCore(Char character)
            => s_validDateSeparators.Contains(character);

        /// <summary>
        /// Determines whether the specified character is a valid time separator.
        /// </summary>
        private Boolean IsValidTimeSeparatorCore(Char character) => character == ':';

        /// <summary>
        /// Checks whether the given character is valid whitespace.
        /// </summary>
        /// <param name="character">
        /// The character to check.
        /// </param>
        /// <returns>
        /// True if the character is valid whitespace, otherwise false.
        /// </returns>
        private static Boolean IsValidWhitespaceCore(Char character)
        {
            var isValidWhitespace = s_allowedWhiteSpace.Span;
            // Loop through one by one to avoid method overhead
            for (var wsIndex = 0; wsIndex < isValidWhitespace.Length; wsIndex++)
            {
                if (isValidWhitespace[wsIndex] == character)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Attempts to match the pattern starting at <paramref name="index"/> against the culture designator or any whitelist entry (case-insensitive).
        /// </summary>
        /// <param name="pattern">The remaining pattern to inspect from index.</param>
        /// <param name="index">The current parse position. Advanced on match.</param>
        /// <param name="cultureDesignator">The culture-specific designator (e.g. AMDesignator or PMDesignator).</param>
        /// <param name="whitelist">Additional canonical markers to test after the culture designator fails.</param>
        /// <returns>True when a marker matched and <paramref name="index"/> was advanced by its length.</returns>
        private Boolean MatchesDesignator(ReadOnlySpan<char> pattern, ref Int32 index, String cultureDesignator, String[] whitelist)
        {
            // The culture's designator is tried before the fixed list. MatchesExact advances index
            // only on a full match, so a failed attempt leaves the position where it was for the
            // next candidate.
            if (MatchesExact(pattern, ref index, cultureDesignator))
            {
                return true;
            }
            foreach (string pattern_candidate in whitelist)
            {
                // Each candidate works on a copy of the position, so only a matching candidate
                // moves index.
                Int32 workspace_index = index;
                if (MatchesExact(pattern, ref workspace_index, pattern_candidate))
                {
                    index = workspace_index;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Attempts to match the remaining pattern starting at <paramref name="index"/> with the given marker literally, case-insensitively.
        /// </summary>
        /// <param name="pattern">The remaining pattern to inspect from index.</param>
        /// <param name="index">The current parse position. Advanced on match.</param>
        /// <param name="target">The marker to match against the pattern.</param>
        /// <returns>True when every character of the marker matched and <paramref name="index"/> was advanced by its length.</returns>
        private Boolean MatchesExact(ReadOnlySpan<char> pattern, ref Int32 index, String target)
        {
            var candidate_length = target.Length;
            // An empty designator never matches, because some cultures define none. A marker
            // longer than the remaining text also fails here, which keeps the indexing below
            // inside the span.
            if (candidate_length == 0 || pattern.Length - index < candidate_length)
            {
                return false;
            }

            for (var candidate_index = 0; candidate_index < candidate_length; candidate_index++)
            {
                // Comparison is case-insensitive through invariant upper-casing, so "pm", "Pm" and
                // "p.m." all match their listed forms.
                if (char.ToUpperInvariant(pattern[index + candidate_index]) != char.ToUpperInvariant(target[candidate_index]))
                {
                    return false;
                }
            }
            index += candidate_length;
            return true;
        }

        private Boolean TryParseAmPmSuffix(
            ReadOnlySpan<char> pattern,
            ref Int32 globalIndex,
            ref Int32 globalState)
        {
            // The work is done on a copy, and the caller's position and state change only when AM
            // or PM matched. AM is tried first. If the AM attempt fails, start is unchanged and
            // the PM attempt begins at the same place.
            var start = globalIndex;
            // Try the current culture's own designator first, then fall back to every
            // canonical AM / PM suffix so a time parsed under Invariant (or any other
            // culture) still recognises 'am', 'a.m.', 'a m', etc.
            if (MatchesDesignator(pattern, ref start, _cultureInfo.DateTimeFormat.AMDesignator, s_commonAmSuffixes))
            {
                globalState = State.SetAmPmState(globalState, State.AmPmState.Am);
                globalIndex = start;

                return true;
            }
            if (MatchesDesignator(pattern, ref start, _cultureInfo.DateTimeFormat.PMDesignator, s_commonPmSuffixes))
            {
                globalState = State.SetAmPmState(globalState, State.AmPmState.Pm);
                globalIndex = start;
                return true;
            }

            return false;
        }

        private Boolean TryParseDateSeparator(ReadOnlySpan<Char> pattern, ref Int32 index)
        {
            Int32 patternLength = pattern.Length;
            Int32 separatorCountSeen = 0;
            // Whitespace on either side of the separator is skipped, so "12 / 05" is accepted. The
            // loop stops after a second separator, and the count check then rejects doubled
            // separators such as "12//05".
            while (index < patternLength && separatorCountSeen <= 1)
            {
                Char character = pattern[index];
                if (IsValidDateSeparatorCore(character))
                {
                    separatorCountSeen++;
                    index++;
                    continue;
                }

                if (IsValidWhitespaceCore(character))
                {
                    // Ensure the whitespace doesn't reject the parsed value
                    index++;
                    continue;
                }

                break;
            }
            // Must be found exactly one
            return separatorCountSeen == 1;
        }

        private Boolean TryParseDayMonthYear(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 day, out Int32 month, out Int32 year)
        {
            // The three components are parsed on copies of the index and state. Any failure leaves
            // the builder's position and flags untouched, so another date order or the time parser
            // can retry from the same place.
            var localIndex = globalIndex;
            var localState = globalState;

            day = 0;
            month = 0;
            year = 0;

            if (!TryParseDay(pattern, ref localIndex, ref localState, out day))
            {
                return false;
            }
            if (!TryParseDateSeparator(pattern, ref localIndex))
            {
                return false;
            }
            if (!TryParseMonth(pattern, ref localIndex, ref localState, out month))
            {
                return false;
            }
            if (!TryParseDateSeparator(pattern, ref localIndex))
            {
                return false;
            }
            if (!TryParseYear(pattern, ref localIndex, ref localState, out year))
            {
                return false;
            }

            // If we have managed up to here, we have successfully parsed the date
            globalIndex = localIndex;
            globalState = localState;
            return true;
        }

        private Boolean TryParseDay(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 day)
        {
            day = 0;
            if (!IsDigit(pattern, globalIndex))
            {
                return false;
            }
            // A component takes one or two digits. "5" and "05" both give 5, and a third digit is
            // left for the next parser.
            day = GetNumericValue(pattern[globalIndex++]);
            if (IsDigit(pattern, globalIndex))
            {
                day = day * 10 + GetNumericValue(pattern[globalIndex++]);
            }

            // Only the 1 to 31 range is checked here. Whether the day exists in the month, such as
            // 30 February, is decided in TryBuild once the month and year are known.
            var gut_check = day >= 1 && day <= 31;
            if (gut_check)
            {
                globalState = State.SetDayState(globalState, State.DayState.Numeric);
            }

            return gut_check;
        }

        private Boolean TryParseHour(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 hour)
        {
            hour = 0;
            if (!IsDigit(pattern, globalIndex))
            {
                return false;
            }
            hour = GetNumericValue(pattern[globalIndex++]);
            if (IsDigit(pattern, globalIndex))
            {
                hour = hour * 10 + GetNumericValue(pattern[globalIndex++]);
            }

            // Hours 0 to 23 are accepted. A later AM/PM marker adjusts only 12 and 1 to 11.
            var gut_check = hour >= 0 && hour <= 23;
            if (gut_check)
            {
                globalState = State.SetHourState(globalState, State.HourState.Numeric);
            }

            return gut_check;
        }

        private Boolean TryParseMinute(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 minute)
        {
            minute = 0;
            if (!IsDigit(pattern, globalIndex))
            {
                return false;
            }
            minute = GetNumericValue(pattern[globalIndex++]);
            if (IsDigit(pattern, globalIndex))
            {
                minute = minute * 10 + GetNumericValue(pattern[globalIndex++]);
            }
            var gut_check = minute >= 0 && minute <= 59;
            if (gut_check)
            {
                globalState = State.SetMinuteState(globalState, State.MinuteState.Numeric);
            }

            return gut_check;
        }

        private Boolean TryParseMonthDayYear(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 day, out Int32 month, out Int32 year)
        {
            var localIndex = globalIndex;
            var localState = globalState;

            day = 0;
            month = 0;
            year = 0;

            if (!TryParseMonth(pattern, ref localIndex, ref localState, out month))
            {
                return false;
            }
            if (!TryParseDateSeparator(pattern, ref localIndex))
            {
                return false;
            }
            if (!TryParseDay(pattern, ref localIndex, ref localState, out day))
            {
                return false;
            }
            if (!TryParseDateSeparator(pattern, ref localIndex))
            {
                return false;
            }
            if (!TryParseYear(pattern, ref localIndex, ref localState, out year))
            {
                return false;
            }
            globalIndex = localIndex;
            globalState = localState;
            return true;
        }

        private Boolean TryParseMonth(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 month)
        {
            month = 0;
            if (!IsDigit(pattern, globalIndex))
            {
                return false;
            }
            month = GetNumericValue(pattern[globalIndex++]);
            if (IsDigit(pattern, globalIndex))
            {
                month = month * 10 + GetNumericValue(pattern[globalIndex++]);
            }

            var gut_check = month >= 1 && month <= 12;
            if (gut_check)
            {
                globalState = State.SetMonthState(globalState, State.MonthState.Numeric);
            }
            return gut_check;
        }

        private Boolean TryParseSecond(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 second)
        {
            second = 0;
            if (!IsDigit(pattern, globalIndex))
            {
                return false;
            }
            second = GetNumericValue(pattern[globalIndex++]);
            if (IsDigit(pattern, globalIndex))
            {
                second = second * 10 + GetNumericValue(pattern[globalIndex++]);
            }

            var gut_check = second >= 0 && second <= 59;
            if (gut_check)
            {
                globalState = State.SetSecondState(globalState, State.SecondState.Numeric);
            }

            return gut_check;
        }

        private Boolean TryParseTimePartCore(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 hour, out Int32 minute, out Int32 second, out Int32 millisecond)
        {
            var localIndex = globalIndex;
            var localState = globalState;
            hour = 0;
            minute = 0;
            second = 0;
            millisecond = 0;
            if (!TryParseHour(pattern, ref localIndex, ref localState, out hour))
            {
                return false;
            }
            if (!TryParseTimeSeparator(pattern, ref localIndex))
            {
                return false;
            }
            if (!TryParseMinute(pattern, ref localIndex, ref localState, out minute))
            {
                return false;
            }
            // NOTE: we should curently support both: 'hh:mm' & 'hh:mm:ss'
            var worker_index = localIndex;
            var worker_state = localState;
            if (TryParseTimeSeparator(pattern, ref worker_index) && TryParseSecond(pattern, ref worker_index, ref worker_state, out second))
            {
                localIndex = worker_index;
                localState = worker_state;
                // If we have managed to parse the seconds, we are pleased
            }

            worker_index = localIndex;
            worker_state = localState;
            // An AM/PM marker is taken only after at least one whitespace character. "10:30PM"
            // therefore leaves "PM" unconsumed, and the whole parse fails.
            if (TryParseWhitespace(pattern, ref worker_index) && TryParseAmPmSuffix(pattern, ref worker_index, ref worker_state))
            {
                localIndex = worker_index;
                localState = worker_state;
            }
            globalIndex = localIndex;
            globalState = localState;
            return true;
        }

        private Boolean TryParseTimeSeparator(ReadOnlySpan<Char> pattern, ref Int32 index)
        {
            Int32 patternLength = pattern.Length;
            Int32 separatorCountSeen = 0;
            while (index < patternLength && separatorCountSeen <= 1)
            {
                Char character = pattern[index];
                if (IsValidTimeSeparatorCore(character))
                {
                    separatorCountSeen++;
                    index++;
                    continue;
                }

                if (IsValidWhitespaceCore(character))
                {
                    // Ensure the whitespace doesn't reject the parsed value
                    index++;
                    continue;
                }

                break;
            }
            // Must be found exactly one
            return separatorCountSeen == 1;
        }

        private Boolean TryParseYearFourDigits(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 year)
        {
            year = 0;

            // All four characters must be digits before anything is consumed, so a shorter run
            // such as "202-" is not partly read as a year.
            if (globalIndex + 3 >= pattern.Length ||
                !IsDigit(pattern, globalIndex)
                || !IsDigit(pattern, globalIndex + 1)
                || !IsDigit(pattern, globalIndex + 2)
                || !IsDigit(pattern, globalIndex + 3)
            )
            {
                return false;
            }

            for (var index = 0; index < 4; index++)
            {
                year = year * 10 + GetNumericValue(pattern[globalIndex++]);
            }

            var gut_check = year >= 1 && year <= 9999;
            if (gut_check)
            {
                globalState = State.SetYearState(globalState, State.YearState.FourDigits);
            }

            return gut_check;
        }

        private Boolean TryParseYearMonthDay(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 day, out Int32 month, out Int32 year)
        {
            var localIndex = globalIndex;
            var localState = globalState;
            day = 0;
            month = 0;
            year = 0;
            if (!TryParseYearFourDigits(pattern, ref localIndex, ref localState, out year))
            {
                return false;
            }
            if (!TryParseDateSeparator(pattern, ref localIndex))
            {
                return false;
            }
            if (!TryParseMonth(pattern, ref localIndex, ref localState, out month))
            {
                return false;
            }
            if (!TryParseDateSeparator(pattern, ref localIndex))
            {
                return false;
            }
            if (!TryParseDay(pattern, ref localIndex, ref localState, out day))
            {
                return false;
            }
            globalIndex = localIndex;
            globalState = localState;
            return true;
        }

        private Boolean TryParseYear(ReadOnlySpan<Char> pattern, ref Int32 globalIndex, ref Int32 globalState, out Int32 year)
        {
            year = 0;
            // At least two digits are required. Two more digits are read only when both are
            // present, so "24" and "2024" are accepted.
            if (globalIndex + 1 >= pattern.Length || !IsDigit(pattern, globalIndex) || !IsDigit(pattern, globalIndex + 1))
            {
                return false;
            }
            for (var index = 0; index < 2; index++)
            {
                year = year * 10 + GetNumericValue(pattern[globalIndex++]);
            }

            if (globalIndex + 1 < pattern.Length && IsDigit(pattern, globalIndex) && IsDigit(pattern, globalIndex + 1))
            {
                for (var index = 0; index < 2; index++)
                {
                    year = year * 10 + GetNumericValue(pattern[globalIndex++]);
                }
            }

            var is_two_digit = false;
            // Values from 0 to 99 are widened by the culture's calendar using its two-digit year
            // window, and are flagged as two-digit years.
            if (year >= 0 && year <= 99)
            {
                year = _cultureInfo.Calendar.ToFourDigitYear(year);
                is_two_digit = true;
            }

            var gut_check = year >= 1 && year <= 9999;
            if (gut_check)
            {
                // The year flag records how the year was written, which HasValidDate needs in
                // order to treat the date as complete.
                State.YearState yearState = is_two_digit ? State.YearState.TwoDigits : State.YearState.FourDigits;
                globalState = State.SetYearState(globalState, yearState);
            }

            return gut_check;
        }

        public Boolean IsDigit(ReadOnlySpan<Char> pattern, Int32 index)
        {
            if (index >= pattern.Length)
            {
                return false;
            }

            return pattern[index] >= '0' && pattern[index] <= '9';
        }

        public Boolean IsValidPartSeparator(ReadOnlySpan<Char> pattern, Int32 index)
        {
            if (index >= pattern.Length)
            {
                return false;
            }

            var character = pattern[index];
            return s_validPartSeparators.Contains(character);
        }

        public Boolean IsValidWhitespace(ReadOnlySpan<Char> pattern, Int32 index)
        {
            if (index >= pattern.Length)
            {
                return false;
            }

            return IsValidWhitespaceCore(pattern[index]);
        }

        public Boolean TryBuild(CultureInfo cultureInfo, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out DateTimeInvariant? parsedDate)
        {
            // try and find any valid date or time based on
            // which 'segments' has actually been found so far
            if (!State.HasValidDate(_state) && !State.HasValidTime(_state))
            {
                parsedDate = null;
                return false;
            }

            // Reject days that do not exist in the parsed month (e.g. 31/02)
            if (_dt_day > DateTime.DaysInMonth(_dt_year, _dt_month))
            {
                parsedDate = null;
                return false;
            }

            var adjustedHour = AdjustHourToAmPmState(_dt_hour, _state);
            // The kind is left unspecified. The text carries no zone or offset.
            var dt = new DateTime(_dt_year, _dt_month, _dt_day, adjustedHour, _dt_minute, _dt_second, _dt_millisecond, DateTimeKind.Unspecified);
            var format = CalculateFormat(cultureInfo);
            parsedDate = new DateTimeInvariant(dt, new DateTimeInvariantFormat(format));
            return true;
        }

        public Boolean TryParseDatePart(ReadOnlySpan<Char> pattern, ref Int32 index)
        {
            // Only one date may appear. Once any date flag is set, a second date-like run is
            // refused, so "01/02/24 03/04/24" fails.
            if (State.HasAnyDatePart(_state))
            {
                // We have already parsed some part of the date, we do not allow for more parts to be parsed
                return false;
            }

            // Try day-month-year first for cultures that use that order
            // and return, if this part was a success
            if (_datePartOrder == DatePartOrder.DayMonthYear && TryParseDayMonthYear(pattern, ref index, ref _state, out int dmyDay, out int dmyMonth, out int dmyYear))
            {
                _dt_day = dmyDay;
                _dt_month = dmyMonth;
                _dt_year = dmyYear;
                return true;
            }

            // Try month-day-year next for cultures that use that order
            // and return, if this part was a success
            if (_datePartOrder == DatePartOrder.MonthDayYear && TryParseMonthDayYear(pattern, ref index, ref _state, out int mdyDay, out int mdmMonth, out int mdyYear))
            {
                _dt_year = mdyYear;
                _dt_month = mdmMonth;
                _dt_day = mdyDay;
                return true;
            }

            // Year-month-day needs a four-digit year, which keeps it from being confused with the
            // two-digit-year forms above.
            if (TryParseYearMonthDay(pattern, ref index, ref _state, out int ymdDay, out int ymdMonth, out int ymdYear))
            {
                _dt_year = ymdYear;
                _dt_month = ymdMonth;
                _dt_day = ymdDay;
                return true;
            }

            return false;
        }

        public Boolean TryParseTimePart(ReadOnlySpan<Char> pattern, ref Int32 index)
        {
            // Only one time may appear. Any hour, minute, second or AM/PM flag blocks a second
            // time.
            if (State.HasAnyTimePart(_state))
            {
                return false;
            }

            // Try and parse a time part, will also parse the AM/PM part using the culture info
            if (TryParseTimePartCore(pattern, ref index, ref _state, out int hour, out int minute, out int second, out int millisecond))
            {
                _dt_hour = hour;
                _dt_minute = minute;
                _dt_second = second;
                _dt_millisecond = millisecond;
                return true;
            }

            return false;
        }

        public Boolean TryParseWhitespace(ReadOnlySpan<Char> pattern, ref Int32 index)
        {
            if (!IsValidWhitespace(pattern, index))
            {
                return false;
            }

            // A run of allowed whitespace counts as a single step of the outer loop.
            while (IsValidWhitespace(pattern, index))
            {
                index++;
            }

            return true;
        }

        public Boolean TryParsPartSeparator(ReadOnlySpan<Char> pattern, ref Int32 index)
        {
            if (IsValidPartSeparator(pattern, index))
            {
                index++;

                return true;
            }

            return false;
        }
    }


    /// <summary>
    /// The parse flags are packed into one int. Bit 0 is day, bits 1-2 month, bits 3-4 year, bit 5
    /// hour, bit 6 minute, bit 7 second, bit 8 millisecond and bits 9-10 AM/PM. The offsets, masks
    /// and getters must all agree with this layout.
    /// </summary>
    public static class State
    {
        public enum AmPmState
        {
            None = 0,
            Am = 1,
            Pm = 2,
        }

        public enum DayState
        {
            None = 0,
            Numeric = 1,
        }

        public enum HourState
        {
            None = 0,
            Numeric = 1,
        }

        public enum MillisecondState
        {
            None = 0,
            Numeric = 1,
        }

        public enum MinuteState
        {
            None = 0,
            Numeric = 1,
        }

        public enum MonthState
        {
            None = 0,
            Numeric = 1,
            /// <summary>
            /// MonthState uses two bits so that these values fit. HasValidDate counts them as a
            /// month even though the parsers only ever set Numeric.
            /// </summary>
            AlphaShort = 2,
            AlphaFull = 3,
        }

        public enum SecondState
        {
            None = 0,
            Numeric = 1,
        }

        public enum YearState
        {
            None = 0,
            TwoDigits = 1,
            FourDigits = 2,
        }


        public const int Default = 0;

        /// <summary>
        /// Two-bit fields use a mask of 3. One-bit fields are cleared and read with 1 directly in
        /// their setters and getters.
        /// </summary>
        public const int maskAmPm = 3; // 2 bits
        public const int maskMonth = 3; // 2 bits
        public const int maskYear = 3; // 2 bits

        public const int offsetAmPm = 9; // 9th bit
        public const int offsetDay = 0; // 0th bit
        public const int offsetHour = 5; // 5th bit
        public const int offsetMillisecond = 8; // 8th bit
        public const int offsetMinute = 6; // 6th bit
        public const int offsetMonth = 1; // 1st bit + 1 bit
        public const int offsetSecond = 7; // 7th bit
        public const int offsetYear = 3; // 3rd bit + 1 bit


        public static AmPmState GetAmPmState(int state) => (AmPmState)((state >> offsetAmPm) & maskAmPm);
        public static DayState GetDayState(int state) => (DayState)((state >> offsetDay) & 1);
        public static HourState GetHourState(int state) => (HourState)((state >> offsetHour) & 1);
        public static MinuteState GetMinuteState(int state) => (MinuteState)((state >> offsetMinute) & 1);
        public static MillisecondState GetMillisecondState(int state) => (MillisecondState)((state >> offsetMillisecond) & 1);
        public static MonthState GetMonthState(int state) => (MonthState)((state >> offsetMonth) & maskMonth);
        public static SecondState GetSecondState(int state) => (SecondState)((state >> offsetSecond) & 1);
        public static YearState GetYearState(int state) => (YearState)((state >> offsetYear) & maskYear);


        public static Boolean HasAnyDatePart(int state)
        {
            var dayState = GetDayState(state);
            var monthState = GetMonthState(state);
            var yearState = GetYearState(state);
            return dayState != DayState.None || monthState != MonthState.None || yearState != YearState.None;
        }

        public static Boolean HasAnyTimePart(int state)
        {
            var hourState = GetHourState(state);
            var minuteState = GetMinuteState(state);
            var secondState = GetSecondState(state);
            var amPmState = GetAmPmState(state);
            return hourState != HourState.None || minuteState != MinuteState.None || secondState != SecondState.None || amPmState != AmPmState.None;
        }

        /// <summary>
        /// A date counts only when day, month and year are all flagged. A partial date leaves this
        /// false.
        /// </summary>
        public static Boolean HasValidDate(int state)
        {
            var dayState = GetDayState(state);
            var monthState = GetMonthState(state);
            var yearState = GetYearState(state);
            if (dayState == DayState.Numeric)
            {
                if (monthState == MonthState.Numeric || monthState == MonthState.AlphaShort || monthState == MonthState.AlphaFull)
                {
                    if (yearState == YearState.TwoDigits || yearState == YearState.FourDigits)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Hour and minute are required, and seconds are optional. For example, "10:30" and
        /// "10:30:15" both count as valid times.
        /// </summary>
        public static Boolean HasValidTime(int state)
        {
            var hourState = GetHourState(state);
            var minuteState = GetMinuteState(state);
            if (hourState == HourState.Numeric && minuteState == MinuteState.Numeric)
            {
                //! NOTE: we DO NOT check for second state here, it is optional
                return true;
            }

            return false;
        }

        public static Int32 SetAmPmState(Int32 currentState, AmPmState newState)
        {
            // The old field value is cleared before the new one is OR-ed in. Without that, moving
            // from Am (1) to Pm (2) would leave 3 in the field.
            currentState &= ~(maskAmPm << offsetAmPm); // clear the AM/PM bits
            currentState |= ((Int32)newState << offsetAmPm); // set the new value

            return currentState;
        }

        public static Int32 SetDateState(Int32 currentState, DayState dayState, MonthState monthState, YearState yearState)
        {
            currentState = SetDayState(currentState, dayState);
            currentState = SetMonthState(currentState, monthState);
            currentState = SetYearState(currentState, yearState);
            return currentState;
        }

        public static Int32 SetDayState(Int32 currentState, DayState newState)
        {
            currentState &= ~1; // clear the day bit
            currentState |= ((Int32)newState << offsetDay);

            return currentState;
        }

        public static Int32 SetHourState(Int32 currentState, HourState newState)
        {
            currentState &= ~(1 << offsetHour); // clear the hour bit
            currentState |= ((Int32)newState << offsetHour); // set the new hour value

            return currentState;
        }

        public static Int32 SetMillisecondState(Int32 currentState, MillisecondState newState)
        {
            currentState &= ~(1 << offsetMillisecond); // clear the millisecond bit
            currentState |= ((Int32)newState << offsetMillisecond); // set the new millisecond value

            return currentState;
        }

        public static Int32 SetMinuteState(Int32 currentState, MinuteState newState)
        {
            currentState &= ~(1 << offsetMinute); // clear the minute bit
            currentState |= ((Int32)newState << offsetMinute); // set the new minute value

            return currentState;
        }

        public static Int32 SetMonthState(Int32 currentState, MonthState newState)
        {
            currentState &= ~(maskMonth << offsetMonth); // clear the month bits
            currentState |= ((Int32)newState << offsetMonth); // set the new value

            return currentState;
        }

        public static Int32 SetSecondState(Int32 currentState, SecondState newState)
        {
            currentState &= ~(1 << offsetSecond); // clear the second bit
            currentState |= ((Int32)newState << offsetSecond); // set the new second value

            return currentState;
        }

        public static Int32 SetYearState(Int32 currentState, YearState newState)
        {
            currentState &= ~(maskYear << offsetYear); // clear the year bits
            currentState |= ((Int32)newState << offsetYear); // set the new value

            return currentState;
        }
    }
}
