#nullable enable

using Dratanor.Data.Localization;
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Axes;
namespace Dratanor.Oak.Core.PlotRendering.Modules;

#pragma warning disable IDE0230, CA1305

#region Types and Delegates
using Interval = DateAxisModule.Interval;
#endregion

/// <summary>
/// Provides functionality that is common for creating and styling date axes.
/// </summary>
public static class DateAxisModule
{
    #region Methods

    /// <summary>
    /// Calculate <see cref="DateTime"/> values to represent minimum and maximum dates for a
    /// <see cref="IDateAxis"/>. Values are rounded off to align with specified granularity.
    /// </summary>
    /// <param name="granularity">The mapping for the date axis.</param>
    /// <param name="minValue">Calculated minimum value.</param>
    /// <param name="maxValue">Calculated maximum value.</param>
    /// <param name="minMode">Mode of minimum value.</param>
    /// <param name="maxMode">Mode of maximum value.</param>
    /// <param name="firstDayOfWeek">Determines which day is considered as the first day of the week.</param>
    /// <returns>A <see cref="ValueTuple{T1, T2}"/> containing the min and max values. Date values are contained in the <see cref="DateTime.Date"/> part of the <see cref="DateTime"/> instances.
    /// </returns>
    public static (DateTime, DateTime) CalculateMinMaxDatesByGranularity(
        DateAxisGranularity granularity,
        DateTime minValue, DateTime maxValue,
        AxisValueMode minMode, AxisValueMode maxMode,
        DayOfWeek firstDayOfWeek)
    {
        // Both ends are cut to midnight first, so an explicit mode or the default branch still
        // returns date-only values.
        var newMinValue = minValue.Date;
        var newMaxValue = maxValue.Date;

        // Min and max are rounded separately; each end keeps its own explicit value even when the
        // other is automatic.
        switch (minMode)
        {
            case AxisValueMode.Automatic:
                if (granularity.Weeks.Show)
                {
                    // If Scale on Week
                    // Move to start of week, e.g. Satursday
                    newMinValue = minValue.StartOfWeek(firstDayOfWeek);
                }
                else
                {
                    // Outside week scale, a minimum past the first of the month gets one day of
                    // padding before it; a minimum on the 1st stays as it is.
                    if (newMinValue.Day > 1)
                    {
                        // Example: a minimum of the 15th at 14:30 becomes the 14th at midnight.
                        newMinValue = DecrementDay(newMinValue);
                    }
                }

                break;
            case AxisValueMode.Manual:
                // explicit, do nothing
                break;
            default:
                break;
        }

        switch (maxMode)
        {
            case AxisValueMode.Automatic:
                // At week scale the maximum snaps to the start of its week and then moves on seven
                // days, so the axis ends on a week boundary after the data.
                if (granularity.Weeks.Show)  // If Scale on Week
                {
                    // Move to start of next week, e.g. Satursday
                    newMaxValue = maxValue
                        .StartOfWeek(firstDayOfWeek)
                        .Pipe(IncrementWeek);
                }
                else
                {
                    // A maximum past the first of the month gets one day of padding after it.
                    if (newMaxValue.Day > 1)
                    {
                        newMaxValue = IncrementDay(newMaxValue);
                    }
                }

                break;
            case AxisValueMode.Manual:
                // explicit, do nothing
                break;
            default:
                break;
        }

        return (newMinValue, newMaxValue);
    }

