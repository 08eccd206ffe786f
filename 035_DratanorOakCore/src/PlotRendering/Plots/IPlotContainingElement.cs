using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering.Plots;

/// <summary>
/// An element (chart, table, Gantt chart) that lays out and draws plots.
/// </summary>
public interface IPlotContainingElement
{
    ImmutableArray<IPlotControl> Plots { get; }
}
