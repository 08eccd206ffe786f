/*
 * Helpers that snap a DateTime to the start of a date axis level, or replace its day or month
 * while clamping the day to the length of the target month.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

public static class DateTimeExtensions
{
	public static DateTime GetStartOfLevel(this DateTime dateTime, DateAxisLevel level)
	{
		if (level == DateAxisLevel.Year)
		{
			return dateTime.StartOfYear();
		}
		if (level == DateAxisLevel.Quarters)
		{
			return dateTime.StartOfQuarter();
		}
		if (level == DateAxisLevel.Month)
		{
			return dateTime.StartOfMonth();
		}
		if (level == DateAxisLevel.Day)
		{
			return dateTime.StartOfDay();
		}
		// Any other level returns the value unchanged.
		return dateTime;
	}

	public static DateTime WithDay(this DateTime dateTime, int day)
	{
		// Clamping keeps construction in range: WithDay(31) on a February date gives the 28th or
		// the 29th.
		day = Math.Min(day, DateTime.DaysInMonth(dateTime.Year, dateTime.Month));
		return new DateTime(dateTime.Year, dateTime.Month, day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond, dateTime.Kind);
	}

	public static DateTime WithMonth(this DateTime dateTime, int month)
	{
		// The day is clamped to the new month, so moving the 31st into April gives the 30th.
		var day = Math.Min(dateTime.Day, DateTime.DaysInMonth(dateTime.Year, month));
		return new DateTime(dateTime.Year, month, day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond, dateTime.Kind);
	}
}
