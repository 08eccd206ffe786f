/*
 * Suggests one modifier filter for each modifier selected in a table object. For a table selection
 * result, each modifier selection's key is looked up in the table object's modifiers, and every
 * modifier found yields a preferred suggestion at score 1.0; other page object results yield
 * nothing.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Filtering.Suggestors;

[AutoRegister(LifestyleType.Scoped, typeof(IFilterSuggestor))]
public class SelectedModifierFilterSuggestor(ISelectionPipeline selectionPipeline) : ISyntaxFilterSuggestor
{
    public IEnumerable<FilterSuggestion> SuggestFilters(PageObjectKey pageObjectKey, InclusionType inclusionType)
    {
        var pageObjectSelectionResult = selectionPipeline.LastResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);

        if (pageObjectSelectionResult is TableObjectSelectionResult tableObjectSelectionResult)
        {
            foreach (var modifierSelection in tableObjectSelectionResult.ModifierSelectionResult.ModifierSelections)
            {
                SuggestionScore suggestionScore = new(1.0, SuggestionPriority.Prefer);
                var modifier = tableObjectSelectionResult.TableObjectResult.TableObject.Modifiers.GetModifier(modifierSelection.ModifierKey);
                // Selections whose key does not resolve to a modifier are skipped instead of
                // producing a filter.
                if (modifier != null)
                {
                    var filter = Filters.ModifierFilter.Default.WithModifierKey(modifier.ModifierCore.Key);
                    // Modifiers that produce graphics get their filter set to apply to what they
                    // produce, through the ProducedBy setting.
                    if (modifier is IModifierGraphicsProducer)
                    {
                        filter = filter.WithAppliesToSetting(Filters.ContextApplicationSetting.ProducedBy);
                    }
                    yield return FilterSuggestion.CreateSimple(filter, inclusionType, suggestionScore);
                }
            }
        }
    }
}
