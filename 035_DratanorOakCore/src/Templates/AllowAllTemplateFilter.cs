/*
 * Template filter that accepts every template passed to it.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed class AllowAllTemplateFilter : ITemplateFilter
{
    public bool Accepts(ITemplate template)
    {
        return true;
    }
}
