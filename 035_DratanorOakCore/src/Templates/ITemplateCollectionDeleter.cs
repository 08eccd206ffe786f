/*
 * Reports whether a template collection can be deleted by crate key, and deletes it
 * asynchronously.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateCollectionDeleter
{
    bool CanDelete(ICrateKey crateKey);
    Task DeleteAsync(ICrateKey crateKey);
}
