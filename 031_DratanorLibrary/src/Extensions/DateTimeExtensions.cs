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
}