    /// <summary>
    /// Creates intervals that represent the weekend period between <see cref="IDateAxis.MinValue"/> and
    /// <see cref="IDateAxis.MaxValue"/>.
    /// </summary>
    /// <param name="dateAxis">The date axis.</param>
    /// <returns>A collection of <see cref="Interval"/>s representing weekends.</returns>
    public static IEnumerable<Interval> CreateWeekendIntervals(IDateAxis dateAxis)
    {
        // Days are walked one at a time from the minimum; the maximum itself is excluded by the
        // strict comparison.
        var current = dateAxis.MinValue;

        var currentWeekendBucket = new List<DateTime>();

        while (current < dateAxis.MaxValue)
        {
            // Consecutive weekend days gather in one bucket, so a two-day weekend yields one
            // interval rather than two.
            if (dateAxis.Map.GetWeekdayState(current.DayOfWeek) == WeekdayState.Weekend)
            {
                currentWeekendBucket.Add(current);
            }
            else
            {
                // A bucket is closed only on the first workday right after a weekend day in it;
                // the bucket is replaced, not cleared, because the list was already used to build
                // the returned interval.
                if (currentWeekendBucket.Contains(DecrementDay(current)))
                {
                    yield return exp(dateAxis, currentWeekendBucket);
                    currentWeekendBucket = new List<DateTime>();
                }
            }

            // Adding a whole day keeps the time of day, so bucket dates share the minimum's time
            // part.
            current = IncrementDay(current);
        }

        // The max value may end inside the weekened period, then we need to catch the last bucket
        if (currentWeekendBucket.Any())
        {
            yield return exp(dateAxis, currentWeekendBucket);
        }
    }

    /// <summary>
    /// Returns a <see cref="DateTime"/> which is one day earlier than the value of the current
    /// <see cref="DateTime"/> object.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <returns>An object whose value is the value of the current <see cref="DateTime"/> object decremented by one day.</returns>
    public static DateTime DecrementDay(DateTime v) => v.AddDays(-1);

    /// <summary>
    /// Get next workday from <paramref name="dateTime"/> (inclusive)
    /// <br />If date is behind professional period <paramref name="map"/> will return first day (as per <paramref name="map"/> configuration) of next week.
    /// </summary>
    /// <param name="dateTime">The date time to start search from.</param>
    /// <param name="map">The professional period map.</param>
    /// <returns>The date of the next workday.</returns>
    /// <remarks>Please note that is operates on the date part of the <paramref name="dateTime"/>.
    /// That is so we can use this method just to determine which date range is badge wrt the professional time period.</remarks>
    public static DateTime GetClosestNextWorkdayStartDate(this DateTime dateTime, WeekdayStateMap map)
    {
        // Make sure an available date is chosen.
        if (map.GetWeekdayState(dateTime.DayOfWeek) == WeekdayState.Workday)
        {
            // if workday, we're done
            return dateTime;
        }

        // round-off to start of day
        var result = dateTime.StartOfDay();

        // The loop runs at least once because the start day is already known not to be a workday.
        // If the map marks no day as a workday, it never ends.
        do
        {
            // if not available, then move to next day
            result = IncrementDay(result);
        }
        while (map.GetWeekdayState(result.DayOfWeek) != WeekdayState.Workday);

        // The result is at midnight, while a date that is already a workday comes back with its
        // time kept.
        return result;
    }

    /// <summary>
    /// Get previous workday end from <paramref name="dateTime"/> (inclusive)
    /// <br />If date is behind professional period <paramref name="map"/> will return first day (as per <paramref name="map"/> configuration) of next week.
    /// </summary>
    /// <param name="dateTime">The date time to start search from.</param>
    /// <param name="map">The professional period map.</param>
    /// <returns>The date of the next workday.</returns>
    /// <remarks>Please note that is operates on the date part of the <paramref name="dateTime"/>.
    /// That is so we can use this method just to determine which date range is badge wrt the professional time period.</remarks>
    public static DateTime GetClosestPreviousWorkdayEndDate(this DateTime dateTime, WeekdayStateMap map)
    {
        // Make sure an available date is chosen.
        if (map.GetWeekdayState(dateTime.DayOfWeek) == WeekdayState.Workday)
        {
            // if workday, we're done
            return dateTime;
        }

        // round off to start of day
        var result = dateTime.StartOfDay();

        // The walk stops on the first day after a run of non-workdays, not on the workday itself.
        // Example: Sunday with a Saturday–Sunday weekend steps back to Saturday, sees Friday is a
        // workday, and returns Saturday at midnight.
        while (true)
        {
            var prev = DecrementDay(result);

            if (map.GetWeekdayState(prev.DayOfWeek) == WeekdayState.Workday)
            {
                break;
            }

            result = prev;
        }

        return result;
    }

