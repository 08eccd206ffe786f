/*
 * Fetches the template for a pointer asynchronously; the result may be null.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateResolverContainer
{
    Task<ITemplate?> GetTemplate(ITemplatePointer pointer);
}
