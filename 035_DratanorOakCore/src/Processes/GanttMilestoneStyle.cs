using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Record, so two milestone styles with equal fill and marker compare equal.
/// </summary>
public record GanttMilestoneStyle(IColorPointer FillColor, MarkerKind Marker);
