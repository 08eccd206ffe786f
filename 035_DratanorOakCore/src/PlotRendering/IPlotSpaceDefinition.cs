namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// The space a plot is drawn in (categorical, value, single, radar or Gantt), with the axes that
/// span it.
/// </summary>
public interface IPlotSpaceDefinition
{
}
