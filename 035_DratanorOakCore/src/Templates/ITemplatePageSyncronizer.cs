/*
 * Observes template synchronization state overall or for one page, and updates asynchronously with
 * or without a page key.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplatePageSyncronizer
{
	IObservable<TemplatePageSynchronizationState> SynchronizationState { get; }
	IObservable<TemplatePageSynchronizationState> GetPageSynchronizationState(PageKey pageKey);
	Task Update();
	Task Update(PageKey pageKey);
}
