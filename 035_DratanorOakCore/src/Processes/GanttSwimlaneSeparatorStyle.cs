using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// The border drawn between two swimlanes.
/// </summary>
public record GanttSwimlaneSeparatorStyle(IColorPointer FillColor, double Thickness, Line Line);
