/*
 * Carries a sequence of page objects to event handlers, rejecting null and storing the given
 * sequence without enumerating it.
 */
namespace Dratanor.Oak.Core.DocumentModel.EventArguments;

public class PageObjectsEventArgs : EventArgs {
	public PageObjectsEventArgs(IEnumerable<IPageObject> pageObjects) {
		PageObjects = pageObjects ?? throw new ArgumentNullException(nameof(pageObjects));
	}

	public IEnumerable<IPageObject> PageObjects { get; }
}
