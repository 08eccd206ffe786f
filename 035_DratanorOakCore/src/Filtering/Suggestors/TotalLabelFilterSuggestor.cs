/*
 * Offers a total-label filter when every selected node in a page object carries a total-label
 * annotation. The latest selection comes from the pipeline, and the selected nodes come from the
 * inspector. A non-chart result, or a chart selection without a usable plot category, gets the
 * plain filter. Otherwise a category filter, built from that category's cell text, is paired with
 * the total-label filter.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class TotalLabelFilterSuggestor : ISyntaxFilterSuggestor
{
	private readonly ISelectionResultInspector _selectionInspector;
	private readonly ISelectionPipeline _selectionPipeline;

	public TotalLabelFilterSuggestor(
		ISelectionPipeline selectionPipeline,
		ISelectionResultInspector selectionInspector)
	{
		_selectionPipeline = selectionPipeline;
		_selectionInspector = selectionInspector;
	}

	/// <summary>
	/// Reads the text of the cell where the category's data dimension meets the chart's category
	/// dimension. A chart without a category dimension gives an empty string, which then becomes
	/// the category selector.
	/// </summary>
	private static string GetNameFromCellContent(ChartObjectResult chartObjectResult, DataDimensionKey dataDimensionKey)
	{
		if (chartObjectResult.Structure.CategoryDimension.HasValue)
		{
			var cellKey = new CellDataKey(dataDimensionKey, chartObjectResult.Structure.CategoryDimension.Value);

			return chartObjectResult.Data.GetCell(cellKey).Content.ToPlainText();
		}

		return string.Empty;
	}

	public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
	{
		var score = new SuggestionScore(1, SuggestionPriority.Prefer);

		var pageObjectResult = _selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);
		if (pageObjectResult is null)
		{
			yield break;
		}

		var selectedNodes = _selectionInspector.GetSelectedNodes(pageObjectResult);
		// Without this check, an empty selection would pass the all-total-labels test below,
		// because Any is false when there are no nodes.
		if (selectedNodes.Count == 0)
		{
			yield break;
		}

		// only suggest making a total label filter if there's only total labels in selection
		if (selectedNodes.Any(x => x.Current.Annotation is not TotalLabelSyntaxAnnotation))
		{
			yield break;
		}

		if (pageObjectResult.PageObjectResult is not ChartObjectResult chartObjectResult)
		{
			yield return MakeTotalLabelFilter(inclusionType, score);
			yield break;
		}

		// Look for the selected category
		var plotCategoryAnnotation = selectedNodes.Select(n => n.GetClosestAnnotationOfType<PlotCategoryAnnotation>()).ExceptNulls().ExclusiveOrDefault();
		// If ExclusiveOrDefault finds no single category among the nodes' closest plot category
		// annotations, the plain filter is offered.
		if (plotCategoryAnnotation is null)
		{
			yield return MakeTotalLabelFilter(inclusionType, score);
			yield break;
		}

		// The category used below is read again, from the first selected node only.
		var plotCategoryAnnotation2 = selectedNodes.First().GetClosestAnnotationOfType<PlotCategoryAnnotation>();
		if (plotCategoryAnnotation2 is null)
		{
			yield return MakeTotalLabelFilter(inclusionType, score);
			yield break;
		}

		var chartCategoryDefinition = chartObjectResult.Structure.Categories.GetByStructureKey(plotCategoryAnnotation2.StructureDimensionKey);
		var plotCategorySelector = GetNameFromCellContent(chartObjectResult, chartCategoryDefinition.DataKey);
		var categoryFilter = CategoryFilter.Create(chartCategoryDefinition.StructureKey, plotCategorySelector);

		// Both filters travel in one suggestion; unlike the simple path, inclusionType is not
		// passed here.
		yield return new FilterSuggestion(
			[categoryFilter, TotalLabelFilter.Default],
			[],
			score,
			"Selected total labels",
			AbstractIcons.Chart,
			"Selection",
			[]);

		// Builds the single-filter suggestion for every fallback path.
		static FilterSuggestion MakeTotalLabelFilter(InclusionType inclusionType, SuggestionScore score)
			=> FilterSuggestion.CreateSimple(TotalLabelFilter.Default, inclusionType, score);
	}
}
