/*
 * Observes the synchronization state of pages and page objects, runs checks, and updates them
 * asynchronously; edit contexts are exposed as an observable next to SetEditMode.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplateSyncronizer
{
	IObservable<ITemplateEditContext> EditContextObservable { get; }
	void Check();
	IObservable<TemplatePageSynchronizationState> ObservePage(PageKey pageKey);
	IObservable<TemplateSynchronizationState> ObservePageObject(PageKey pageKey, PageObjectKey pageObjectKey);
	void SetEditMode(TemplateEditData templateEditData);
	/// <summary>
	/// activePageKey is nullable, so an update can run with no active page.
	/// </summary>
	Task UpdatePageObject(PageKey? activePageKey, PageObjectKey pageObjectKey);
	Task UpdatePage(PageKey? activePageKey);
}
