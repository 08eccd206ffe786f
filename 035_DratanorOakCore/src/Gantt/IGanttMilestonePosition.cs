namespace Dratanor.Oak.Core.Gantt;

/// <summary>
/// The row a milestone is placed on: one activity's row or the global milestone row.
/// </summary>
public interface IGanttMilestonePosition
{
    GanttMilestoneLocation Location { get; }
}
