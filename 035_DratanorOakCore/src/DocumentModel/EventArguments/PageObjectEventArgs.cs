/*
 * Carries a page and a page object to event handlers. The constructor rejects null for either one
 * with ArgumentNullException.
 */
namespace Dratanor.Oak.Core.DocumentModel.EventArguments;

public sealed class PageObjectEventArgs : EventArgs {
	public PageObjectEventArgs(Page page, IPageObject pageObject) {
		Page = page ?? throw new ArgumentNullException(nameof(page));
		PageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
	}

	public IPageObject PageObject { get; }
	public Page Page { get; }
}
