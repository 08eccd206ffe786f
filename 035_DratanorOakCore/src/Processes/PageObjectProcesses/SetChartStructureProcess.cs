/*
 * Replaces a chart object's whole structure with the one given at construction, so nothing of the
 * input's previous structure is kept.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetChartStructureProcess : IProcess<ChartObject, ChartObject>
{
    public SetChartStructureProcess(ChartStructure chartStructure)
    {
        ChartStructure = chartStructure;
    }

    public ChartStructure ChartStructure { get; }

    public ChartObject Resolve(ChartObject input)
    {
        return input.WithStructure(ChartStructure);
    }
}
