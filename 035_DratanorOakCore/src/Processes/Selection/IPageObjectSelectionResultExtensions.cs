/*
 * Searches a page object's syntax package with a selector, and returns no paths when the page
 * object result is not modifiable.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.Selection;

public static class IPageObjectSelectionResultExtensions
{
	public static IEnumerable<ISyntaxNodePath> FindNodeBySelector(this IPageObjectSelectionResult pageObjectSelectionResult, ISyntaxNodeSelector selector)
	{
		return pageObjectSelectionResult.PageObjectResult is not IModifiablePageObjectResult modifiablePageObjectResult ? [] : modifiablePageObjectResult.Package.FindBySelector(selector);
	}
}
