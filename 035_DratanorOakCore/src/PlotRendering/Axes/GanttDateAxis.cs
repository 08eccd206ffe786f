using Dratanor.Data.Localization;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Axes;

/// <summary>
/// The date axis of a Gantt plot: dates map linearly to positions, Resolution units per day from
/// MinValue. With a weekend break, non-workdays take no room: a date on one sits where the next
/// workday starts.
/// </summary>
public sealed class GanttDateAxis(
    ISyntaxNodePath nodePath,
    DateTime minValue,
    DateTime maxValue,
    double resolution,
    ChartLabelDateTemplate labelTemplate,
    DateAxisGranularity granularity,
    DayOfWeek firstDayOfWeek,
    bool weekendBreak,
    WeekdayStateMap map) : IDateAxis
{
    public DayOfWeek FirstDayOfWeek { get; } = firstDayOfWeek;

    public DateAxisGranularity Granularity { get; } = granularity;

    public ChartLabelDateTemplate LabelTemplate { get; } = labelTemplate;

    public WeekdayStateMap Map { get; } = map;

    public DateTime MaxValue { get; } = maxValue;

    public DateTime MinValue { get; } = minValue;

    public ISyntaxNodePath NodePath { get; } = nodePath;

    public double Resolution { get; } = resolution;

    public bool WeekendBreak { get; } = weekendBreak;

    public ClippedPosition GetClippedPosition(DateTime dateTime)
    {
        if (dateTime < MinValue)
        {
            return new ClippedPosition(GetPosition(MinValue), ClippingLocation.Minimum);
        }

        if (dateTime > MaxValue)
        {
            return new ClippedPosition(GetPosition(MaxValue), ClippingLocation.Maximum);
        }

        return new ClippedPosition(GetPosition(dateTime), ClippingLocation.None);
    }

    /// <summary>
    /// The period ends where the next one starts.
    /// </summary>
    public ClippedPosition GetPeriodEndPosition(DateAxisLevel level, DateTime dateValue) =>
        GetClippedPosition(DateAxisModule.Increment(level)(dateValue.GetStartOfLevel(level)));

    public ClippedPosition GetPeriodStartPosition(DateAxisLevel level, DateTime dateValue) =>
        GetClippedPosition(dateValue.GetStartOfLevel(level));

    public double GetPosition(DateTime dateTime) =>
        DateAxisModule.GetTotalDaysBetween(MinValue, dateTime, !WeekendBreak, Map) * Resolution;

    /// <summary>
    /// Counts whole days forward from MinValue, skipping non-workdays with a weekend break, then
    /// adds the part of the last day.
    /// </summary>
    public DateTime GetValueFromPosition(double position)
    {
        var days = position / Resolution;
        if (!WeekendBreak)
        {
            return MinValue.AddDays(days);
        }

        var date = DateAxisModule.GetClosestNextWorkdayStartDate(MinValue, Map);
        for (; days >= 1; days--)
        {
            date = DateAxisModule.GetClosestNextWorkdayStartDate(date.AddDays(1), Map);
        }

        return date.AddDays(Math.Max(0, days));
    }

    /// <summary>
    /// Rounds an offset to whole days, e.g. 34 snaps to 30 at 10 units a day.
    /// </summary>
    public double SnapOffsetPosition(double offset) => Math.Round(offset / Resolution) * Resolution;
}