    /// <summary>
    /// Get one or multiple increments to add to the current start or end value of the <see cref="IDateAxis"/> if it is evenly divisible by <see cref="double"/>.
    /// <para />
    /// Example: Given that <paramref name="days"/> is 2.2, an enumerable will be returned containing the numbers static [1, 1, 0.2].
    /// </summary>
    /// <param name="days">The fraction difference between the current value of the <see cref="IDateAxis"/> and the aligned value.</param>
    /// <returns>A collection of real numbers to increment with; Containing either one or multiple numbers or an empty collection the value can be divided into whole numbers.</returns>
    public static IEnumerable<double> GetDays(double days)
    {
        // Set up a loop that iterates as long as 'days' is a number between 0 and 1.
        // Eg 2.3 = 1 + 1 + 0.3
        // Eg -2.3 = -1 - 1 - 0.3

        if (days > 0)
        {
            // Whole units are split off first, and the remainder, which lies in (0, 1], comes
            // last. Example: 2.3 yields 1, 1, then about 0.3, with double rounding.
            while (days > 1)
            {
                yield return 1;
                days = days - 1;
            }

            // An exact whole number ends with a final 1 from this branch, so 2.0 yields 1, 1 and
            // no zero piece.
            if (days > 0)
            {
                yield return days;
            }
        }
        else if (days < 0)
        {
            // The negative branch mirrors the positive one, and an input of zero yields nothing.
            while (days < -1)
            {
                yield return -1;
                days = days + 1;
            }

            if (days < 0)
            {
                yield return days;
            }
        }
    }

    /// <summary>
    /// Gets the smallest <see cref="DateAxisLevel"/> in <paramref name="collection"/>.
    /// </summary>
    /// <param name="collection">An <see cref="AxisLevelCollection"/> from which to determine the smallest <see cref="DateAxisLevel"/>.</param>
    /// <returns>The smallest <see cref="DateAxisLevel"/>, or <c>default</c> if the collection is empty.</returns>
    public static DateAxisLevel? GetSmallestDateAxisLevel(AxisLevelCollection collection)
        => collection.OfType<DateAxisLevel>().MinByFast(x => x.ComparableValue()).FirstOrDefault();

    /// <summary>
    /// Calculates the time difference, in <see cref="TimeSpan.TotalDays"/>, between <paramref name="minValue"/> and
    /// <paramref name="maxValue"/>, optionally considering weekends.
    /// </summary>
    /// <param name="minValue">The min date.</param>
    /// <param name="maxValue">The max date.</param>
    /// <param name="includeWeekends">When <see langword="true"/>, all days between <paramref name="minValue"/> and <paramref name="maxValue"/>
    /// are included in the count. When <see langword="false"/>, weekends are excluded from the count.</param>
    /// <param name="map">Auto-detmines weekends or non-workdays.</param>
    /// <returns>The number of days.</returns>
    public static double GetTotalDaysBetween(DateTime minValue, DateTime maxValue, bool includeWeekends, WeekdayStateMap map)
    {
        if (includeWeekends)
        {
            // With weekends included, the span is the raw difference, time of day included, and it
            // is negative when the minimum is later.
            return (maxValue - minValue).TotalDays;
        }

        // round start and end min/max dates to next and previous business day, inclusive of weekends
        // e.g. 2019-04-08 and 2019-04-12 (Q1) will convert min date to 2019-04-08 and max date to 2019-04-12.THis means
        // that we should not account for weekends when counting days span since none of them are in between the dates, thus
        // we include them in calculation of days span by substracting and using the round dates.
        // Span = 2019-04-12 - 2019-04-08 = 4, even though Span for 2019-04-08 and 2019-04-12 is 5 (as between there are two weekend days).

        var (roundMinValue, roundMaxValue) = (
            map.GetWeekdayState(minValue.DayOfWeek) is WeekdayState.Workday ? minValue :
                minValue < maxValue ? GetClosestNextWorkdayStartDate(minValue, map) : GetClosestPreviousWorkdayEndDate(minValue, map),
            map.GetWeekdayState(maxValue.DayOfWeek) is WeekdayState.Workday ? maxValue :
                minValue < maxValue ? GetClosestPreviousWorkdayEndDate(maxValue, map) : GetClosestNextWorkdayStartDate(maxValue, map));

        // retrieve number of weekend days between min and max dates so we can subtract it from total time span,
        // in days
        var weekendDays = NumberOfWeekendDatesBetween(roundMinValue, roundMaxValue, map);
        // Weekend days are counted without regard to order, so they are taken away from the size
        // of the span while its sign is kept. Example: Monday to the next Monday is 7 minus 2,
        // giving 5.
        return (roundMaxValue - roundMinValue).TotalDays switch
        {
            < 0 => (roundMaxValue - roundMinValue).TotalDays + weekendDays,
            > 0 => (roundMaxValue - roundMinValue).TotalDays - weekendDays,
            _ => 0,
        };
    }

