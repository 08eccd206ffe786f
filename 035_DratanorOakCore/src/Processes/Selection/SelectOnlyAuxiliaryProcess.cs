/*
 * Replaces the selection of one table page object with a single modifier selection that holds
 * exactly one auxiliary, leaving every other page object's selection as it was. The modifier
 * selection list is built once in the constructor and reused on every visit.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyAuxiliaryProcess : SelectionVisitorProcess
{
    private readonly ImmutableList<ModifierSelection> _modifierSelections;
    private readonly PageObjectKey _pageObjectKey;

    public SelectOnlyAuxiliaryProcess(
        PageObjectKey pageObjectKey,
        ModifierKey modifierKey,
        AuxiliaryType type,
        ModifierAuxiliaryKey modifierAuxiliaryKey,
        PlotDefinitionKey plotDefinitionKey)
    {
        _pageObjectKey = pageObjectKey;
        var auxiliarySelections = ImmutableArray.Create(
            new SingleAuxiliarySelection(type, modifierAuxiliaryKey));
        _modifierSelections = ImmutableList.Create(new ModifierSelection(
            modifierKey,
            auxiliarySelections,
            null));
    }

    protected override IPageObjectSelection VisitTableObjectSelection(
        TableObjectSelectionResult tableObjectSelection)
    {
        // Tables other than the target pass through untouched; for the target, ClearSelection runs
        // before WithModifiers so the result carries only the prepared modifier entry.
        if (tableObjectSelection.PageObjectKey != _pageObjectKey)
            return tableObjectSelection.TableObjectSelection;

        return tableObjectSelection.TableObjectSelection.ClearSelection()
            .WithModifiers(_modifierSelections);
    }
}
