namespace Dratanor.Library.Extensions;

public static class DateTimeExtensions
{
    /// <summary>
    /// The year plus the part of it that has passed: 1 July 2023 at midnight gives 2023 + 181/365.
    /// </summary>
    public static double YearFraction(this DateTime date)
    {
        var start = new DateTime(date.Year, 1, 1, 0, 0, 0, date.Kind);
        double daysInYear = DateTime.IsLeapYear(date.Year) ? 366 : 365;
        return date.Year + (date - start).TotalDays / daysInYear;
    }

    public static bool IsLastDayOfMonth(this DateTime date) => date.Day == DateTime.DaysInMonth(date.Year, date.Month);

    public static DateTime StartOfDay(this DateTime date) => new(date.Year, date.Month, date.Day, 0, 0, 0, date.Kind);

    /// <summary>
    /// Midnight of the last <paramref name="firstDayOfWeek"/> on or before the date.
    /// </summary>
    public static DateTime StartOfWeek(this DateTime date, DayOfWeek firstDayOfWeek) =>
        date.StartOfDay().AddDays(-(((int)date.DayOfWeek - (int)firstDayOfWeek + 7) % 7));

    public static DateTime StartOfMonth(this DateTime date) => new(date.Year, date.Month, 1, 0, 0, 0, date.Kind);

    public static DateTime StartOfQuarter(this DateTime date) => new(date.Year, (date.Month - 1) / 3 * 3 + 1, 1, 0, 0, 0, date.Kind);

    public static DateTime StartOfYear(this DateTime date) => new(date.Year, 1, 1, 0, 0, 0, date.Kind);

    public static int ToIso8601Weeknumber(this DateTime date) => System.Globalization.ISOWeek.GetWeekOfYear(date);
}
