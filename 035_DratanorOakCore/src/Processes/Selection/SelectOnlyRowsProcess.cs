/*
 * Replaces the selection of one table page object with a fixed set of row selections; every other
 * page object's selection comes back unchanged.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyRowsProcess : SelectionVisitorProcess
{
    private readonly ImmutableArray<DimensionSelection> _rowSelections;
    private readonly PageObjectKey _pageObjectKey;

    public SelectOnlyRowsProcess(
        PageObjectKey pageObjectKey,
        ImmutableArray<DimensionSelection> rowSelections)
    {
        _pageObjectKey = pageObjectKey;
        _rowSelections = rowSelections;
    }

    protected override IPageObjectSelection VisitTableObjectSelection(
        TableObjectSelectionResult tableObjectSelection)
    {
        // Non-matching tables return as they are. For the match, ClearSelection precedes WithRows,
        // so the constructor's rows become its whole selection.
        if (tableObjectSelection.PageObjectKey != _pageObjectKey)
            return tableObjectSelection.TableObjectSelection;

        return tableObjectSelection.TableObjectSelection.ClearSelection()
            .WithRows(_rowSelections.ToImmutableList());
    }
}
