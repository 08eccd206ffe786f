/*
 * Builds a plot selection holding only one value axis of the plot definition given at
 * construction.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyChartValueAxisProcess : IProcess<PlotSelectionResult, PlotSelection>
{
	public SelectOnlyChartValueAxisProcess(PlotDefinitionKey plotDefinitionKey, ValueAxisKey valueAxisKey)
	{
		_plotDefinitionKey = plotDefinitionKey;
		_valueAxisKey = valueAxisKey;
	}

	/// <summary>
	/// The incoming selection is not read, so the result is the same for every input.
	/// </summary>
	public PlotSelection Resolve(PlotSelectionResult input)
	{
		var valueAxisSelection = new SingleValueAxisSelection(_valueAxisKey);
		return PlotSelection.Create(_plotDefinitionKey, valueAxisSelection);
	}

	private readonly PlotDefinitionKey _plotDefinitionKey;
	private readonly ValueAxisKey _valueAxisKey;
}
