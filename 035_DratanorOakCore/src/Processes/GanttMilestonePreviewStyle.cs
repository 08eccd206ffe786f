using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// The style a new milestone takes from the nearest milestones; no activity key means the plot
/// area.
/// </summary>
public record GanttMilestonePreviewStyle(IColorPointer FillColor, StructureDimensionKey? ActivityKey);
