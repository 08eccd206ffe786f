using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Sets the sorting mode of a chart legend, returning a copy of the legend with the mode stored at
/// construction.
/// </summary>
public sealed class SetLegendObjectSortingModeProcess : IProcess<ChartLegendObject,ChartLegendObject>
{
    private readonly LegendSortingMode _sortingMode;
    public SetLegendObjectSortingModeProcess(LegendSortingMode sortingMode)
    {
        _sortingMode = sortingMode;
    }
    
    public ChartLegendObject Resolve(ChartLegendObject input)
    {
        return input.WithSortingMode(_sortingMode);
    }
}
