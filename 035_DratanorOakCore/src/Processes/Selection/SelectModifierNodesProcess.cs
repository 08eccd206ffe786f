/*
 * For one page object, replaces a table's selection with every selectable syntax node belonging to
 * a given modifier, together with a selection of that modifier itself. The constructor builds the
 * one-entry modifier selection list once. VisitTableObjectSelection returns selections for other
 * page objects unchanged.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectModifierNodesProcess : SelectionVisitorProcess
{
    private readonly ImmutableList<ModifierSelection> _modifierSelections;

    private readonly PageObjectKey _pageObjectKey;

    private readonly ModifierKey _modifierKey;

    public SelectModifierNodesProcess( PageObjectKey pageObjectKey, ModifierKey modifierKey )
    {
        _pageObjectKey = pageObjectKey;

        _modifierKey = modifierKey;

        // Built once and reused by every visit; it holds a single ModifierSelection for the key,
        // with no auxiliary selections.
        _modifierSelections = ImmutableList.Create(new ModifierSelection(modifierKey, ImmutableArray<SingleAuxiliarySelection>.Empty, null));
    }

    protected override IPageObjectSelection VisitTableObjectSelection( TableObjectSelectionResult tableObjectSelection )
    {
        if ( tableObjectSelection.PageObjectKey != _pageObjectKey )
        {
            return tableObjectSelection.TableObjectSelection;
        }

        // Keeps only node paths whose annotation is selectable and whose modifier key matches, so
        // nodes of other modifiers are excluded.
        var nodes = tableObjectSelection.TableObjectResult.Package.SyntaxTree.FlattenToPaths()
            .Where( x => x.Current.Annotation is ISelectableAnnotation && x.GetModifierKey() == _modifierKey )
            .Select( x => new NodeSelection( x ) );

        // The existing selection is cleared first, so the result replaces what was selected rather
        // than adding to it.
        return tableObjectSelection.TableObjectSelection.ClearSelection().WithNodeSelectionsAndModifiers(nodes.ToImmutableList(), _modifierSelections);
    }
}
