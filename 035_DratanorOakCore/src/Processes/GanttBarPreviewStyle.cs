using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// The style a new bar takes from its nearest activity.
/// </summary>
public record GanttBarPreviewStyle(IColorPointer FillColor, IColorPointer BorderColor, Line LineStyle, StructureDimensionKey ActivityKey);
