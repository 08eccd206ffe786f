/*
 * Selects the origo line running in one chart direction within a given plot definition, dropping
 * any earlier plot selection.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOrigolineProcess : IProcess<PlotSelectionResult, PlotSelection>
{
	public SelectOrigolineProcess(PlotDefinitionKey plotDefinitionKey, ChartDirection direction)
	{
		_plotDefinitionKey = plotDefinitionKey;
		Direction = direction;
	}

	public ChartDirection Direction { get; }

	/// <summary>
	/// The input is ignored; the result depends only on the plot key and Direction.
	/// </summary>
	public PlotSelection Resolve(PlotSelectionResult input)
	{
		var gridlineSelection = new PlotOrigolineSelection(Direction);
		return PlotSelection.Create(_plotDefinitionKey, gridlineSelection);
	}

	private readonly PlotDefinitionKey _plotDefinitionKey;
}
