/*
 * Runs a fixed list of plot definition processes as a single process, passing each one's output to
 * the next.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public class CompositePlotDefinitionProcess(ImmutableArray<IProcess<IPlotDefinition, IPlotDefinition>> processes) : IProcess<IPlotDefinition, IPlotDefinition> {
    public static CompositePlotDefinitionProcess Create(IEnumerable<IProcess<IPlotDefinition, IPlotDefinition>> processes) =>
        new(processes.ToImmutableArray());

    /// <summary>
    /// The params overload lets callers pass processes inline without building an array first.
    /// </summary>
    public static CompositePlotDefinitionProcess Create(params ImmutableArray<IProcess<IPlotDefinition, IPlotDefinition>> processes) =>
        new(processes);

    private readonly ImmutableArray<IProcess<IPlotDefinition, IPlotDefinition>> _processes = processes;

    public ImmutableArray<IProcess<IPlotDefinition, IPlotDefinition>> Processes => _processes;

    /// <summary>
    /// Example: for processes [A, B], the result is B.Resolve(A.Resolve(project)). An empty list
    /// returns the input unchanged.
    /// </summary>
    public IPlotDefinition Resolve(IPlotDefinition project) => _processes.Aggregate(project, (p, x) => x.Resolve(p));
}
