/*
 * Adds helpers on the inspector that work from a page selection, or that wrap node selection
 * checks as a highlight.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.Selection;

public static class SelectionResultInspectorExtensions
{
	public static LiveHighlight CreateLiveHighlight(
		this ISelectionResultInspector selectionInspector,
		IPageObjectSelectionResult selectionResult)
	{
		// The predicate captures the inspector and this result, and asks IsNodeSelected each time
		// it is invoked, so it reflects that specific result instance.
		return new LiveHighlight(
			selectionResult.PageObjectKey,
			path => selectionInspector.IsNodeSelected(selectionResult, path));
	}

	public static bool IsNodeSelected(
		this ISelectionResultInspector selectionInspector,
		PageSelectionResult pageSelectionResult,
		PageObjectKey pageObjectKey,
		ISyntaxNodePath path)
	{
		// A page object with no selection result in this page selection counts as having no
		// selected nodes.
		var pageObjectSelectionResult = pageSelectionResult.FindPageObjectResult<IPageObjectSelectionResult>(pageObjectKey);
		return pageObjectSelectionResult is not null && selectionInspector.IsNodeSelected(pageObjectSelectionResult, path);
	}
}
