namespace Dratanor.Oak.Core.Gantt;

/// <summary>
/// The rows a bracket spans: those of one activity or the whole chart.
/// </summary>
public interface IGanttBracketPosition
{
}
