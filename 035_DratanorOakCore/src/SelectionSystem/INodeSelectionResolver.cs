/*
 * Contract that decides whether the node at a path counts as selected within a page object's
 * selection result.
 */
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.SelectionSystem;

public interface INodeSelectionResolver
{
    bool IsNodeSelected(IPageObjectSelectionResult selectionResult, ISyntaxNodePath path);
}
