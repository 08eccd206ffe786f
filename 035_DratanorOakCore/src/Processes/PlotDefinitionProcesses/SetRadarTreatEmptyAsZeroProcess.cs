/*
 * Sets whether a radar plot definition treats empty values as zero.
 */
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetRadarTreatEmptyAsZeroProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly bool _treatEmptyAsZero;

    public SetRadarTreatEmptyAsZeroProcess(bool treatEmptyAsZero)
    {
        _treatEmptyAsZero = treatEmptyAsZero;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        // Only RadarPlotDefinition instances are changed. Every other plot definition comes back
        // as the same reference, so the caller can tell nothing was applied by comparing
        // references.
        if (input is not RadarPlotDefinition radar) return input;

        return radar.WithTreatEmptyAsZero(_treatEmptyAsZero);
    }
}
