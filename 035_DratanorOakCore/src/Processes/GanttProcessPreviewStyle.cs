using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// The style a new process takes from the processes of its activity.
/// </summary>
public record GanttProcessPreviewStyle(IColorPointer FillColor, IColorPointer BorderColor, Line LineStyle, StructureDimensionKey ActivityKey);
