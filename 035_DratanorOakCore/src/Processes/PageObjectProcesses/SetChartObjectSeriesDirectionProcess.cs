/*
 * Sets the series direction, a table dimension direction, on a chart's structure. The changed
 * structure is then piped into WithStructure to build the updated chart.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetChartObjectSeriesDirectionProcess : IProcess<ChartObject, ChartObject>
{
    private readonly Tables.DimensionDirection _seriesDirection;

    public SetChartObjectSeriesDirectionProcess(Tables.DimensionDirection seriesDirection)
    {
        _seriesDirection = seriesDirection;
    }

    public ChartObject Resolve(ChartObject input)
    {
        return input.Structure.WithSeriesDirection(_seriesDirection)
            .Pipe(input.WithStructure);
    }
}
