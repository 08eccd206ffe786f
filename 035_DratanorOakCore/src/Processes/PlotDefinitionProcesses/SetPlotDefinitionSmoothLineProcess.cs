/*
 * Sets the smooth-line flag on plot definitions that implement ILinePlotDefinition.
 */
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetPlotDefinitionSmoothLineProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly bool _useSmoothLines;

    public SetPlotDefinitionSmoothLineProcess(bool useSmoothLines)
    {
        _useSmoothLines = useSmoothLines;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        // A plot definition of any other kind is returned as given, so this process can be run
        // over any IPlotDefinition without the caller checking its type.
        if (input is not ILinePlotDefinition scatter) return input;

        return scatter.WithUseSmoothLines(_useSmoothLines);
    }
}
