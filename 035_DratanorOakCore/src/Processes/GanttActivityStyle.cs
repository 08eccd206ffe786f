/*
 * Pairs a fill color with a font size for drawing a Gantt activity.
 */
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes;

public record GanttActivityStyle(IColorPointer FillColor, double FontSize);
