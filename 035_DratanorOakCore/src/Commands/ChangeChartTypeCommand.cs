/*
 * Carries the page object key of a chart and the plot type it should be changed to.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

public sealed class ChangeChartTypeCommand
{
	public PageObjectKey PageObjectKey { get; }
	public PlotType PlotType { get; }

	public ChangeChartTypeCommand(PageObjectKey pageObjectKey, PlotType plotType)
	{
		PageObjectKey = pageObjectKey;
		PlotType = plotType;
	}
}
