using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.PlotRendering.Axes;

public static class IDateAxisExtensions
{
    /// <summary>
    /// A centred milestone sits in the middle of its day; one before or after the day sits at its
    /// exact time, the start or the end of the day.
    /// </summary>
    public static double GetPosition(this IDateAxis axis, DateTime dateTime, GanttMilestoneLocation location)
    {
        if (location != GanttMilestoneLocation.Center)
        {
            return axis.GetPosition(dateTime);
        }

        var day = dateTime.Date;
        return (axis.GetPosition(day) + axis.GetPosition(day.AddDays(1))) / 2;
    }
}
