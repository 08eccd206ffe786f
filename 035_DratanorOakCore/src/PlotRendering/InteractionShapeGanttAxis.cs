/*
 * Plain records for Gantt axis style settings and a visual wrapping them.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public sealed record GanttAxisStyle(double BorderThickness, bool ShadeWeekends, bool ShowWeekends);
public sealed record GanttAxisVisual(GanttAxisStyle Style);
