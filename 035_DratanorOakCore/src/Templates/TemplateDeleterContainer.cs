/*
 * Dispatches template deletion to the first registered deleter whose CanDelete accepts the
 * pointer, and CanDelete here is true when any of them does.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed class TemplateDeleterContainer : ITemplateDeleterContainer
{
    private readonly IEnumerable<ITemplateDeleter> _deleters;

    public TemplateDeleterContainer(IEnumerable<ITemplateDeleter> deleters)
    {
        _deleters = deleters;
    }

    public bool CanDelete(ITemplatePointer template) => _deleters.Any(x => x.CanDelete(template));

    public async Task DeleteAsync(ITemplatePointer template)
    {
        var deleter = _deleters
            .Where(x => x.CanDelete(template))
            .FirstOrDefault();

        // When no deleter accepts the pointer, the call completes without deleting anything and
        // without throwing.
        if (deleter is null)
        {
            return;
        }
        
        await deleter.DeleteAsync(template);
    }
}
