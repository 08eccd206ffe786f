/*
 * Sets a scatter plot definition's size factor.
 */
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetScatterPlotDefinitionSizeFactor : IProcess<ScatterPlotDefinition, ScatterPlotDefinition>
{
    public SetScatterPlotDefinitionSizeFactor(double? sizeFactor)
    {
        // The factor is nullable and is not validated. Null is forwarded to WithSizeFactor as it
        // is, and that method decides what null means.
        SizeFactor = sizeFactor;
    }

    public double? SizeFactor { get; }

    public ScatterPlotDefinition Resolve(ScatterPlotDefinition input) => input.WithSizeFactor(SizeFactor);
}
