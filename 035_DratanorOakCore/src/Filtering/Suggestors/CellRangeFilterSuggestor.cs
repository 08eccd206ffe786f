/*
 * Offers a filter suggestion for a table page object. When the pipeline's last selection result
 * has selected cells for that object, it yields one filter limited to exactly those cell keys.
 */
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Filtering.Suggestors
{
	public class CellRangeFilterSuggestor(ISelectionPipeline selectionPipeline) : ISyntaxFilterSuggestor
	{
		public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
		{
			// Yields nothing when the object is not a table or has no entry in the last selection
			// result.
			if (selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(pageObjectKey) is { } tableSelectionResult)
			{
				var structure=tableSelectionResult.TableObjectResult.Structure;

				var selectedKeys=tableSelectionResult.SelectionTable.SelectedCellKeys;
				// With an empty cell selection, the returned sequence is empty.
				if (selectedKeys.Count>0)
				{
					var filter=SpecificCellsFilter.Default.WithCellKeys(selectedKeys);
					var score=new SuggestionScore(1.0, SuggestionPriority.Penalize);
					yield return FilterSuggestion.CreateSimple(filter, inclusionType, score);
				}
			}
		}
	}
}
