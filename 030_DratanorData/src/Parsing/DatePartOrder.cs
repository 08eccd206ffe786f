/*
 * Order of year, month and day parts; Unknown is the zero default.
 */
namespace Dratanor.Data.Parsing;

public enum DatePartOrder {
  Unknown,
  YearMonthDay,
  DayMonthYear,
  MonthDayYear
}
