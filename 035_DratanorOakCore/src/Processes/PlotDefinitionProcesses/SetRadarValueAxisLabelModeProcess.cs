/*
 * Sets the value-axis label mode on radar plot definitions.
 */
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetRadarValueAxisLabelModeProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly RadarValueAxisLabelMode _mode;

    public SetRadarValueAxisLabelModeProcess(RadarValueAxisLabelMode mode)
    {
        _mode = mode;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        // Non-radar inputs are returned unchanged. The mode stored at construction is applied to
        // every radar plot this instance resolves.
        if (input is not RadarPlotDefinition radar) return input;

        return radar.WithValueAxisLabelMode(_mode);
    }
}
