namespace Dratanor.Oak.Core.Gantt;

/// <summary>
/// Where a milestone sits on its date: centred on the day, or before or after it.
/// </summary>
public enum GanttMilestoneLocation
{
    Center,
    BeforeOrAfter
}
