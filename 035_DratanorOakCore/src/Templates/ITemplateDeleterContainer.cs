/*
 * Mirrors ITemplateDeleter's CanDelete and DeleteAsync for template pointers.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateDeleterContainer
{
	bool CanDelete(ITemplatePointer templatePointer);
	Task DeleteAsync(ITemplatePointer templatePointer);
}
