/*
 * Reports whether a template pointer can be deleted and deletes it asynchronously.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateDeleter
{
	bool CanDelete(ITemplatePointer templatePointer);
	Task DeleteAsync(ITemplatePointer templatePointer);
}
