/*
 * Queries one page object selection result for selected syntax node paths: the full read-only set,
 * a single path or null, whether sub-selections exist, and whether a given path is selected.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.Selection;

public interface ISelectionResultInspector
{
    IReadOnlySet<ISyntaxNodePath> GetSelectedNodes(IPageObjectSelectionResult selectionResult);
    ISyntaxNodePath? GetSingleSelectedNodeOrDefault(IPageObjectSelectionResult selectionResult);
    bool HasSubSelections(IPageObjectSelectionResult selectionResult);
    bool IsNodeSelected(IPageObjectSelectionResult selectionResult, ISyntaxNodePath path);
}
