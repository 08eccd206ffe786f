/*
 * Internal hook that applies an update action to a template repository as one batch.
 */
namespace Dratanor.Oak.Core.Templates;

internal interface IBatchedTemplateRepository
{
	void BatchUpdate(Action<ITemplateRepository> update);
}
