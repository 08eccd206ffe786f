/*
 * Exposes the same CanDelete and DeleteAsync pair as ITemplateCollectionDeleter, keyed by crate
 * key.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateCollectionDeleterContainer
{
    bool CanDelete(ICrateKey crateKey);
    Task DeleteAsync(ICrateKey crateKey);
}
