/*
 * Sets where a chart object's legend is placed, using the legend position fixed at construction
 * and returning the chart built by WithLegendPosition.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public class SetChartObjectLegendPositionProcess : IProcess<ChartObject, ChartObject>
{
	private readonly ChartLegendPosition _legendPosition;

	public SetChartObjectLegendPositionProcess(ChartLegendPosition legendPosition)
	{
		_legendPosition = legendPosition;
	}

	public ChartObject Resolve(ChartObject input)
	{
		return input.WithLegendPosition(_legendPosition);
	}
}
