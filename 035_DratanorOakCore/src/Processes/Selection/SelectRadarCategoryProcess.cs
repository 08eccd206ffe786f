/*
 * Selects the category label for one structure dimension of a radar plot definition, replacing the
 * previous plot selection regardless of what it held.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class SelectRadarCategoryProcess : IProcess<PlotSelectionResult, PlotSelection>
{
	public SelectRadarCategoryProcess(PlotDefinitionKey plotDefinitionKey, StructureDimensionKey categoryKey)
	{
		_plotDefinitionKey = plotDefinitionKey;
		_categoryKey = categoryKey;
	}

	/// <summary>
	/// Only the constructor keys matter; the input is not read.
	/// </summary>
	public PlotSelection Resolve(PlotSelectionResult input)
	{
		var categoryLabelSelection = new CategoryLabelSelection(_categoryKey);
		return PlotSelection.Create(_plotDefinitionKey, categoryLabelSelection);
	}

	private readonly StructureDimensionKey _categoryKey;
	private readonly PlotDefinitionKey _plotDefinitionKey;
}
