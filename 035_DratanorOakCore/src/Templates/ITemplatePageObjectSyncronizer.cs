/*
 * Observes the template synchronization state of a page object by key and updates that object
 * asynchronously.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplatePageObjectSyncronizer
{
	IObservable<TemplateSynchronizationState> GetSynchronizationState(PageObjectKey pageObjectKey);
	Task Update(PageObjectKey pageObjectKey);
}
