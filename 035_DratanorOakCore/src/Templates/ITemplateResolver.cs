/*
 * Reports whether it handles a pointer and fetches that pointer's template, which may be null.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateResolver
{
    bool CanHandle(ITemplatePointer pointer);
    Task<ITemplate?> GetTemplate(ITemplatePointer pointer);
}
