using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.PlotRendering;
/// <summary>
/// Configuration data for GanttLine measure.
/// </summary>
public sealed record GanttLineMeasureData(int Indentation, double MinSize, Thickness Margin);
