using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Stands in for a page object that produced no usable output. It carries only the object and its
/// warnings, so it can still be positioned and rendered.
/// </summary>
public sealed class ErrorPageObjectResult : IRenderablePageObjectResult
{
	public ErrorPageObjectResult(IPageObject pageObject, ImmutableList<IPageObjectNotification> warnings)
	{
		PageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
		Warnings = warnings ?? throw new ArgumentNullException(nameof(warnings));
	}

	public IPageObject PageObject { get; }
	public IPositionDefinition Position => PageObject.Position;
	public ImmutableList<IPageObjectNotification> Warnings { get; }

	public bool IsDataEqual(IPageObjectResult other)
	{
		// A null argument or a result of another type fails this pattern, so the method returns
		// false.
		if (other is not ErrorPageObjectResult err)
			return false;
		
		// Only the page objects are compared. Two error results with different warnings still
		// count as data-equal.
		return other.PageObject.IsDataEqual(PageObject);
	}
}
