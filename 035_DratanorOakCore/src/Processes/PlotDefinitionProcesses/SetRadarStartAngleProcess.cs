/*
 * Sets the radar start angle as an integer step count, taken unchanged from the constructor.
 */
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetRadarStartAngleProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly int _startAngleSteps;

    public SetRadarStartAngleProcess(int startAngleSteps)
    {
        _startAngleSteps = startAngleSteps;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        // Non-radar plot definitions are returned as given. No range check or wrapping of the step
        // count is done here; WithStartAngleSteps receives it as passed.
        if (input is not RadarPlotDefinition radar) return input;

        return radar.WithStartAngleSteps(_startAngleSteps);
    }
}
