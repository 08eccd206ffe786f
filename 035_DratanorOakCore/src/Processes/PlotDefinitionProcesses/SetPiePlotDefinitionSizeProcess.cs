/*
 * Sets a pie plot definition's donut hole size to the value fixed at construction. No range check
 * is done here, so any double reaches WithDonutHoleSize.
 */
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetPiePlotDefinitionSizeProcess : IProcess<PiePlotDefinition, PiePlotDefinition>
{
    private readonly double _size;

    public SetPiePlotDefinitionSizeProcess(double size)
    {
        _size = size;
    }

    public PiePlotDefinition Resolve(PiePlotDefinition input) => input.WithDonutHoleSize(_size);
}
