using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Record, so two process (or bar) styles with equal colours and line compare equal.
/// </summary>
public record GanttProcessStyle(IColorPointer FillColor, IColorPointer BorderColor, Line Line);