    /// <summary>
    /// Snaps a given date to a nearby workday, adjusting forward or backward based on a provided function.
    /// </summary>
    /// <param name="dateTime">The date to be adjusted.</param>
    /// <param name="func">A function defining how to adjust the date to the next valid workday (e.g., forward or backward).</param>
    /// <param name="map">A mapping of weekdays or days of the week to user-defined settings</param>
    /// <returns>
    /// The adjusted date, representing the nearest valid workday.
    /// </returns>
    /// <remarks>
    /// This method ensures that the returned date falls on a workday, skipping weekends or any dates
    /// explicitly marked as non-working based on the configuration in <paramref name="map"/>.
    /// </remarks>
    public static DateTime GetWorkdayDate(DateTime dateTime, Func<DateTime, DateTime> func, WeekdayStateMap map)
    {
        // Only Weekend stops the loop, so a day in any other state counts as a workday here. The
        // func must move the date, or the loop never ends.
        while (map.GetWeekdayState(dateTime.DayOfWeek) == WeekdayState.Weekend)
        {
            dateTime = func(dateTime);
        }

        return dateTime;
    }

    /// <summary>
    /// Returns a <see cref="DateTime"/> which is one day later than the value of the current <see cref="DateTime"/> object.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <returns>An object whose value is the value of the current <see cref="DateTime"/> object incremented by one day.</returns>
    public static DateTime IncrementDay(DateTime v) => v.AddDays(1);

    /// <summary>
    /// Returns a <see cref="DateTime"/> which is one month later than the value of the current
    /// <see cref="DateTime"/> object.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <returns>An object whose value is the value of the current <see cref="DateTime"/> object
    /// incremented by one month.</returns>
    public static DateTime IncrementMonth(DateTime v) => v.AddMonths(1);

    /// <summary>
    /// Returns a <see cref="DateTime"/> which is one <paramref name="level"/> later than the value of
    /// the current <see cref="DateTime"/> object.
    /// </summary>
    /// <param name="level">Determines the level wrt which to do the increment.</param>
    /// <returns>An object whose value is the value of the current <see cref="DateTime"/> object
    /// incremented by one date axis level.</returns>
    public static Func<DateTime, DateTime> Increment(DateAxisLevel level)
    {
        // Any level other than year, quarter, month or week steps by one day.
        if (level == DateAxisLevel.Year)
        {
            return IncrementYear;
        }

        if (level == DateAxisLevel.Quarters)
        {
            return IncrementQuarter;
        }

        if (level == DateAxisLevel.Weeks)
        {
            return IncrementWeek;
        }

        if (level == DateAxisLevel.Month)
        {
            return IncrementMonth;
        }

        return IncrementDay;
    }

    /// <summary>
    /// Returns a <see cref="DateTime"/> which is one quarter later than the value of the current
    /// <see cref="DateTime"/> object.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <returns>An object whose value is the value of the current <see cref="DateTime"/> object
    /// incremented by one quarter.</returns>
    public static DateTime IncrementQuarter(DateTime v) => v.AddMonths(3);

    /// <summary>
    /// Returns a <see cref="DateTime"/> which is one week later than the value of the current
    /// <see cref="DateTime"/> object.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <returns>An object whose value is the value of the current <see cref="DateTime"/> object
    /// incremented by one week.</returns>
    public static DateTime IncrementWeek(DateTime v) => v.AddDays(7);

