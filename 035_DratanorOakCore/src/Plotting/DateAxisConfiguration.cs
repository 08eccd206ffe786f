using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The date axis of a Gantt plot as its syntax tree carries it: the stored settings with the first
/// day of the week of the chart's locale.
/// </summary>
public sealed record DateAxisConfiguration(
    ModableValue<DateTime, AxisValueMode> MinValue,
    ModableValue<DateTime, AxisValueMode> MaxValue,
    DateAxisGranularity Levels,
    bool ShadeWeekends,
    bool ShowWeekends,
    DayOfWeek FirstDayOfWeek);
