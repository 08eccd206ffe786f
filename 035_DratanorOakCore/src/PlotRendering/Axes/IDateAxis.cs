/*
 * Converts between dates and positions along a date axis. It also exposes the settings that shape
 * the axis: the min and max dates, resolution, first day of the week, the weekend break flag, a
 * weekday state map and the label template. Clipped positions are available for single dates and
 * for period starts and ends at a given DateAxisLevel.
 */
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Axes;

public interface IDateAxis
{
    DayOfWeek FirstDayOfWeek { get; }

    ChartLabelDateTemplate LabelTemplate { get; }

    WeekdayStateMap Map { get; }

    DateTime MaxValue { get; }

    DateTime MinValue { get; }

    double Resolution { get; }

    bool WeekendBreak { get; }

    ClippedPosition GetClippedPosition(DateTime dateTime);

    ClippedPosition GetPeriodEndPosition(DateAxisLevel level, DateTime dateValue);

    ClippedPosition GetPeriodStartPosition(DateAxisLevel level, DateTime dateValue);

    double GetPosition(DateTime dateTime);

    DateTime GetValueFromPosition(double position);

    double SnapOffsetPosition(double offset);
}
