/*
 * Narrows the selection on one page object's table to a single modifier auxiliary. The constructor
 * builds the one-entry modifier selection once. The visitor override then applies it to each table
 * object selection. Tables on any other page object are returned unchanged.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyModifierAuxiliaryProcess : SelectionVisitorProcess
{
    private readonly ImmutableList<ModifierSelection> _modifierSelections;
    private readonly PageObjectKey _pageObjectKey;

    public SelectOnlyModifierAuxiliaryProcess(
        PageObjectKey pageObjectKey,
        ModifierKey modifierKey,
        ModifierAuxiliaryKey modifierAuxiliaryKey,
        PlotDefinitionKey plotDefinitionKey)
    {
        _pageObjectKey = pageObjectKey;

        var modifierAuxiliarySelections = new[]{new ModifierAuxiliarySelection(modifierAuxiliaryKey)}.ToImmutableArray();

        // The plot selection is passed as null, so the built modifier selection names no plot
        // alongside the auxiliary.
        _modifierSelections = new[]{new ModifierSelection(modifierKey, modifierAuxiliarySelections, (PlotSelection)null)}.ToImmutableList();
    }

    protected override SelectionSystem.IPageObjectSelection VisitTableObjectSelection(TableObjectSelectionResult tableObjectSelection)
    {
        // Only the table whose key matches the constructor's page object key is changed.
        if (tableObjectSelection.PageObjectKey != _pageObjectKey)
        {
            return tableObjectSelection.TableObjectSelection;
        }

        return tableObjectSelection.TableObjectSelection
            .ClearSelection()
            .WithModifiers(_modifierSelections);
    }
}
