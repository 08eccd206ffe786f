/*
 * Undo/redo step for page selection. The old selection and the resolved new one are both fixed
 * when the transition is built, and each direction pushes its selection without any check.
 */
using Dratanor.History;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.History;

public class SelectionHistoryTransition : IHistoryTransition
{
    private readonly PageSelection _newSelection;
    private readonly PageSelection _oldSelection;
    private readonly ISelectionPipeline _selectionPipeline;

    public SelectionHistoryTransition(ISelectionPipeline selectionPipeline, ISelectionProcess selectionProcess)
    {
        _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));

        _oldSelection = _selectionPipeline.LastResult.Selection;
        // The process resolves against the pipeline's current result, so any push that happens
        // before construction changes the new selection.
        _newSelection = selectionProcess.Resolve(_selectionPipeline.LastResult);
    }

    public void Progress()
    {
        _selectionPipeline.Push(_newSelection);
    }

    public void Regress()
    {
        _selectionPipeline.Push(_oldSelection);
    }
}
