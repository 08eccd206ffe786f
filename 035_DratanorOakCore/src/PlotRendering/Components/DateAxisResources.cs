/*
 * Supplies the date arithmetic for date axes: widening an automatic range, stepping dates by day,
 * week, month, quarter or year, and splitting the span from MinValue to MaxValue into Interval
 * bands. Intervals and IntervalsForWeeks take a start function that aligns a date and an increment
 * function that steps it, and turn each band's dates into axis positions with GetPosition. The
 * weekend and workday helpers all read a WeekdayStateMap, and GetTotalDaysBetween combines the
 * snapping helpers with NumberOfWeekendDatesBetween.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Enums;
using Dratanor.Library.Extensions;
using Dratanor.Foundation;
using Dratanor.Data.Localization;

namespace Dratanor.Oak.Core.PlotRendering.Components
{
    public static class DateAxisResources
    {
        /// <summary>
        /// Start and End are axis positions; Center is a date, the band's starting date in every
        /// producer here except the first week band, which uses the aligned week start.
        /// </summary>
        public struct Interval
        {
            public Interval(double start, double end, DateTime center)
            {
                Start = start;
                End = end;
                Center = center;
            }

            public DateTime Center { get; }
            public double End { get; }
            public double Start { get; }
        }

        /// <summary>
        /// Both ends are first cut to midnight, and only Automatic ends are widened. With weeks
        /// shown, min goes to its week start and max to the following week's start; otherwise a min
        /// on day 15 moves back to day 14 and a max on day 15 forward to day 16, while day 1 is
        /// left as is.
        /// </summary>
        public static (DateTime Min, DateTime Max) CalculateMinMaxDatesByGranularity(DateAxisGranularity granularity, DateTime minValue, DateTime maxValue, AxisValueMode minMode, AxisValueMode maxMode, DayOfWeek firstDayOfWeek)
        {
            var min = minValue.Date;
            var max = maxValue.Date;
            if (minMode == AxisValueMode.Automatic)
            {
                if (granularity.Weeks.Show)
                    min = minValue.StartOfWeek(firstDayOfWeek);
                else if (min.Day > 1)
                    min = DecrementDay(min);
            }

            if (maxMode == AxisValueMode.Automatic)
            {
                if (granularity.Weeks.Show)
                    max = maxValue
                        .StartOfWeek(firstDayOfWeek)
                        .Pipe(IncrementWeek);
                else if (max.Day > 1)
                    max = IncrementDay(max);
            }

            return (min, max);
        }

        /// <summary>
        /// Walks one day at a time from MinValue while before MaxValue, collecting consecutive
        /// weekend days; the first non-weekend day after a run closes it as one band, and a run
        /// still open at the end is emitted after the loop.
        /// </summary>
        public static IEnumerable<Interval> CreateWeekendIntervals(IDateAxis dateAxis)
        {
            var current = dateAxis.MinValue;
            var currentWeekendBucket = new List<DateTime>();

            while (current < dateAxis.MaxValue)
            {
                if (dateAxis.Map.GetWeekdayState(current.DayOfWeek) == WeekdayState.Weekend)
                {
                    currentWeekendBucket.Add(current);
                }
                else if (currentWeekendBucket.Contains(DecrementDay(current)))
                {
                    yield return createInterval(dateAxis, currentWeekendBucket);

                    currentWeekendBucket = new List<DateTime>();
                }

                current = IncrementDay(current);
            }

            if (currentWeekendBucket.Any())
            {
                yield return createInterval(dateAxis, currentWeekendBucket);
            }
        }

        public static DateTime DecrementDay(DateTime v) => v.AddDays(-1);

        /// <summary>
        /// Returns the input unchanged, time included, when it is a workday; otherwise steps
        /// forward to the next workday. The map must mark some weekday as Workday or the loop never
        /// ends.
        /// </summary>
        public static DateTime GetClosestNextWorkdayStartDate(DateTime dateTime, WeekdayStateMap map)
        {
            if (map.GetWeekdayState(dateTime.DayOfWeek) == WeekdayState.Workday)
                return dateTime;

            var clollection = dateTime.StartOfDay();
            do
            {
                clollection = IncrementDay(clollection);
            } while (map.GetWeekdayState(clollection.DayOfWeek) != WeekdayState.Workday);

            return clollection;
        }

        /// <summary>
        /// Moves back through the preceding non-workdays. With Saturday and Sunday as weekend,
        /// Sunday 15:00 steps to Saturday, finds Friday is a workday and returns Saturday 00:00,
        /// which is where Friday ends.
        /// </summary>
        public static DateTime GetClosestPreviousWorkdayEndDate(DateTime dateTime, WeekdayStateMap map)
        {
            if (map.GetWeekdayState(dateTime.DayOfWeek) == WeekdayState.Workday)
                return dateTime;

            var collection = dateTime.StartOfDay();
            while (true)
            {
                var previousDay = DecrementDay(collection);
                if (map.GetWeekdayState(previousDay.DayOfWeek) == WeekdayState.Workday)
                    break;

                collection = previousDay;
            }

            return collection;
        }

        /// <summary>
        /// Splits a signed day count into steps of 1 or -1 plus a fractional rest: 3.5 gives 1, 1,
        /// 1, 0.5; -2 gives -1, -1; 0 gives nothing.
        /// </summary>
        public static IEnumerable<double> GetDays(double days)
        {
            if (days > 0)
            {
                while (days > 1)
                {
                    yield return 1;
                    days--;
                }

                if (days > 0)
                    yield return days;
            }
            else if (days < 0)
            {
                while (days < -1)
                {
                    yield return -1;
                    days++;
                }

                if (days < 0)
                    yield return days;
            }
        }

        /// <summary>
        /// With weekends included this is the plain signed difference. Otherwise each endpoint on a
        /// non-workday is snapped toward the other, the directions flipping when the range runs
        /// backwards, and the weekend dates between the snapped points are taken off the magnitude
        /// while keeping the sign.
        /// </summary>
        public static double GetTotalDaysBetween(DateTime minValue, DateTime maxValue, bool includeWeekends, WeekdayStateMap map)
        {
            if (includeWeekends)
                return (maxValue - minValue).TotalDays;

            var minWorkDayStart = map.GetWeekdayState(minValue.DayOfWeek) == WeekdayState.Workday
                ? minValue
                : minValue < maxValue
                    ? GetClosestNextWorkdayStartDate(minValue, map)
                    : GetClosestPreviousWorkdayEndDate(minValue, map);

            var maxWorkdayEnd = map.GetWeekdayState(maxValue.DayOfWeek) == WeekdayState.Workday
                ? maxValue
                : minValue < maxValue
                    ? GetClosestPreviousWorkdayEndDate(maxValue, map)
                    : GetClosestNextWorkdayStartDate(maxValue, map);

            var dates = NumberOfWeekendDatesBetween(minWorkDayStart, maxWorkdayEnd, map);

            // In a 7-day map with a Saturday and Sunday weekend, Friday 12:00 to Monday 12:00
            // gives 3 minus 2, so 1; Saturday 10:00 to Sunday 10:00 snaps to Monday 00:00 and
            // Saturday 00:00, giving -2 plus 2, so 0.
            var totalDays = (maxWorkdayEnd - minWorkDayStart).TotalDays;
            return Math.Sign(totalDays) switch
            {
                -1 => totalDays + dates,
                1 => totalDays - dates,
                _ => 0
            };
        }

        /// <summary>
        /// Applies func while the date is a Weekend day; func must change the day, or the loop
        /// never ends.
        /// </summary>
        public static DateTime GetWorkdayDate(DateTime dateTime, Func<DateTime, DateTime> func, WeekdayStateMap map)
        {
            while (map.GetWeekdayState(dateTime.DayOfWeek) == WeekdayState.Weekend)
                dateTime = func(dateTime);

            return dateTime;
        }

        public static DateTime IncrementDay(DateTime v) => v.AddDays(1);

        public static DateTime IncrementMonth(DateTime v) => v.AddMonths(1);

        public static DateTime IncrementQuarter(DateTime v) => v.AddMonths(3);

        public static DateTime IncrementWeek(DateTime v) => v.AddDays(7);

        public static DateTime IncrementYear(DateTime v) => v.AddYears(1);

        /// <summary>
        /// The first band is always emitted: it runs from MinValue to one step past the aligned
        /// start, clamped to MaxValue, and is centered on the aligned start. Later bands run
        /// between consecutive steps that stay below MaxValue, and a last band up to MaxValue is
        /// added only when its days times Resolution exceed 0.1.
        /// </summary>
        public static IEnumerable<Interval> IntervalsForWeeks(IDateAxis dateCategoryAxis, Func<DateTime, DateTime> start, Func<DateTime, DateTime> increment)
        {
            var res = dateCategoryAxis.Resolution;

            var tickValue = dateCategoryAxis.MinValue;
            var lastValue = tickValue;
            tickValue = start(tickValue);
            var candidateTickValue = increment(tickValue);
            if (candidateTickValue >= dateCategoryAxis.MaxValue)
            {
                candidateTickValue = dateCategoryAxis.MaxValue;
            }

            var lastPosition = dateCategoryAxis.GetPosition(lastValue);
            var candidatePosition = dateCategoryAxis.GetPosition(candidateTickValue);
            lastValue = candidateTickValue;

            yield return new Interval(
                start: lastPosition,
                end: candidatePosition,
                center: tickValue);

            tickValue = lastValue;

            while (true)
            {
                tickValue = increment(tickValue);

                if (tickValue >= dateCategoryAxis.MaxValue)
                    break;

                var s = dateCategoryAxis.GetPosition(lastValue);
                var e = dateCategoryAxis.GetPosition(tickValue);
                yield return new Interval(
                    start: s,
                    end: e,
                    center: lastValue);

                lastValue = tickValue;
            }

            var days = (dateCategoryAxis.MaxValue - lastValue).TotalDays;
            if (days * res > 0.1)
            {
                var start_ = dateCategoryAxis.GetPosition(lastValue);
                var end = dateCategoryAxis.GetPosition(dateCategoryAxis.MaxValue);
                yield return new Interval(
                    start: start_,
                    end: end,
                    center: lastValue);
            }
        }

        /// <summary>
        /// Unlike IntervalsForWeeks, every band is centered on its own first date, so the first
        /// band is centered on MinValue.
        /// </summary>
        public static IEnumerable<Interval> Intervals(IDateAxis dateCategoryAxis, Func<DateTime, DateTime> start, Func<DateTime, DateTime> increment)
        {
            var res = dateCategoryAxis.Resolution;

            var tickValue = dateCategoryAxis.MinValue;
            var lastValue = tickValue;
            tickValue = start(tickValue);

            // A leading band is emitted here only when MinValue lies far enough past the aligned
            // start; otherwise the loop's first band still begins at MinValue.
            if ((dateCategoryAxis.MinValue - tickValue).TotalDays * res > 0.1)
            {
                tickValue = increment(tickValue);

                if (tickValue > dateCategoryAxis.MaxValue)
                    tickValue = dateCategoryAxis.MaxValue;

                var start_ = dateCategoryAxis.GetPosition(lastValue);
                var end_ = dateCategoryAxis.GetPosition(tickValue);
                yield return new Interval(
                    start: start_,
                    end: end_,
                    center: lastValue);

                lastValue = tickValue;
            }

            while (true)
            {
                tickValue = increment(tickValue);

                if (tickValue >= dateCategoryAxis.MaxValue)
                    break;

                var start_ = dateCategoryAxis.GetPosition(lastValue);
                var end = dateCategoryAxis.GetPosition(tickValue);
                yield return new Interval(
                    start: start_,
                    end: end,
                    center: lastValue);

                lastValue = tickValue;
            }

            var days = (dateCategoryAxis.MaxValue - lastValue).TotalDays;
            if (days * res <= 0.1)
                yield break;

            {
                var start_ = dateCategoryAxis.GetPosition(lastValue);
                var end = dateCategoryAxis.GetPosition(dateCategoryAxis.MaxValue);
                yield return new Interval(
                    start: start_,
                    end: end,
                    center: lastValue);
            }
        }

        /// <summary>
        /// The order of the two dates does not matter. Whole blocks of NumberOfWeekdays days count
        /// NumberOfWeekendDays each; the leftover days are checked one by one at minDate's time of
        /// day while before maxDate. Example: 10 days in a 7-day map give one block, then 3 days
        /// checked.
        /// </summary>
        public static int NumberOfWeekendDatesBetween(DateTime d1, DateTime d2, WeekdayStateMap map)
        {
            var (minDate, maxDate) = d1 > d2
                ? (d2, d1)
                : (d1, d2);

            var diff = (maxDate - minDate).TotalDays;

            var numberOfWeekdaysLongerThanIndexesAllows = map.NumberOfWeekdays;

            var numberOfWeekendWeeksBetween = (int)Math.Floor(diff / numberOfWeekdaysLongerThanIndexesAllows);

            var totalWeekendDays = numberOfWeekendWeeksBetween * map.NumberOfWeekendDays;

            var current = minDate.AddDays(numberOfWeekendWeeksBetween * numberOfWeekdaysLongerThanIndexesAllows);
            while (current < maxDate)
            {
                if (map.GetWeekdayState(current.DayOfWeek) == WeekdayState.Weekend)
                    totalWeekendDays++;

                current = IncrementDay(current);
            }

            return totalWeekendDays;
        }

        /// <summary>
        /// Built from date parts, so the result's Kind is always Unspecified.
        /// </summary>
        public static DateTime StartOfDay(DateTime v) => new DateTime(v.Year, v.Month, v.Day, 0, 0, 0, DateTimeKind.Unspecified);

        public static DateTime StartOfMonth(DateTime v) => v.StartOfMonth();

        public static DateTime StartOfQuarter(DateTime v) => v.StartOfQuarter();

        public static DateTime StartOfWeek(DateTime v, DayOfWeek firstDayOfWeek) => v.StartOfWeek(firstDayOfWeek);

        public static DateTime StartOfYear(DateTime v) => v.StartOfYear();

        /// <summary>
        /// Band from the run's first date to the day after its last; Min and Max need a non-empty
        /// list, which CreateWeekendIntervals always passes.
        /// </summary>
        internal static Interval createInterval(IDateAxis dateAxis, List<DateTime> currentWeekendBucket)
        {
            var start = currentWeekendBucket.Min();
            var end = IncrementDay(currentWeekendBucket.Max());

            var startPosition = dateAxis.GetPosition(start);
            var endPosition = dateAxis.GetPosition(end);

            return new Interval(
                start: startPosition,
                end: endPosition,
                center: start);
        }
    }
}
