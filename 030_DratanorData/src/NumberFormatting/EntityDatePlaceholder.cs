/*
 * Date placeholder kinds; a single member covers both month and minute.
 */
namespace Dratanor.Data.NumberFormatting;

public enum EntityDatePlaceholder {
  Year,
  MonthOrMinute,
  Day,
  Hour,
  Second
}
