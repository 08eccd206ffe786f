/*
 * Walks a page selection and, for the one table object whose key matches, replaces its selection
 * with a single modifier selection that targets one value axis of a plot; all other page objects
 * keep their selection.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyValueAxisProcess : SelectionVisitorProcess
{
	public SelectOnlyValueAxisProcess(PageObjectKey pageObjectKey, ModifierKey modifierKey,
		PlotDefinitionKey plotDefinitionKey, ValueAxisKey valueAxisKey)
	{
		_pageObjectKey = pageObjectKey;
		_modifierKey = modifierKey;
		_plotDefinitionKey = plotDefinitionKey;
		_valueAxisKey = valueAxisKey;
	}

	protected override IPageObjectSelection VisitTableObjectSelection(TableObjectSelectionResult tableObjectSelection)
	{
		// Non-matching page objects are passed through untouched, so only the target table
		// changes.
		if (tableObjectSelection.PageObjectKey != _pageObjectKey)
		{
			return tableObjectSelection.TableObjectSelection;
		}
		var valueAxisSelection = new SingleValueAxisSelection(_valueAxisKey);
		var plotSelection = PlotSelection.Create(_plotDefinitionKey, valueAxisSelection);
		var modifierSelection = new ModifierSelection(
			_modifierKey,
			ImmutableArray<SingleAuxiliarySelection>.Empty,
			plotSelection);
		// The existing selection is cleared first so the value axis ends up as the only selected
		// item; the modifier carries no auxiliary selections.
		return tableObjectSelection.TableObjectSelection.ClearSelection()
			.WithModifiers(ImmutableList.Create(modifierSelection));
	}

	private readonly ModifierKey _modifierKey;
	private readonly PageObjectKey _pageObjectKey;
	private readonly PlotDefinitionKey _plotDefinitionKey;
	private readonly ValueAxisKey _valueAxisKey;
}
