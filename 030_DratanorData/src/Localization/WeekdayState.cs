/*
 * Classifies a day as a workday, a weekend day or a workday morning.
 */
namespace Dratanor.Data.Localization;

public enum WeekdayState {
  Workday = 0,
  Weekend = 1,
  WorkdayMorning = 2
}