    /// <summary>
    /// Returns a <see cref="DateTime"/> which is one year later than the value of the current
    /// <see cref="DateTime"/> object.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <returns>An object whose value is the value of the current <see cref="DateTime"/> object
    /// incremented by one year.</returns>
    public static DateTime IncrementYear(DateTime v) => v.AddYears(1);

    /// <summary>
    /// Creates intervals that represent the tick positions on a date axis.
    /// </summary>
    /// <param name="dateCategoryAxis">The <see cref="IDateAxis"/> for which to create the intervals.</param>
    /// <param name="start">A function that returns a dates whose partent properites of e.g year, month, quarter or week to start the interval.</param>
    /// <param name="increment">A function that returns the <see cref="DateTime"/> of the next tick.</param>
    /// <returns>A collection of <see cref="Interval"/>s representing the ticks on the date axis.</returns>
    public static IEnumerable<Interval> IntervalsForWeeks(IDateAxis dateCategoryAxis, Func<DateTime, DateTime> start, Func<DateTime, DateTime> increment)
    {
        // Resolution turns a day count into the gap tested against 0.1 at the end, so a tail
        // shorter than that is dropped.
        var res = dateCategoryAxis.Resolution;

        // Determine the minimum and maximum dates based on the specified granularity
        var tickValue = dateCategoryAxis.MinValue;

        // The beginning of the interval
        var lastValue = tickValue;

        // Calculate the first date value for the week following the min date
        tickValue = start(tickValue);
        // The first interval runs from the axis minimum to the boundary after the aligned start,
        // so it may be partial, and it is labelled with the aligned start.
        var nextValue = increment(tickValue);

        // Adjust so that the next value does not exceeds the max date
        if (nextValue >= dateCategoryAxis.MaxValue)
        {
            // On a short axis the first interval is clamped to the maximum. The loop below then
            // breaks at once and the tail check finds nothing left.
            nextValue = dateCategoryAxis.MaxValue;
        }

        // First interval (short month)
        var startPos = dateCategoryAxis.GetClippedPosition(lastValue);
        var endPos = dateCategoryAxis.GetClippedPosition(nextValue);

        // The loop resumes at the first boundary, and each interval after it is labelled with its
        // own start.
        lastValue = nextValue;

        yield return new Interval(startPos, endPos, tickValue);
        tickValue = lastValue;

        while (true)
        {
            // Calculate the next date value
            tickValue = increment(tickValue);

            // Exit the loop if we have exceeded the max date
            if (tickValue >= dateCategoryAxis.MaxValue)
            {
                break;
            }

            startPos = dateCategoryAxis.GetClippedPosition(lastValue);
            endPos = dateCategoryAxis.GetClippedPosition(tickValue);

            yield return new Interval(startPos, endPos, lastValue);

            lastValue = tickValue;
        }

        // Some last ticks fall short of the maximum and leave a gap; only a gap wider than the 0.1
        // threshold gets its own partial interval.
        if ((dateCategoryAxis.MaxValue - lastValue).TotalDays * res > 0.1)
        {
            // Add the last partial interval if it doesn't align with tick lines (year, quarter...)
            // and end on max value instead
            startPos = dateCategoryAxis.GetClippedPosition(lastValue);
            endPos = dateCategoryAxis.GetClippedPosition(dateCategoryAxis.MaxValue);

            yield return new Interval(startPos, endPos, lastValue);
        }
    }

    /// <summary>
    /// Creates intervals that represent the tick positions on a date axis.
    /// </summary>
    /// <param name="dateCategoryAxis">The <see cref="IDateAxis"/> for which to create the intervals.</param>
    /// <param name="level">Determines how far a tick is positioned from the previous one.</param>
    /// <returns>A collection of <see cref="Interval"/>s representing the ticks on the date axis.</returns>
    public static IEnumerable<Interval> Intervals(IDateAxis dateCategoryAxis, DateAxisLevel level)
    {
        // Resolution is read here only for its side effects; the value is discarded.
        _ = dateCategoryAxis.Resolution;

        // Determine the minimum and maximum dates based on the specified granularity
        var tickValue = dateCategoryAxis.MinValue;
        var increment = Increment(level);

        // Do-while always yields at least one interval, even when the minimum is past the maximum.
        // The maximum itself is included when a tick lands on it.
        do
        {
            var startPos = dateCategoryAxis.GetPeriodStartPosition(level, tickValue);
            var endPos = dateCategoryAxis.GetPeriodEndPosition(level, tickValue);

            yield return new Interval(startPos, endPos, tickValue);

            // Calculate the next date value
            tickValue = increment(tickValue);
        }
        while (tickValue <= dateCategoryAxis.MaxValue);
    }

