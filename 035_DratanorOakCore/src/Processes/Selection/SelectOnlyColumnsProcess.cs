/*
 * Replaces the selection of one table page object with a fixed set of column selections, leaving
 * the selections of other page objects unchanged.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyColumnsProcess : SelectionVisitorProcess
{
    private readonly ImmutableArray<DimensionSelection> _columnSelections;
    private readonly PageObjectKey _pageObjectKey;

    public SelectOnlyColumnsProcess(
        PageObjectKey pageObjectKey,
        ImmutableArray<DimensionSelection> columnSelections)
    {
        _pageObjectKey = pageObjectKey;
        _columnSelections = columnSelections;
    }

    protected override IPageObjectSelection VisitTableObjectSelection(
        TableObjectSelectionResult tableObjectSelection)
    {
        // Only the table whose key matches is touched. For it, ClearSelection runs before
        // WithColumns, so the constructor's columns become its whole selection.
        if (tableObjectSelection.PageObjectKey != _pageObjectKey)
            return tableObjectSelection.TableObjectSelection;

        return tableObjectSelection.TableObjectSelection.ClearSelection()
            .WithColumns(_columnSelections.ToImmutableList());
    }
}
