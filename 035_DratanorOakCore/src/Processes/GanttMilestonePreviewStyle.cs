using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// The style a new milestone takes from the nearest milestones; no activity key means the plot
/// area. Style is the whole style the new milestone takes (null: its defaults), DateFormat that of its
/// label (null: the default).
/// </summary>
public record GanttMilestonePreviewStyle(IColorPointer FillColor, StructureDimensionKey? ActivityKey)
{
    public GanttMilestoneStyle? Style { get; init; }

    public DateTimeInvariantFormat? DateFormat { get; init; }
}