    /// <summary>
    /// Creates intervals that represent the tick positions on a date axis.
    /// </summary>
    /// <param name="dateCategoryAxis">The <see cref="IDateAxis"/> for which to create the intervals.</param>
    /// <param name="start">A function that returns a dates whose partent properites of e.g year, month, quarter or week to start the interval.</param>
    /// <param name="increment">A function that returns the <see cref="DateTime"/> of the next tick.</param>
    /// <returns>A collection of <see cref="Interval"/>s representing the ticks on the date axis.</returns>
    public static IEnumerable<Interval> Intervals(IDateAxis dateCategoryAxis, Func<DateTime, DateTime> start, Func<DateTime, DateTime> increment)
    {
        var res = dateCategoryAxis.Resolution;

        // Determine the minimum and maximum dates based on the specified granularity
        var tickValue = dateCategoryAxis.MinValue;

        // The beginning of the interval
        var lastValue = tickValue;

        // Calculate the first date value for the week following the min date
        tickValue = start(tickValue);

        // Check if there is a need to add a fractional interval at the beginning
        if ((dateCategoryAxis.MinValue - tickValue).TotalDays * res > 0.1)
        {
            // The fractional interval ends at the next boundary, clamped to the maximum.
            tickValue = increment(tickValue);

            if (tickValue > dateCategoryAxis.MaxValue)
            {
                tickValue = dateCategoryAxis.MaxValue;
            }

            var startPos = dateCategoryAxis.GetClippedPosition(lastValue);
            var endPos = dateCategoryAxis.GetClippedPosition(tickValue);

            yield return new Interval(startPos, endPos, lastValue);

            lastValue = tickValue;
        }

        while (true)
        {
            // Calculate the next date value
            tickValue = increment(tickValue);

            // Ticks on or after the maximum end the loop; the remainder is handled by the tail
            // check below.
            if (tickValue >= dateCategoryAxis.MaxValue)
            {
                break;
            }

            var startPos = dateCategoryAxis.GetClippedPosition(lastValue);
            var endPos = dateCategoryAxis.GetClippedPosition(tickValue);

            yield return new Interval(startPos, endPos, lastValue);

            lastValue = tickValue;
        }

        // Add the last partial interval if it doesn't align with tick lines (year, quarter...) and
        // end on max value instead

        if ((dateCategoryAxis.MaxValue - lastValue).TotalDays * res > 0.1)
        {
            var startPos = dateCategoryAxis.GetClippedPosition(lastValue);
            var endPos = dateCategoryAxis.GetClippedPosition(dateCategoryAxis.MaxValue);

            yield return new Interval(startPos, endPos, lastValue);
        }
    }

    /// <summary>
    /// Returns the number of weekend days between <paramref name="d1"/> (inclusive) and <paramref name="d2"/> (exclusive) professional time period as confiugured in <paramref name="map"/>.
    /// </summary>
    /// <param name="d1">The first date.</param>
    /// <param name="d2">The second date.</param>
    /// <param name="map">The professional period of time in the work week.</param>
    /// <returns>Returns the number of weekend dates (days).</returns>
    public static int NumberOfWeekendDatesBetween(DateTime d1, DateTime d2, WeekdayStateMap map)
    {
        // Argument order does not matter; the count always covers [earlier, later).
        var (start, end) = d1 > d2 ? (d2, d1) : (d1, d2);
        var span = (end - start).TotalDays;
        var weekdayCount = map.NumberOfWeekdays;
        // Whole cycles of NumberOfWeekdays days each add a fixed number of weekend days; only the
        // leftover days are checked one by one. Example: a span of 16 with a 7-day map is 2
        // cycles, 4 weekend days, then 2 days checked.
        var fullWeeks = (int)Math.Floor(span / weekdayCount);
        var weekendDays = fullWeeks * map.NumberOfWeekendDays;

        // A fractional span makes the leftover walk cover its partial last day, because current <
        // end is still true.
        for (var current = start.AddDays(fullWeeks * weekdayCount); current < end; current = IncrementDay(current))
        {
            if (map.GetWeekdayState(current.DayOfWeek) == WeekdayState.Weekend)
            {
                weekendDays++;
            }
        }

        return weekendDays;
    }

