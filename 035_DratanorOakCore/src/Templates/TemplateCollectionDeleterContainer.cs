/*
 * Dispatches crate deletion to the first registered deleter whose CanDelete accepts the crate key,
 * and CanDelete here is true when any of them does.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed class TemplateCollectionDeleterContainer : ITemplateCollectionDeleterContainer
{
    private readonly IEnumerable<ITemplateCollectionDeleter> _deleters;

    public TemplateCollectionDeleterContainer(IEnumerable<ITemplateCollectionDeleter> deleters)
    {
        _deleters = deleters;
    }

    public bool CanDelete(ICrateKey crateKey) => _deleters.Any(x => x.CanDelete(crateKey));

    public async Task DeleteAsync(ICrateKey crateKey)
    {
        var deleter = _deleters
            .Where(x => x.CanDelete(crateKey))
            .FirstOrDefault();

        // When no deleter accepts the key, the call completes without deleting anything and
        // without throwing.
        if (deleter is null)
        {
            return;
        }
        
        await deleter.DeleteAsync(crateKey);
    }
}
