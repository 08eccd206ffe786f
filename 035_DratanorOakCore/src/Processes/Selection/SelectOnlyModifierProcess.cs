/*
 * Replaces the selection of one table page object with a single modifier that has no auxiliaries
 * selected, leaving every other page object's selection as it was.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyModifierProcess : SelectionVisitorProcess
{
    private readonly ImmutableList<ModifierSelection> _modifierSelections;
    private readonly PageObjectKey _pageObjectKey;

    public SelectOnlyModifierProcess(PageObjectKey pageObjectKey, ModifierKey modifierKey)
    {
        _pageObjectKey = pageObjectKey;
        // Built once, with an empty auxiliary array and null as the third argument, so no
        // auxiliary of the modifier is part of the selection; each visit reuses this list.
        _modifierSelections = ImmutableList
            .Create(new ModifierSelection(modifierKey, ImmutableArray<SingleAuxiliarySelection>.Empty, null));
    }

    protected override IPageObjectSelection VisitTableObjectSelection(
        TableObjectSelectionResult tableObjectSelection)
    {
        if (tableObjectSelection.PageObjectKey != _pageObjectKey)
            return tableObjectSelection.TableObjectSelection;

        return tableObjectSelection.TableObjectSelection.ClearSelection()
            .WithModifiers(_modifierSelections);
    }
}