    /// <summary>
    /// Returns a <see cref="DateTime"/> whose date part is equal on the current <see cref="DateTime"/>
    /// but whose time part is always 00:00:00.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <returns>An object whose value is the <see cref="DateTime"/> rounded to midnight 00:00:00.</returns>
    public static DateTime StartOfDay(DateTime v) => new(v.Year, v.Month, v.Day, hour: 0, minute: 0, second: 0, DateTimeKind.Unspecified);

    /// <summary>
    /// Returns a <see cref="DateTime"/> whose date part is equal to the first day of the month of the
    /// current <see cref="DateTime"/> but whose time part is always 00:00:00.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <returns>A <see cref="DateTime"/>.</returns>
    public static DateTime StartOfMonth(DateTime v) => v.StartOfMonth();

    /// <summary>
    /// Returns a <see cref="DateTime"/> whose date part is equal to the first day of the quarter of the
    /// current <see cref="DateTime"/> but whose time part is always 00:00:00.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <returns>A <see cref="DateTime"/>.</returns>
    public static DateTime StartOfQuarter(DateTime v) => v.StartOfQuarter();

    /// <summary>
    /// Returns a <see cref="DateTime"/> whose date part is equal to the first day of the week of the
    /// current <see cref="DateTime"/> but whose time part is always 00:00:00.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <param name="firstDayOfWeek">Determines which day is considered as the first day of the week.</param>
    /// <returns>A <see cref="DateTime"/>.</returns>
    public static DateTime StartOfWeek(DateTime v, DayOfWeek firstDayOfWeek) => v.StartOfWeek(firstDayOfWeek);

    /// <summary>
    /// Returns a <see cref="DateTime"/> whose date part is equal to the first day of the year of the
    /// current <see cref="DateTime"/> but whose time part is always 00:00:00.
    /// </summary>
    /// <param name="v">A <see cref="DateTime"/>.</param>
    /// <returns>A <see cref="DateTime"/>.</returns>
    public static DateTime StartOfYear(DateTime v) => v.StartOfYear();
    #endregion

    /// <summary>
    /// The interval covers from the bucket's first day to the day after its last, so the whole
    /// final day is shaded. The bucket must not be empty, because Min throws on an empty list.
    /// </summary>
    internal static Interval exp(IDateAxis dateAxis, List<DateTime> currentWeekendBucket)
    {
        var weekendStart = currentWeekendBucket.Min();
        var weekendEnd = IncrementDay(currentWeekendBucket.Max());
        var startPos = dateAxis.GetClippedPosition(weekendStart);
        var endPos = dateAxis.GetClippedPosition(weekendEnd);

        return new Interval(startPos, endPos, weekendStart);
    }

    /// <summary>
    /// Represents an interval on a date axis.
    /// </summary>
    public struct Interval
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Interval"/> struct.
        /// </summary>
        /// <param name="start">The start position of the interval.</param>
        /// <param name="end">The end position of the interval.</param>
        /// <param name="center">The date that the interval represents.</param>
        public Interval(ClippedPosition start, ClippedPosition end, DateTime center)
        {
            Start = start;
            End = end;
            Center = center;
        }

        /// <summary>
        /// Gets the date that the interval represents.
        /// </summary>
        public DateTime Center { get; }

        /// <summary>
        /// Gets the end position of the interval.
        /// </summary>
        public ClippedPosition End { get; }

        /// <summary>
        /// Gets the start position of the interval.
        /// </summary>
        public ClippedPosition Start { get; }
    }
}
