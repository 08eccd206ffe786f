/*
 * Typed resolver variant that fetches the template for a TPointer; the result may be null.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateResolver<TPointer> : ITemplateResolver
{
    Task<ITemplate?> GetTemplate(TPointer pointer);
}
