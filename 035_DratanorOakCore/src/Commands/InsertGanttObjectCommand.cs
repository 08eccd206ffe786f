namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Inserts a Gantt chart object on the active page; the window's command container enables it.
/// </summary>
public sealed record InsertGanttObjectCommand;
