using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// The style a new process takes from the processes of its activity. Style is the whole style the
/// new process takes (null: its defaults), DateFormat that of its label (null: the default).
/// </summary>
public record GanttProcessPreviewStyle(IColorPointer FillColor, IColorPointer BorderColor, Line LineStyle, StructureDimensionKey ActivityKey)
{
    public GanttProcessStyle? Style { get; init; }

    public DateTimeInvariantFormat? DateFormat { get; init; }
}
