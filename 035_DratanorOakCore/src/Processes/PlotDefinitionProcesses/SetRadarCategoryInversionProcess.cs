/*
 * Sets the category inversion flag on radar plot definitions. Any other plot definition passes
 * through unchanged.
 */
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetRadarCategoryInversionProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly bool _inverted;

    public SetRadarCategoryInversionProcess(bool inverted)
    {
        _inverted = inverted;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        // The type test is against the concrete RadarPlotDefinition class, not an interface.
        if (input is not RadarPlotDefinition radar) return input;

        return radar.WithInverted(_inverted);
    }
}
